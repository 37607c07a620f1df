/*
 * Saves settings through the single settings controller passed to Execute, then signals completion
 * through the plugin callback. The save runs synchronously with no background handler. Execute
 * always returns null. The callback is stored in one field that is reachable through both the
 * public set-only property and the explicit IPlugin property.
 */
using System;
using System.Collections;
using Allabex.Core.DomainControllers.Settings;
using Allabex.Core.Plugins;
using Allabex.Core.Utils;
using Allabex.Core.Multithreading;

namespace Allabex.Core.WebPlugins
{
  [PluginArguments("CONTROLLER")]
  public class SaveProperties : IPlugin
  {
    readonly bool supportsOffline = false;

    public bool SupportsOffline
    {
      get { return supportsOffline; }
    }

    public bool SupportsBatch
    {
      get { throw new NotSupportedException(); }
    }

    ObjSettingsController m_objSettingsController;
    public OnErrorCallBack OnErrorCallBack
    {
      get { return ErrorCallBack; }
      set { ErrorCallBack = value; }
    }


    public  object Execute(ArrayList argumentsList)
    {
      // A null list or any count other than exactly one is rejected before anything is saved.
      if (argumentsList==null || argumentsList.Count != 1)
      {
        throw new Exception("Некорректные параметры вызова плагина!");
      }
      // The "as" cast yields null for an object of the wrong type, so a wrong type throws the same
      // exception as a wrong count.
      m_objSettingsController = argumentsList[0] as ObjSettingsController;
      if (m_objSettingsController==null)
      {
        throw new Exception("Некорректные параметры вызова плагина!");
      }
     
      IBackgroundHandler handler = null;
      object result;
      m_objSettingsController.SaveProperties(handler, out result);

      // The callback runs only after SaveProperties returns, so an exception from the save leaves
      // the callback uncalled.
      if (pluginCallBack!=null)
      {
        pluginCallBack(null);
      }
      return null;
    }

    public PluginCallBack PluginCallBack
    {
      set { pluginCallBack = value; }
    }

    private void SaveComplete(bool cancelled)
    {
        // A cancelled save returns without telling the controller that the save finished.
        if (cancelled)
        {
            return;   
        }

        m_objSettingsController.SaveComplete();
    }

    PluginCallBack pluginCallBack;
    OnErrorCallBack ErrorCallBack;

    /// <summary>
    /// This explicit implementation shares pluginCallBack with the public setter, so a value set
    /// through either one is seen by both.
    /// </summary>
    PluginCallBack IPlugin.PluginCallBack
    {
        get { return pluginCallBack; }
        set { pluginCallBack = value; }
    }
  }
}
