/*
 * Keys for client scripts. RevizList, jQuery and jQueryUI have explicit values 0–2; later members
 * count on, so ProgressBlock is 3 and Utils is 32.
 */
using Allabex.Revizor.Web.UI.Controls;
using System.Web.UI;

namespace Allabex.Revizor.Web.UI.Utils
{
    public enum ScriptsAllKey
    {
        RevizList = 0,
        jQuery = 1,
        jQueryUI = 2,
        /// <summary>
        /// Inserting a member here shifts every later value.
        /// </summary>
        ProgressBlock,
        Splitter,
        RevisionEdit,
        ClientLogger,
        Data,
        Dict,
        DocumentUpd,
        Edit,
        EditSAdr,
        EditSCalc,
        EditSDocvid,
        EditSOrg,
        EditSPerson,
        EditSTask,
        FactDamage,
        FactNarRem,
        FinanceList,
        FinanceUpd,
        Functions,
        FormDataColumnSettings,
        FormParams,
        FormReplace,
        FormRowCertif,
        FormUpdDocuments,
        InfoList,
        InfoUpd,
        KursList,
        Maps,    
        Report,
        Utils
    }
}
