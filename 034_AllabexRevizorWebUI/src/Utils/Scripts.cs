/*
 * Registers client script includes for a page from JavaScriptLoad attributes on its type.
 * RegisterAllScripts first looks for a field named by page.ToString(); without one, it scans the
 * page's public and non-public instance methods for the attribute. Each listed key is looked up in
 * DictionaryScripts.Dictionary and included under its enum name. Missing attributes, unknown keys
 * and registration failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using Allabex.Revizor.DomainControllers;
using System.Web.UI;
using System.Reflection;
using Allabex.Revizor.Web.UI.Scipts;

namespace Allabex.Revizor.Web.UI.Utils
{
  /// <summary>
  /// Объявление  <typeparamref name="JavaScriptLoad" />атрибута для автоматического подключения JS файлов к странице
  /// </summary>
  public static class Scripts
  {
    public static void RegisterAllScripts(this Page page)
    {
      // Script includes are not kept across requests: they are registered on postbacks too.
      Type type = page.GetType();
      JavaScriptLoad[] jsAtribute = null;
      //основной атрибут page
      FieldInfo fi = type.GetField(page.ToString());
      if (fi != null)
        jsAtribute = fi.GetCustomAttributes(typeof(JavaScriptLoad), false) as JavaScriptLoad[];

      //дополнительные методы
      if (jsAtribute == null)
        foreach (System.Reflection.MethodInfo m in type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
          foreach (System.Attribute a in m.GetCustomAttributes(true))
            if (a is JavaScriptLoad)
            {
              jsAtribute = new JavaScriptLoad[1];
              jsAtribute[0] = a as JavaScriptLoad;
              break;
            }
      // With no attribute found, a warning is logged and nothing is registered.
      if (jsAtribute == null)
      {
        Allabex.Core.Logging.Loggers.Main.WarnFormat("Ненайдены аттрибуты загрузки файлов JS на странице {0}, Page_load должен быть public", page.ID);
        return;
      }
      ClientScriptManager csm = page.ClientScript;
      Type csType = page.GetType();

      bool flag;
      foreach (JavaScriptLoad attrebut in jsAtribute)
        foreach (ScriptsAllKey key in attrebut.JavaScriptUrl)
        {
          flag = false;
          if (DictionaryScripts.Dictionary.ContainsKey(key))
          {

            flag = true;
            // The enum name is the include key, so a key listed by several attributes is
            // registered only once per page.
            if (!csm.IsClientScriptIncludeRegistered(csType, Enum.GetName(typeof(ScriptsAllKey), key)))
            {
              try
              {
                // The dictionary path is resolved relative to the page before registering; an
                // exception is logged with the key, path, page and message.
                csm.RegisterClientScriptInclude(csType, Enum.GetName(typeof(ScriptsAllKey), key), page.ResolveClientUrl(DictionaryScripts.Dictionary[key]));
              }
              catch (Exception ex) { Allabex.Core.Logging.Loggers.Main.ErrorFormat("Файл с ключом {0} по пути {1} не удалось зарегистрировать на странице {2} или {3} ", key, page.ResolveClientUrl(DictionaryScripts.Dictionary[key]), page.UniqueID, ex.Message); }

            }
          }
          // Keys absent from the dictionary are only logged, so the remaining keys still register.
          if (!flag)
            Allabex.Core.Logging.Loggers.Main.WarnFormat("ключ {0} указывающий на файл не найден", key);
        }
    }

  }
}
