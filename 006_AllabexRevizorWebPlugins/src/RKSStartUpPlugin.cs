/*
 * Runs the inherited start-up step first, then stores user data through the database controller,
 * and returns the inherited result whatever happens in the storing step.
 */
using System;
using System.Collections;
using Allabex.Core.WebPlugins;
using Allabex.Core.Plugins;
using Allabex.Core.Utils;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.WebPlugins
{
    [PluginArguments("MENU,TOOLBAR,CONTENT,CONNECTIONSETTINGS")]
    public class RKSStartUpPlugin : StartUpPlugin
    {
        public override object Execute(ArrayList arguments)
        {
            object startUpResult = base.Execute(arguments);

            try
            {
                DatabaseController.StoreUserData();
            }
            catch (Exception ex)
            {
                // A storing failure is shown and logged but not rethrown, so start-up still
                // completes.
                ErrorHelper.ShowAndLogError("Ошибка при заполнении пользовательских данных! Возможна некорректная работа программы!", ex);
            }

            return startUpResult;
        }
    }
}
