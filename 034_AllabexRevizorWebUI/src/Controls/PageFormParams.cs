/*
 * Keeps per-page filter state in the ASP.NET session and exposes it to browser script through
 * AjaxPro methods. A session-held page id selects which Parameters set and key-to-name map the
 * properties read and write, so it must be set first; UpdateParameters does so itself. Posted
 * values are converted, applied to those parameters and validated. Saved variants are stored and
 * read through SVARPARAMUpdController, and each user's chosen dictionary link is kept in a
 * profile.
 */
using System;
using System.Collections.Generic;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using AjaxPro;
using System.Text;
using Allabex.Core.Personalization;
using Allabex.Core.Data;


namespace Allabex.Revizor.Web.UI.Controls
{
  [AjaxNamespace("PageFormParams")]
  public class PageFormParams : System.Web.UI.Page
  {
    /// <summary>
    /// Filled with the form and control names, e.g. a null form and control "ddlOrg" give
    /// DICTIONARYCONTROL_null_ddlOrg; loading and saving must build the same key to meet.
    /// </summary>
    protected const string PROFILE_NAME = "DICTIONARYCONTROL_{0}_{1}";

    /// <summary>
    /// Возвращает или задает идентификатор страницы (для отделения парамеров этой страницы от других)
    /// </summary>
    /// <value>
    /// The page id.
    /// </value>
    public string PageId
    {
      get
      {
        // Without a stored id the fallback "0" makes such pages share the PARAMETERS_0 and
        // PARAMIDS_0 session slots.
        string id = this.Page.Session["PageId_FormParams"] as string;
        return id ?? "0";
      }
      set
      {
        this.Page.Session["PageId_FormParams"] = value;
      }
    }

    /// <summary>
    /// Получает или задает параметры для текущей страницы
    /// </summary>
    /// <value>
    /// The PARS.
    /// </value>
    public Parameters PARS
    {
      get
      {
        // Yields null until a Parameters object has been stored for the current page id.
        var par = Session[string.Format("PARAMETERS_{0}", PageId)] as Parameters;
        return par;
      }
      set
      {
        Session[string.Format("PARAMETERS_{0}", PageId)] = value;
      }
    }

    /// <summary>
    /// Список строк вида КлючБазы=КлючЭкрана для текущей страницы
    /// </summary>
    /// <value>
    /// The PARAMIDS.
    /// </value>
    public Dictionary<string, string> PARAMIDS
    {
      get
      {
        var par = Session[string.Format("PARAMIDS_{0}", PageId)] as Dictionary<string, string>;
        return par;
      }
      set
      {
        Session[string.Format("PARAMIDS_{0}", PageId)] = value;
      }
    }

    #region Ajax Methods

    /// <summary>
    /// ReadWrite session access lets this script-callable method reach the session-held page state.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveVariant(int linkVar)
    {
      SVARPARAMUpdController.Instance.SaveValues(this.PARS, linkVar);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetVariantValues(int linkVar)
    {
      StringBuilder sb = new StringBuilder();
      Parameters pars = SVARPARAMUpdController.Instance.GetValues(linkVar == 0 ? 0 : linkVar);
      // Each entry yields one "key=value&" pair; it is skipped when its mapped name is null, when
      // the variant already has a parameter named by the key itself, or when no parameter is
      // found.
      foreach (var p in PARAMIDS)
      {
        string key = p.Key;
        string val = p.Value;
        string strVal = string.Empty;
        if (val != null && (object)pars.GetParameterByName(key) == null)
        {
          Parameter par = pars.GetParameterByName(val);
          if ((object)par == null)
          {
            // A dotted name such as "T.NAME" is retried as "NAME"; a dot at index 0 is not
            // stripped.
            if (val.IndexOf(".") > 0)
            {
              par = pars.GetParameterByName(val.Substring(val.IndexOf(".") + 1, val.Length - val.IndexOf(".") - 1));
            }
            if ((object)par == null)
            {
              continue;
            }
          }
          object obj = par.Value;
          if (obj != null)
          {
            switch (obj.GetType().Name)
            {
              // Start and end are joined by a hyphen, each formatted as dd.MM.yyyy.
              case "DateTime[]":
                string start = ((DateTime[])obj)[0].ToString("dd.MM.yyyy");
                string end = ((DateTime[])obj)[1].ToString("dd.MM.yyyy");
                strVal = string.Format("{0}-{1}", start, end);
                break;
              // Any generic list is cast to List<int>; ids {3, 5} become "3;5", the same form
              // UpdateParameters parses for Dictionary values.
              case "List`1":
                List<int> lst = (List<int>)obj;
                strVal = StringManager.Join(";", lst);
                break;
              default:
                if (p.Value != null)
                {
                  strVal = obj.ToString();
                }
                break;
            }
            sb.AppendFormat("{0}={1}&", key, strVal);
          }
        }
      }

      return sb.ToString().TrimEnd(';');
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string UpdateParameters(string[] keys, object[] values, string[] conditions, string[] types, string[] texts, string pageID)
    {
      // Set first so that PARS and PARAMIDS below resolve to this page's session slots.
      this.PageId = pageID;

      // The five arrays are parallel; each must hold at least keys.Length items.
      for (int i = 0; i < keys.Length; i++)
      {
        object val = values[i];

        string name = PARAMIDS.ContainsKey(keys[i]) ? PARAMIDS[keys[i]] : keys[i];
        Parameter p = PARS.GetParameterByName(name);

        switch (types[i])
        {
          // Expects "start,end"; with fewer parts the raw value stays, and an unparsable part
          // becomes DateTime.MinValue because TryParse outputs the default on failure.
          case "DatePeriod":
            if (values[i] != null)
            {
              string[] period = values[i].ToString().Split(',');
              if (period.Length > 1)
              {
                DateTime start; 
                DateTime.TryParse(period[0], out start);
                DateTime end;
                DateTime.TryParse(period[1], out end);
                val = new[] { start, end };
              }
            }
            break;
          case "DateBox":
            if (values[i] != null)
            {
              DateTime result;
              if (DateTime.TryParse(values[i].ToString(), out result))
              {
                val = result;
              }
            }
            break;
          // "4;x;7" gives [4, 7], non-integers being dropped; null or empty input gives an empty
          // list.
          case "Dictionary":
            List<int> items = new List<int>();
            if (val != null && !string.IsNullOrEmpty(val.ToString()))
            {
              string[] values2 = val.ToString().Split(';');
              items = new List<int>(values2.Length);

              for (int j = 0; j < values2.Length; j++)
              {
                int k;
                if (int.TryParse(values2[j], out k))
                {
                  items.Add(k);
                }
              }
            }
            val = items;
            break;
        }

        // Values with no matching parameter are dropped; the (object) cast forces a reference null
        // check past any == operator defined on Parameter.
        if ((object)p != null)
        {
          p.Value = val;
          p.Text = texts[i];

          // Unknown condition strings leave the parameter's existing condition unchanged.
          switch (conditions[i])
          {
            case "Equals":
              p.Condition = Conditions.Equals;
              break;
            case "NotEquals":
              p.Condition = Conditions.NotEquals;
              break;
            case "GreaterThan":
              p.Condition = Conditions.GreaterThan;
              break;
            case "LessThan":
              p.Condition = Conditions.LessThan;
              break;
            case "Contains":
              p.Condition = Conditions.Contains;
              break;
            case "DoesNotContain":
              p.Condition = Conditions.DoesNotContain;
              break;
            case "GreaterThanOrEqualTo":
              p.Condition = Conditions.GreaterThanOrEqualTo;
              break;
            case "LessThanOrEqualTo":
              p.Condition = Conditions.LessThanOrEqualTo;
              break;
            case "StartsWith":
              p.Condition = Conditions.StartsWith;
              break;
            case "EndsWith":
              p.Condition = Conditions.EndsWith;
              break;
          }
        }
      }
      string errMessage;
      string errKey;
      // Validation runs once over the whole set after all values are applied; a leading "#" lets
      // script tell a failure message from a normal result.
      if (!SVARPARAMUpdController.CheckParameters(this.PARS, out errMessage, out errKey))
      {
        errMessage = "#" + errMessage;
      }
      return errMessage;
    }

    #region Profiles

    /// <summary>
    /// Restores a control's saved links and loads parameter values for its link through wc; without
    /// a user session it does nothing.
    /// </summary>
    public void LoadProfile(string formName, string controlName, ParamWebControls wc)
    {
      string profileKey = string.Format(PROFILE_NAME, formName ?? "null", controlName);
      var userSession = System.Web.HttpContext.Current.Session["UserSession"] as ConnectionSettings;
      if (userSession == null) return;
      string login = userSession.UserName;

      // Any exception while reading or applying the settings removes that profile entry, so the
      // next load starts without it.
      try
      {

        DictEditorSettings settings = (new Profile<DictEditorSettings>(login)).Get(profileKey);
        if (settings != null)
        {
          DictionaryControl control = this.FindControl(controlName) as DictionaryControl;
          if (control != null)
          {
            control.Links = settings.Links;
            wc.LoadParamValues(control.Link);
          }
        }
      }
      catch (Exception)
      {
        (new Profile<object>(login)).Remove(profileKey);
      }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveProfile(int link, string formName, string controlName)
    {
      // Stores only the single given link under the key LoadProfile reads, for the current session
      // user's login.
      var ds = new DictEditorSettings()
      {
        Links = new List<int>() { link }
      };
      var userSession = System.Web.HttpContext.Current.Session["UserSession"] as ConnectionSettings;
      string login = userSession.UserName;
      (new Profile<DictEditorSettings>(login)).Add(string.Format(PROFILE_NAME, formName ?? "null", controlName), ds);
    }
    #endregion
    #endregion
  }
}
