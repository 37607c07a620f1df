/*
 * Maps each ScriptsAllKey value to the app-relative path of its client script file. The map is
 * filled once in the static constructor, before the first access to Dictionary, and is then read
 * by key. The paths start with "~/", so a consumer has to resolve them against the application
 * root before writing them into a page.
 */
using System.Collections.Generic;
using Allabex.Revizor.Web.UI.Scipts;

namespace Allabex.Revizor.Web.UI.Utils
{
    public static class DictionaryScripts
    {
        static DictionaryScripts()
        {
            // Forty entries are added below, one per key. Adding a key twice would throw, and the
            // type would then fail to initialise.
            Dictionary = new Dictionary<ScriptsAllKey, string>();
            Dictionary.Add(ScriptsAllKey.Access                   , "~/scripts/Access.js"                 );
            Dictionary.Add(ScriptsAllKey.RevizList                , "~/scripts/RevizList.js"              );         
            // The jQuery and jQuery UI entries point at minified files whose names carry their
            // version, so a new copy of either library needs its entry changed here.
            Dictionary.Add(ScriptsAllKey.jQuery                   , "~/scripts/jquery-1.9.1.min.js"                 );
            Dictionary.Add(ScriptsAllKey.jQueryUI                 , "~/scripts/jquery-ui-1.10.1.custom.min.js"               );
            Dictionary.Add(ScriptsAllKey.ProgressBlock            , "~/scripts/jquery.blockui.js"         );
            Dictionary.Add(ScriptsAllKey.Splitter                 , "~/scripts/splitter.js"               );
            Dictionary.Add(ScriptsAllKey.RevisionEdit             , "~/scripts/RevisionEdit.js"           );             
            Dictionary.Add(ScriptsAllKey.ClientLogger             , "~/scripts/ClientLogger.js"           );                   
            Dictionary.Add(ScriptsAllKey.Data                     , "~/scripts/Data.js"                   );
            Dictionary.Add(ScriptsAllKey.Dict                     , "~/scripts/Dict.js"                   );                  
            Dictionary.Add(ScriptsAllKey.Dictionary               , "~/scripts/Dictionary.js"             );             
            Dictionary.Add(ScriptsAllKey.DocumentsList            , "~/scripts/DocumentsList.js"          );              
            Dictionary.Add(ScriptsAllKey.DocumentUpd              , "~/scripts/DocumentUpd.js"            );              
            Dictionary.Add(ScriptsAllKey.Edit                     , "~/scripts/Edit.js"                   );             
            Dictionary.Add(ScriptsAllKey.EditSAdr                 , "~/scripts/EditSAdr.js"               );                 
            Dictionary.Add(ScriptsAllKey.EditSCalc                , "~/scripts/EditSCalc.js"              );                
            Dictionary.Add(ScriptsAllKey.EditSDocprop             , "~/scripts/EditSDocprop.js"           );                    
            Dictionary.Add(ScriptsAllKey.EditSDocvid              , "~/scripts/EditSDocvid.js"            );                   
            Dictionary.Add(ScriptsAllKey.EditSOrg                 , "~/scripts/EditSOrg.js"               );                
            Dictionary.Add(ScriptsAllKey.EditSPerson              , "~/scripts/EditSPerson.js"            );                    
            Dictionary.Add(ScriptsAllKey.EditSTask                , "~/scripts/EditSTask.js"              );               
            Dictionary.Add(ScriptsAllKey.FactDamage               , "~/scripts/FactDamage.js"             );                
            Dictionary.Add(ScriptsAllKey.FactNarList              , "~/scripts/FactNarList.js"            );                  
            Dictionary.Add(ScriptsAllKey.FactNarRem               , "~/scripts/FactNarRem.js"             );                 
            // File names keep their own letter case, and some are lower case (financelist.js,
            // formparams.js, hotkeyscommon.js, report.js). Each path has to match the file as it
            // is stored.
            Dictionary.Add(ScriptsAllKey.FinanceList              , "~/scripts/financelist.js"            );                   
            Dictionary.Add(ScriptsAllKey.FinanceUpd               , "~/scripts/FinanceUpd.js"             );                
            Dictionary.Add(ScriptsAllKey.Functions                , "~/scripts/Functions.js"              );                 
            Dictionary.Add(ScriptsAllKey.FormDataColumnSettings   , "~/scripts/FormDataColumnSettings.js" );                             
            Dictionary.Add(ScriptsAllKey.FormParams               , "~/scripts/formparams.js"             );                
            Dictionary.Add(ScriptsAllKey.FormReplace              , "~/scripts/FormReplace.js"            );                 
            Dictionary.Add(ScriptsAllKey.FormRowCertif            , "~/scripts/FormRowCertif.js"          );                   
            Dictionary.Add(ScriptsAllKey.FormUpdDocuments         , "~/scripts/FormUpdDocuments.js"       );                      
            // The HotKeys key points at a jQuery plugin file, and HotKeysCommon at the
            // application's own script.
            Dictionary.Add(ScriptsAllKey.HotKeys                  , "~/scripts/jquery.hotkeys-0.7.9.min.js");                
            Dictionary.Add(ScriptsAllKey.HotKeysCommon            , "~/scripts/hotkeyscommon.js"          );                   
            Dictionary.Add(ScriptsAllKey.InfoList                 , "~/scripts/InfoList.js"               );                
            Dictionary.Add(ScriptsAllKey.InfoUpd                  , "~/scripts/InfoUpd.js"                );                
            Dictionary.Add(ScriptsAllKey.KursList                 , "~/scripts/KursList.js"               );                
            Dictionary.Add(ScriptsAllKey.Maps                     , "~/scripts/Maps.js"                   );                
            Dictionary.Add(ScriptsAllKey.Report                   , "~/scripts/report.js"                 );                  
            Dictionary.Add(ScriptsAllKey.Utils                    , "~/scripts/Utils.js"                  );                 
        }
        /// <summary>
        /// The indexer throws KeyNotFoundException for a key that has no entry; TryGetValue avoids
        /// that.
        /// </summary>
        public readonly static Dictionary<ScriptsAllKey, string> Dictionary;
    }
}
