/*
 * Builds the web input controls for a report form's parameters and collects their values into a
 * Parameters collection. The constructor copies the supplied form parameters into a working set.
 * CreateControls first gives each working parameter a unique name and records its original name in
 * m_paramIDs. It then has the WebControlsContainer build a table with a label, an optional
 * condition drop-down and an input control for each parameter, and applies stored property values
 * and any external defaults. Groups become Infragistics tabs that Fill copies into an UltraWebTab,
 * and Draw adds the built table to a placeholder. LoadParamValues and the GetParam* methods rely
 * on what CreateControls has already built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.UltraWebGrid;

using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;

using Allabex.Core.WebResources;

using Parameter = Allabex.Revizor.Misc.Parameter;
using FormParameter = Allabex.Revizor.Misc.FormParameter;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Draw adds whatever m_tableControls holds when it is called, and CreateControls is what
    /// assigns it.
    /// </summary>
    public class ParamWebControls : DynamicControlsProduct
    {
        /// <summary>
        /// Словарь названий групп параметров.
        /// </summary>
        public Dictionary<string, string> m_groups = new Dictionary<string, string>();

        #region Поля

        /// <summary>
        /// Параметры, заданные при формировании страницы.
        /// </summary>
        private readonly FormParameters m_defaultFormParameters;

        /// <summary>
        /// Текущие параметры.
        /// </summary>
        private FormParameters m_formParameters;

        /// <summary>
        /// Внешние параметры.
        /// </summary>
        private Parameters m_defaultParameters;

        /// <summary>
        /// Значения параметров.
        /// </summary>
        private Parameters m_parameters = new Parameters();

        #endregion

        /// <summary>
        /// Значения параметров.
        /// </summary>
        public FormParameters FormParams { get { return m_formParameters; } }
        /// <summary>
        /// CreateControls adds entries to whichever collection is current, keyed by the original
        /// parameter names, so a replacement should be assigned before that call.
        /// </summary>
        public Parameters Params { get { return m_parameters; } set { m_parameters = value; } }

        #region Атрибутные поля

        /// <summary>
        /// These three lists are filled together in CreateControls, so the same index refers to the
        /// same parameter; Label parameters are never added.
        /// </summary>
        private readonly Collection<string> m_paramNames = new Collection<string>();
        private readonly Collection<string> m_paramTypes = new Collection<string>();
        private readonly Collection<string> m_paramClientIDs = new Collection<string>();

        #endregion
        
        /// <summary>
        /// Вкладки для управления отображением групп параметров.
        /// </summary>
        private Tabs m_tabGroups = new Tabs();

        /// <summary>
        /// Класс для управления созданием Web-контролов.
        /// </summary>
        private WebControlsContainer m_webControlsContainer = new WebControlsContainer();

        /// <summary>
        /// Пути к скриптам.
        /// </summary>
        private string m_pathScript = VirtualPathUtility.ToAbsolute("~/scripts");

        /// <summary>
        /// Словарь соответствия имен параметров для связи формы отчетов и внешних параметров.
        /// </summary>
        private readonly Dictionary<string, string> m_paramIDs = new Dictionary<string, string>();
        /// <summary>
        /// Keys are the generated unique names and values are the original names.
        /// PrepareFormParameters fills it with Dictionary.Add, so CreateControls should run only
        /// once per instance; a second run generates the same keys and Add throws.
        /// </summary>
        public Dictionary<string, string> ParamIDs { get { return m_paramIDs; } }

        #region Конструкторы

        /// <summary>
        /// With no external parameters, CreateControls skips the step that applies default values.
        /// </summary>
        public ParamWebControls(FormParameters fpars) : this(fpars, null) { }

        public ParamWebControls(FormParameters fpars, Parameters pars)
        {
            // The original collection is kept in its given order, because PrepareFormParameters
            // pairs it with the working copy by index.
            m_defaultFormParameters = fpars;

            m_formParameters = new FormParameters();
            // The working set gets new parameter objects, so the renaming done in
            // PrepareFormParameters does not touch the originals; the remaining properties are
            // assigned from the originals as they are.
            foreach (FormParameter parameter in m_defaultFormParameters)
            {
                FormParameter param = m_formParameters.Add(parameter.Name, parameter.ControlType, parameter.AllowedConditions, parameter.NextElementInNewLine, parameter.AllowResizeWidth, parameter.AllowAutoLeft);
                param.Caption = parameter.Caption;
                param.GroupName = parameter.GroupName;
                param.PropertyValues = parameter.PropertyValues;
                param.Field = parameter.Field;
                param.ExtWhere = parameter.ExtWhere;
                param.ConditionControl = parameter.ConditionControl;
            }

            // May be null; CreateControls checks for that before looking up defaults.
            m_defaultParameters = pars;
        }

        #endregion

        #region Методы

        /// <summary>
        /// Заполняет переданный контрол вкладками, сформированными классом.
        /// </summary>
        public void Fill(object parent)
        {
            // The check is on the exact type, so a subclass of UltraWebTab or any other object is
            // left untouched.
            if (parent.GetType() == typeof(UltraWebTab))
            {
                ((UltraWebTab) parent).Tabs.Clear();
                // m_tabGroups holds tabs only after CreateControls has run; before that nothing is
                // added.
                foreach (Tab tab in m_tabGroups)
                {
                    ((UltraWebTab) parent).Tabs.Add(tab);
                }
            }
        }

        /// <summary>
        /// Добавление созданных контролов в контроллер страницы или контрола.
        /// </summary>
        public override void Draw(PlaceHolder holder)
        {
            // A null placeholder is ignored.
            if (holder == null)
                return;

            holder.Controls.Add(m_tableControls);
        }

        /// <summary>
        /// Устанавливает путь к каталогу со скриптами.
        /// </summary>
        public override void SetScriptsPath(string path)
        {
            // The path takes effect only if it is set before CreateControls, which passes it to
            // the container.
            m_pathScript = path;
        }

        /// <returns><see cref="Allabex.Revizor.Misc.Parameters"/></returns>
        public override object CreateControls()
        {
            //Исправляем параметры формы
            PrepareFormParameters();

            // The container must know the scripts path before the main table and its controls are
            // created.
            m_webControlsContainer.PathScript = m_pathScript;
            m_tableControls = m_webControlsContainer.CreateMainTable(m_formParameters);

            // The group map must be read before GenerateTabs and the loop below, since both index
            // it by group name and throw if a name is missing.
            m_groups = m_webControlsContainer.GroupsCompability();
            m_tabGroups = GenerateTabs();
            foreach (FormParameter param in m_formParameters)
            {
                Caption caption = param.Caption;
                // The original parameter is looked up through its original name so that it can
                // also receive the created control.
                FormParameter paramDef = m_defaultFormParameters.GetParameterByName(m_paramIDs[param.Name]);

                if (string.IsNullOrEmpty(param.GroupName))
                {
                    param.GroupName = "Free";
                }
                // Every group name, including "Free", must be a key of m_groups.
                string groupName = m_groups[param.GroupName];

                // Example: original "Main.Date" at index 0 in group "Main", with "Main" mapped to
                // "G1", is renamed "Main.Date0", then "G1.Date0", then "G1_Date0".
                string inGroupName = !string.IsNullOrEmpty(param.GroupName) ? param.Name.Replace(param.GroupName, groupName).Replace('.', '_') : param.Name;
                
                // A label named with the suffix "Label" is added only when the caption text is not
                // empty.
                if (!string.IsNullOrEmpty(caption.Text))
                {
                    Control label = m_webControlsContainer.AddWebControl(param.GroupName, 
                        String.Format("{0}Label", inGroupName), "Label", false, (param.AllowAutoLeft),
                        KSBoolean.eNO);
                    m_webControlsContainer.SetWebControlPropertyValue(label, "Text", caption.Text);
                }

                ImageDropDown ddn = null;
                // A null AllowedConditions array means no condition drop-down; an empty array
                // means the full default list (see AddCondition).
                if (param.AllowedConditions != null)
                {
                    ddn = AddCondition(param);
                }

                // The input control is added to the container after its label and condition
                // drop-down.
                Control item = m_webControlsContainer.AddWebControl(param.GroupName,
                        inGroupName, param.ControlType, param.NextElementInNewLine,
                        param.AllowAutoLeft, param.AllowResizeWidth);

                // When the container creates no control, the parameter gets no value entry and no
                // default.
                if (item != null)
                {
                    // Label parameters get a control but no Parameter entry and no place in the
                    // name, type and client-id lists.
                    if (param.ControlType != "Label")
                    {
                        // The value entry is keyed by the original name, not the generated one.
                        Parameter par = m_parameters.Add(m_paramIDs[param.Name]);
                        par.Caption = caption.Text;
                        par.Field = param.Field;
                        par.ExtWhere = param.ExtWhere;

                        m_paramNames.Add(param.Name);
                        m_paramClientIDs.Add(item.ClientID);
                        m_paramTypes.Add(param.ControlType);
                    }

                    // Both the working and the original parameter point to the control;
                    // LoadParamValues finds controls through the original.
                    param.ParameterControl = item;
                    paramDef.ParameterControl = item;

                    //Устанавливаем свойства контролов
                    foreach (KeyValuePair<string, object> value in param.PropertyValues)
                    {
                        // Every stored property is applied to the control, in the collection's
                        // order.
                        m_webControlsContainer.SetWebControlPropertyValue(item, value.Key, value.Value);
                        // Only these value-carrying properties also become the initial Parameter
                        // value; for a ComboBox the index from PrepareFormParameters arrives here
                        // as "SelectedIndex".
                        if (value.Key == "Value" || value.Key == "SelectedIndex" ||
                            value.Key == "Checked")
                        {
                            Parameter parameter = m_parameters.GetParameterByName(m_paramIDs[param.Name]);
                            if (parameter != null)
                            {
                                parameter.Value = value.Value;
                            }
                        }
                    }
                    // External defaults are applied after the stored properties, so they are set
                    // last on the control.
                    if (m_defaultParameters != null)
                    {
                        Parameter parameterDef = m_defaultParameters.GetParameterByName(m_paramIDs[param.Name]);
                        if (parameterDef != null)
                        {
                            m_webControlsContainer.SetDefaultPropertyValue(item, parameterDef.Value);
                            // The condition is taken from the default only while the drop-down is
                            // still undefined, so a single fixed condition set in AddCondition is
                            // kept.
                            if ((ddn != null) && (ddn.Value == Conditions.eUndefined))
                                ddn.Value = parameterDef.Condition;
                        }
                    }
                }
            }

            // Controls are placed in the table only after every parameter has been added.
            m_webControlsContainer.LocateControlsInTable();
            // The return value is typed as object to match the base method; it is the Parameters
            // collection.
            return m_parameters;
        }

        /// <summary>
        /// Example: names "A0" and "B1" give "A0;B1"; an empty list gives an empty string.
        /// </summary>
        public string GetParamNames()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string paramName in m_paramNames)
            {
                sb.AppendFormat("{0};", paramName);
            }
            // TrimEnd removes every trailing semicolon, including one that is part of the last
            // name.
            return sb.ToString().TrimEnd(';');
        }

        /// <summary>
        /// Built the same way as GetParamNames, so the entries line up with the names.
        /// </summary>
        public string GetParamTypes()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string type in m_paramTypes)
            {
                sb.AppendFormat("{0};", type);
            }
            return sb.ToString().TrimEnd(';');
        }

        /// <summary>
        /// The ClientID values are read when the control is created, in the same order as the
        /// names.
        /// </summary>
        public string GetParamClientIDs()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string txt in m_paramClientIDs)
            {
                sb.AppendFormat("{0};", txt);
            }
            return sb.ToString().TrimEnd(';');
        }

        #region Private Methods

        /// <summary>
        /// Формирование вкладок.
        /// </summary>
        private Tabs GenerateTabs()
        {
            // Returns null when there is no working parameter set.
            if (m_formParameters == null)
            {
                return null;
            }

            // Earlier tabs are removed so that repeated calls do not duplicate them.
            m_tabGroups.Clear();
            
            // The "all parameters" tab is always first, with the fixed key "tab_groupAll".
            Tab allG = new Tab();
            allG.Key = "tab_groupAll";
            allG.Text = "Все параметры";
            m_tabGroups.Add(allG);

            foreach (FormParameter parameter in m_formParameters)
            {
                // The "Free" group gets no tab; any other group gets one tab, found by caption, so
                // repeated group names do not add duplicates.
                if ((parameter.GroupName != "Free") && (GetTabFromText(parameter.GroupName) == null))
                {
                    string groupName = m_groups[parameter.GroupName];
                    Tab tabItem = new Tab(parameter.GroupName);
                    // The key uses the mapped group name, while the caption shows the group name
                    // itself.
                    tabItem.Key = "tab_" + groupName;
                    tabItem.Text = parameter.GroupName;
                    m_tabGroups.Add(tabItem);
                }
            }

            // Each tab, including the "all" tab, gets the same left-aligned style 172 pixels wide.
            foreach (Tab tab in m_tabGroups)
            {
                tab.Style.Height = Unit.Pixel(20);
                var style = new Infragistics.WebUI.Shared.Style
                {
                    CustomRules = "text-align:left; margin-left: 2px",
                    Width = Unit.Pixel(172)
                };
                tab.Style = style;
            }

            return m_tabGroups;
        }

        /// <summary>
        /// Linear search by caption text; the first match wins, and null means no tab has that
        /// text.
        /// </summary>
        private Tab GetTabFromText(string text)
        {
            foreach (Tab tab in m_tabGroups)
            {
                if (tab.Text == text)
                {
                    return tab;
                }
            }
            return null;
        }

        //добавляет условие сравнения для текущего пармаметра
        private ImageDropDown AddCondition(FormParameter param)
        {
            // The control name is built the same way as in CreateControls, with the suffix
            // "_condition" added.
            string groupName = m_groups[param.GroupName];
            string inGroupName = !string.IsNullOrEmpty(param.GroupName) ? param.Name.Replace(param.GroupName, groupName).Replace('.', '_') : param.Name;
            // The container's "Condition" type is expected to produce an ImageDropDown; the cast
            // throws otherwise.
            ImageDropDown ddConditions = (ImageDropDown)m_webControlsContainer.AddWebControl(param.GroupName, inGroupName + "_condition", "Condition", false, KSBoolean.eYES, KSBoolean.eNO);

            ValueListItemsCollection valueListItems = new ValueListItemsCollection();

            // An empty array means every one of the ten default conditions is offered, in a fixed
            // order.
            if (param.AllowedConditions.Length == 0)
            {
                #region Значения по умолчанию

                // The display text comes from the enum field's DescriptionAttribute, so each
                // listed field must carry one. The item value is the enum name, and the Tag is an
                // image URL from the resources assembly named "FilterOp_" plus that name.
                var desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("Equals"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                ValueListItem item = valueListItems.Add(Conditions.Equals.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_Equals", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("NotEquals"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.NotEquals.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_NotEquals", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("GreaterThan"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.GreaterThan.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_GreaterThan", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("LessThan"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.LessThan.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_LessThan", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("Contains"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.Contains.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_Contains", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("DoesNotContain"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.DoesNotContain.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_DoesNotContain", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("GreaterThanOrEqualTo"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.GreaterThanOrEqualTo.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_GreaterThanOrEqualTo", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("LessThanOrEqualTo"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.LessThanOrEqualTo.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_LessThanOrEqualTo", "png");


                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("StartsWith"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.StartsWith.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_StartsWith", "png");

                desc = ((System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(typeof(Conditions).GetField("EndsWith"), typeof(System.ComponentModel.DescriptionAttribute))).Description;
                item = valueListItems.Add(Conditions.EndsWith.ToString(), desc);
                item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "FilterOp_EndsWith", "png");

                
                #endregion
            }
            else
            {
                #region Выделенные значения

                // Only the allowed conditions are listed, in the array's order, with the same text
                // and image rules as the defaults.
                for (int index = 0; index < param.AllowedConditions.Length; index++)
                {
                    var desc =
                        ((System.ComponentModel.DescriptionAttribute)
                         Attribute.GetCustomAttribute(
                             typeof(Conditions).GetField(param.AllowedConditions[index].ToString()),
                             typeof (System.ComponentModel.DescriptionAttribute))).Description;
                    var item = valueListItems.Add(param.AllowedConditions[index].ToString(), desc);
                    item.Tag = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll",
                                                                          string.Format("FilterOp_{0}",
                                                                                        param.AllowedConditions[index]),
                                                                          "png");
                }
                #endregion
            }

            ddConditions.ValueListItems = valueListItems;
            // Changing the selection calls the client-side function Condition_OnValueChange.
            ddConditions.ClientOnAfterChange = "Condition_OnValueChange();";
            // With exactly one allowed condition the drop-down is fixed to it, disabled and shown
            // without its button.
            if (param.AllowedConditions.Length == 1)
            {
                ddConditions.Enabled = false;
                ddConditions.DisplayDropDownButton = false;
                ddConditions.Value = param.AllowedConditions[0];
            }
            return ddConditions;
        }

        /// <summary>
        /// Исправляет параметры формы.
        /// </summary>
        /// <remarks>
        ///   Замена имен параметров на уникальные имена.
        ///   Перевод значений ПараметровСписка.DataSource и ПараметровСписка.DisplayMember в список для свойства ListItems.
        /// </remarks>
        private void PrepareFormParameters()
        {
            // Working and original parameters are paired by index, which relies on the constructor
            // having copied them in the same order.
            for (int index = 0; index < m_formParameters.Count; index++)
            {
                FormParameter defaultParam = m_defaultFormParameters[index];
                FormParameter param = m_formParameters[index];

                // Example: "Sales=@Region" at index 3 gives "@Region3" and then "Region3". With no
                // '=' in the name, IndexOf gives -1, so the whole name is used.
                string name = String.Format("{0}{1}", defaultParam.Name.Substring(defaultParam.Name.IndexOf('=') + 1), index);
                name = name.Replace("@", "");
                // The index suffix keeps names distinct in most cases, but "A1" at index 1 and "A"
                // at index 11 both give "A11", and Add throws on such a duplicate.
                m_paramIDs.Add(name, defaultParam.Name);
                param.Name = name;

                if (string.IsNullOrEmpty(param.GroupName))
                {
                    param.GroupName = "Free";
                }

                // Only ComboBox parameters that have both DataSource and DisplayMember are
                // converted to list items.
                if (param.ControlType == "ComboBox" && param.PropertyValues.ContainsKey("DataSource") &&
                    param.PropertyValues.ContainsKey("DisplayMember"))
                {
                    #region Создание элементов списка

                    DataTable dt = (param.PropertyValues["DataSource"] as DataTable);
                    string displayMember = param.PropertyValues["DisplayMember"] != null ? param.PropertyValues["DisplayMember"].ToString() : string.Empty;
                    string valueMember = param.PropertyValues["ValueMember"] != null ? param.PropertyValues["ValueMember"].ToString() : string.Empty;
                    // The stored "Value" of a ComboBox is read as the index of the selected item.
                    string selectedIndex = (param.PropertyValues.ContainsKey("Value") && param.PropertyValues["Value"] != null) ? param.PropertyValues["Value"].ToString() : string.Empty;

                    // Items are built only when the source is a DataTable containing both the
                    // display and the value columns.
                    if (dt != null && displayMember != null && dt.Columns.Contains(displayMember) && valueMember != null && dt.Columns.Contains(valueMember))
                    {
                        ListItemCollection items = new ListItemCollection();
                        foreach (DataRow row in dt.Rows)
                        {
                            // One item per row, with text from the display column and value from
                            // the value column.
                            items.Add(new ListItem(row[displayMember].ToString(), row[valueMember].ToString()));
                        }

                        param.PropertyValues.Add("Items", items);
                    }

                    int isel;
                    // Example: "2" becomes SelectedIndex 2, while "-1" or "abc" sets no selection.
                    if (!String.IsNullOrEmpty(selectedIndex) && Int32.TryParse(selectedIndex, out isel) && isel >= 0)
                    {
                        param.PropertyValues.Add("SelectedIndex", isel);
                    }

                    // The source keys and "Value" are removed so that CreateControls does not
                    // apply them to the control; "ValueMember" stays.
                    param.PropertyValues.Remove("DataSource");
                    param.PropertyValues.Remove("DisplayMember");

                    if (param.PropertyValues.ContainsKey("Value"))
                    {
                        param.PropertyValues.Remove("Value");
                    }

                    #endregion
                }
            }
        }
        #endregion

        #region Загрузка значений параметров из БД

        /// <summary>
        /// Загрузка значений параметров.
        /// </summary>
        /// <param name="varParamLink">Ид. параметра</param>
        public void LoadParamValues(int varParamLink)
        {
            // Zero means no stored value set, so nothing is loaded.
            if (varParamLink == 0)
                return;

            // Stored values are read for the given link; null means nothing to apply.
            var pars = SVARPARAMUpdController.Instance.GetValues(varParamLink);
            if (pars == null) return;

            foreach (var par in pars)
            {
                // A stored value is matched to an original parameter by Name first and then by
                // Suffix.
                var fpar =
                    (from fPar in m_defaultFormParameters
                     where fPar.Name == par.Name
                     select fPar).FirstOrDefault() ??
                    (from fPar in m_defaultFormParameters
                     where fPar.Suffix == par.Name
                     select fPar).FirstOrDefault();

                // The first value with no matching parameter, or with no control yet, ends the
                // whole loop, so later values are not applied; the controls therefore must already
                // exist from CreateControls.
                if (fpar == null || fpar.ParameterControl == null)
                    return;

                Control item = (Control)fpar.ParameterControl;
                // Values are applied through the same default-setting call that CreateControls
                // uses for external parameters.
                m_webControlsContainer.SetDefaultPropertyValue(item, par.Value);
            }
        }
        #endregion

        #endregion
    }
}
