using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The columns of a list chosen in FormDataColumnsSettings, and the editors of
    /// document kinds, calculated indicators, organisations and task templates.
    /// </summary>
    public partial class DictionaryPagesTests
    {
        /// <summary>
        /// The settings string of the document-kind list's columns as the list's script sends it (every
        /// column in the grid's order); hidden - the keys sent as not visible.
        /// </summary>
        static string DocumentKindColumns(params string[] hidden)
        {
            var keys = new[] { "LINK", "CODE", "NAME", "TYPE", "OKUD", "NUMMASK", "NUMDOCVID", "FILES", "AUTOSIGN", "AUTOSIGNFORMULA",
                               "AUTOCORR", "DIRECTORC", "S_ORGC", "S_OTDELC", "S_PERSONC" };
            var parts = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
                parts[i] = keys[i] + "@" + i + "@0@@NotSet@" + (System.Array.IndexOf(hidden, keys[i]) < 0 ? "true" : "false") + "@false";
            return "1;Band_" + keys.Length + ";" + string.Join(";", parts);
        }

        /// <summary>
        /// The list hands its columns to the settings dialog, which shows them with their
        /// visibility; the columns left visible are kept in the profile and the next list shows only them.
        /// </summary>
        [Fact]
        public void VisibleColumnsAreChosenAndKept()
        {
            var browser = m_site.LoggedIn();
            Assert.Contains(">ОКУД</th>", browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOCVID&PageId=31").Body);
            Assert.Equal("{\"value\":null}", browser.Ajax("Dictionary_Data", "PrepareColumns",
                "{\"pageId\":\"31\",\"strGridSettings\":\"" + DocumentKindColumns() + "\"}").Body);
            var dialog = browser.Get("/app/FormDataColumnsSettings.aspx?PageId=31").Body;
            Assert.Contains(">ОКУД</td>", dialog);
            Assert.Contains("type=\"checkbox\"", dialog);

            Assert.Equal("{\"value\":null}", browser.Ajax("Dictionary_Data", "SaveGridSettings",
                "{\"strGridSettings\":\"" + DocumentKindColumns("OKUD") + "\"}").Body);
            var list = browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOCVID&PageId=32").Body;
            Assert.Contains(">Наименование</th>", list);
            Assert.DoesNotContain(">ОКУД</th>", list);
        }

        /// <summary>
        /// Document kinds: the editor sets the default correspondent's method through
        /// AutoCorrControl (an AutoCorrMethod value, not a flag), adds the properties picked for the kind
        /// and saves both with the row.
        /// </summary>
        [Fact]
        public void DocumentKindEditorSavesCorrespondentAndProperties()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SDOCVID&PageId=33");
            Assert.Equal("{\"page\":\"EditSDOCVID.aspx\",\"height\":\"315\"}", browser.ListUtils("33", "Edit", "link=2&linkSelf=0").Body);
            Assert.Contains("new AutoCorrControl('uwt_AUTOCORR','uwt$AUTOCORR',1)", browser.Get("/app/EditSDOCVID.aspx?PageId=33").Body);

            Assert.Equal("{\"value\":null}", browser.Post("/app/EditSDOCVID.aspx?PageId=33", new string[0],
                "__CONTROLCALLBACK=uwt%24AUTOCORR&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"AUTOCORR\",\"0\"]")).Body);
            Assert.Equal("{\"value\":null}", browser.Ajax("Module_Dictionary_EditSDOCVID", "dictDocProp_OnAfterClick",
                "{\"links\":\"2\",\"gridId\":\"uwgDocProp\",\"pageid\":\"33\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSDOCVID", "SaveCommit", "{\"args\":[\"33\",\"\"]}").Body);

            Assert.Equal(0, m_site.Scalar("SELECT autocorr FROM s_docvid WHERE link = 2"));
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM t_sdocvid_sprop WHERE s_docvid = 2 AND s_prop = 2"));
        }

        /// <summary>
        /// Calculated indicators: the editor offers the AutoPersonMethod values and keeps the one
        /// chosen (a value, not a flag) with the row.
        /// </summary>
        [Fact]
        public void CalculatedIndicatorEditorSavesAutoPersonMethod()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SCALC&PageId=34");
            Assert.Equal("{\"page\":\"EditSCalc.aspx\",\"height\":\"295\"}", browser.ListUtils("34", "Edit", "link=1&linkSelf=0").Body);
            Assert.Contains("<option value=\"1\">Участники ревизии</option>", browser.Get("/app/EditSCalc.aspx?PageId=34").Body);

            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSCalc", "ColumnValueChanged",
                "{\"pageId\":\"34\",\"column\":\"AUTOPERSON\",\"value\":\"1\"}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSCalc", "SaveCommit", "{\"args\":[\"34\",\"False\"]}").Body);
            Assert.Equal(1, m_site.Scalar("SELECT autoperson FROM s_calc WHERE link = 1"));
        }

        /// <summary>
        /// Organisations: the editor writes a classifier picked in its field (OKFS) into the
        /// organisation and a contact into the period of its history, and saves both; the history tab
        /// opens in the browser (the editor's form refuses a postback).
        /// </summary>
        [Fact]
        public void OrganisationEditorSavesClassifierAndHistoryContact()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_SORG&PageId=35");
            Assert.Equal("{\"page\":\"EditSOrg.aspx\",\"height\":\"550\"}", browser.ListUtils("35", "Edit", "link=3&linkSelf=0").Body);
            var editor = browser.Get("/app/EditSOrg.aspx?PageId=35").Body;
            Assert.Contains("id=\"uwtSOrg_DictionaryControl_SOKFS\"", editor);
            Assert.Contains("onsubmit=\"return false;\"", editor);
            Assert.Contains("p.style.display=l[k].getAttribute(&#39;data-tab&#39;)==u?&#39;&#39;:&#39;none&#39;;}})(&#39;1&#39;)\">История и контакты</a>", editor);

            Assert.Contains("Собственность субъектов", browser.Post("/app/EditSOrg.aspx?PageId=35", new string[0],
                "__CONTROLCALLBACK=uwtSOrg%24DictionaryControl_SOKFS&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:2\"]")).Body);
            Assert.Contains("PHONE=;", browser.Ajax("Module_Dictionary_EditSorg", "GetHistInfo", "{\"link\":1,\"pageID\":\"35\"}").Body);
            browser.Ajax("Module_Dictionary_EditSorg", "UpdateHist", "{\"histlink\":1,\"column\":\"PHONE\",\"value\":\"22-33-44\"}");
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSorg", "SaveCommit", "{\"args\":[\"35\",\"\",\"\",\"\",\"false\"]}").Body);

            Assert.Equal(2, m_site.Scalar("SELECT s_okfs FROM s_org WHERE link = 3"));
            Assert.Equal("22-33-44", m_site.Scalar("SELECT phone FROM org_hist WHERE link = 1"));
        }

        /// <summary>
        /// Task templates: the editor shows the template's documents in its grid and Gantt chart
        /// (TaskManager.GetTaskDocModel); the link between two documents is edited in
        /// FormRowTaskDocSequence (its "any of" group is a number); a document deleted in the editor
        /// leaves the template with its sequence when the template is saved.
        /// </summary>
        [Fact]
        public void TaskTemplateEditorEditsSequenceAndDeletesDocument()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=36");
            Assert.Contains("\"page\":\"EditSTask.aspx\"", browser.ListUtils("36", "Edit", "link=5&linkSelf=0").Body);
            var page = browser.Get("/app/EditSTask.aspx?PageId=36").Body;
            Assert.Contains(">Акт ревизии<", page);
            Assert.Contains(">Справка<", page);

            Assert.Contains("От : Справка", browser.Get("/app/FormRowTaskDocSequence.aspx?PageId=36&From=1&To=2").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_FormRowTaskDocSequence", "SaveCommit",
                "{\"args\":[\"\",\"SUMMA > 0\",\"1\",\"2\",\"true\"]}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSTask", "Save", "{\"pageId\":\"36\"}").Body);
            Assert.Equal(1, m_site.Scalar("SELECT xor FROM taskdocsequence WHERE taskdocp = 1 AND taskdocc = 2 AND level = 2"));

            browser.ListUtils("36", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=36");
            Assert.Equal("{\"value\":null}", browser.Ajax("Module_Dictionary_EditSTask", "Delete_Commit", "{\"link\":2}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSTask", "Save", "{\"pageId\":\"36\"}").Body);
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM taskdoc WHERE link = 2"));
            Assert.Equal(0L, m_site.Scalar("SELECT count(*) FROM taskdocsequence WHERE s_task = 5"));
        }

        /// <summary>
        /// Task templates: a document added to the template in FormRowTaskDoc takes the default
        /// correspondent of its kind (AUTOCORR method and organisation) and is saved with the template.
        /// </summary>
        [Fact]
        public void TaskDocumentTakesTheCorrespondentOfItsKind()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=37");
            browser.ListUtils("37", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=37");
            Assert.Contains("id=\"autoCorr\"", browser.Get("/app/FormRowTaskDoc.aspx?PageId=37&Link=0&LinkSame=0").Body);

            browser.Post("/app/FormRowTaskDoc.aspx?PageId=37&Link=0&LinkSame=0", new string[0],
                "__CONTROLCALLBACK=dictDocVid&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:2\"]"));
            Assert.Contains("\\\"autocorr\\\":\\\"1\\\"", browser.Ajax("Module_Dictionary_FormRowTaskDoc", "GetDocInfo", "{}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_FormRowTaskDoc", "SaveCommit", "{\"args\":[\"37\",\"\",\"\"]}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSTask", "Save", "{\"pageId\":\"37\"}").Body);

            Assert.Equal(2, m_site.Scalar("SELECT s_orgc FROM taskdoc WHERE s_task = 5 AND autocorr = 1"));
        }

        /// <summary>
        /// Task templates: the kind of a task document set by the key "L:2", the links in the form
        /// the dictionary box itself returns, is taken as the row of link 2, not as a typed code.
        /// </summary>
        [Fact]
        public void TaskDocumentKindTakesItsOwnLinkKey()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=40");
            browser.ListUtils("40", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=40");
            browser.Get("/app/FormRowTaskDoc.aspx?PageId=40&Link=0&LinkSame=0");

            var reply = browser.Post("/app/FormRowTaskDoc.aspx?PageId=40&Link=0&LinkSame=0", new string[0],
                "__CONTROLCALLBACK=dictDocVid&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"L:2\"]")).Body;
            Assert.EndsWith(",\"L:2\",\"0\"]}", reply);
            Assert.Contains("\\\"autocorr\\\":\\\"1\\\"", browser.Ajax("Module_Dictionary_FormRowTaskDoc", "GetDocInfo", "{}").Body);
        }

        /// <summary>
        /// Task templates: the correspondent's organisation is chosen in FormRowTaskDoc, where
        /// AutoCorrControl stands on the page itself (its client id holds no '_').
        /// </summary>
        [Fact]
        public void TaskDocumentCorrespondentOrganisationIsChosen()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=41");
            browser.ListUtils("41", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=41");
            browser.Get("/app/FormRowTaskDoc.aspx?PageId=41&Link=0&LinkSame=0");

            var reply = browser.Post("/app/FormRowTaskDoc.aspx?PageId=41&Link=0&LinkSame=0", new string[0],
                "__CONTROLCALLBACK=dictOrgC&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:2\"]")).Body;
            Assert.StartsWith("{\"value\":[", reply);
            Assert.EndsWith(",\"L:2\",\"0\"]}", reply);
        }

        /// <summary>
        /// Task templates: a new document and the template's document that is not initial open with
        /// «Начальный» and «Необязательный» unticked (the dialog ticks them for any stored value).
        /// </summary>
        [Fact]
        public void TaskDocumentNotInitialNorOptionalOpensUnticked()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=39");
            browser.ListUtils("39", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=39");
            Assert.DoesNotMatch("id=\"chb(Initial|Optional)\"[^>]*checked", browser.Get("/app/FormRowTaskDoc.aspx?PageId=39&Link=0&LinkSame=0").Body);
            browser.Ajax("Module_Dictionary_FormRowTaskDoc", "CancelCommit", "{\"pageID\":\"39\"}");
            Assert.DoesNotMatch("id=\"chb(Initial|Optional)\"[^>]*checked", browser.Get("/app/FormRowTaskDoc.aspx?PageId=39&Link=2&LinkSame=0").Body);
        }

        /// <summary>
        /// Task templates: the dialog of a task document sends the kinds of the documents before
        /// and after it; a new document with a preceding one saves, a closed sequence is refused.
        /// </summary>
        [Fact]
        public void TaskDocumentWithPrecedingDocumentSaves()
        {
            var browser = m_site.LoggedIn();
            browser.Get("/app/Dictionary_Data.aspx?CODE=DICTIONARY_STASK&PageId=38");
            browser.ListUtils("38", "Edit", "link=5&linkSelf=0");
            browser.Get("/app/EditSTask.aspx?PageId=38");
            browser.Get("/app/FormRowTaskDoc.aspx?PageId=38&Link=0&LinkSame=0");
            browser.Post("/app/FormRowTaskDoc.aspx?PageId=38&Link=0&LinkSame=0", new string[0],
                "__CONTROLCALLBACK=dictDocVid&__CONTROLMETHOD=SetValue&__CONTROLARGS=" + System.Uri.EscapeDataString("[\"l:1\"]"));
            Assert.Contains("замкнута", browser.Ajax("Module_Dictionary_FormRowTaskDoc", "ApplyCommit", "{\"args\":[\"38\",\"2\",\"2\"]}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_FormRowTaskDoc", "SaveCommit", "{\"args\":[\"38\",\"2\",\"\"]}").Body);
            Assert.Equal("{\"value\":\"\"}", browser.Ajax("Module_Dictionary_EditSTask", "Save", "{\"pageId\":\"38\"}").Body);
            Assert.Equal(1L, m_site.Scalar("SELECT count(*) FROM taskdocsequence s JOIN taskdoc d ON d.link = s.taskdocc " +
                                           "WHERE s.taskdocp = 1 AND d.s_docvid = 1 AND d.link > 2"));
        }
    }
}
