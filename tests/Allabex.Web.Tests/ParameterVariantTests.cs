/*
 * Drives the parameter form's variants through the same server calls its script makes, on a shared
 * SiteWithLicence fixture. The test inserts a variant row for one report form, writes two
 * parameter values, saves them into the variant and reads them back. It then stores the variant in
 * the user's profile and reopens the form under a new page id to see it chosen with its values.
 */
using Xunit;

namespace Allabex.Web.Tests
{
    /// <summary>
    /// The variants of the parameter form (FormParams, «Вариант параметров»), driven as its script
    /// (formparams.js) drives them.
    /// </summary>
    public class ParameterVariantTests : IClassFixture<SiteWithLicence>
    {
        const string Form = "FormReport_422A_9761_32C5EA3B6454";

        readonly Site m_site;

        public ParameterVariantTests(SiteWithLicence site)
        {
            m_site = site;
        }

        /// <summary>
        /// The report's values written (ОК/Применить) are stored in the variant picked (SaveVariant),
        /// picking it gives them back (GetVariantValues) and is remembered (SaveProfile): the form
        /// reopens with the variant and its values.
        /// </summary>
        [Fact]
        public void VariantPickedKeepsTheValuesAndTheFormReopensWithIt()
        {
            // RETURNING link gives the new variant's key, used below as linkVar, as link and in
            // the links attribute.
            var link = m_site.Scalar("INSERT INTO s_varparam (code, name, formname) VALUES ('v1', 'Ревизия 5', '" + Form + "') RETURNING link");
            var browser = m_site.LoggedIn();
            // FormReport answers 302 for report 1, and the params form fetched next under the same
            // PageId pv1 carries the form name.
            Assert.Equal(302, browser.Get("/app/Plugins/Reports/FormReport.aspx?LINK=1&PageID=pv1").Status);
            Assert.Contains("value=\"" + Form + "\"", browser.Get("/app/Plugins/Misc/FormParams.aspx?PageId=pv1").Body);
            var script = browser.Get("/app/scripts/formparams.js").Body;
            Assert.Contains("PageFormParams.SaveVariant(ParamsVariant())", script);
            Assert.Contains("PageFormParams.GetVariantValues(variant)", script);
            Assert.Contains("PageFormParams.SaveProfile(variant, document.getElementById('hfFormID').value, 'DictionaryControl_SVARPARAM')", script);

            // The arrays are parallel: index 0 sets _nReviz0 to 5 as a NumericBox, and index 1
            // sets iNotNull1 to true as a CheckBox.
            browser.Ajax("Module_FormParams", "UpdateParameters", "{\"keys\":[\"_nReviz0\",\"iNotNull1\"],\"values\":[5,true],\"conditions\":[\"\",\"\"],\"types\":[\"NumericBox\",\"CheckBox\"],\"texts\":[\"5\",\"true\"],\"pageID\":\"pv1\"}");
            browser.Ajax("Module_FormParams", "SaveVariant", "{\"linkVar\":" + link + "}");
            Assert.Contains("@_nReviz\t\t0\tn\t5", (string)m_site.Scalar("SELECT params FROM s_varparam WHERE link = " + link));
            // GetVariantValues returns key=value& pairs, and the boolean written as true comes
            // back as True.
            Assert.Equal("{\"value\":\"_nReviz0=5&iNotNull1=True&\"}", browser.Ajax("Module_FormParams", "GetVariantValues", "{\"linkVar\":" + link + "}").Body);
            browser.Ajax("Module_FormParams", "SaveProfile", "{\"link\":" + link + ",\"formName\":\"" + Form + "\",\"controlName\":\"DictionaryControl_SVARPARAM\"}");

            browser.Get("/app/Plugins/Reports/FormReport.aspx?LINK=1&PageID=pv2");
            var form = browser.Get("/app/Plugins/Misc/FormParams.aspx?PageId=pv2").Body;
            // pv2 is a new page id, so the variant, its name and the value 5 can only come from
            // the saved profile and variant.
            Assert.Contains("links=\"L:" + link + "\"", form);
            Assert.Contains("value=\"Ревизия 5\"", form);
            Assert.Matches("name=\"_nReviz0\" value=\"5\"", form);
        }
    }
}
