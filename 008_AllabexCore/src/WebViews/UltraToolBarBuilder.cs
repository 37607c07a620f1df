/*
 * Builds Infragistics web menus and toolbars from a tree of ILeaf nodes. The static BuildMenu path
 * turns each top-level leaf into a menu item with its children nested under it, and keeps only
 * items that end up with children. The instance BuildToolBar path walks the whole tree recursively
 * and creates one toolbar control per leaf, chosen by its NodeStyle. Both paths hide leaves whose
 * Mask carries the VISIBLE flag. SetPluginToButton turns a leaf's plugin string into the script or
 * page target stored in each button's Tag. The m_group field keeps button-group state across every
 * BuildToolBar call made on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Logging;
using Allabex.Core.Nodes;
using Allabex.Core.WebResources;

using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.UltraWebGrid;


namespace Allabex.Core.WebViews
{
    /// <summary>
    ///  Класс - построитель основного меню приложения
    /// </summary>
    public class UltraToolBarBuilder
    {
        /// <summary>
        /// Is -1 until this instance has created the shared "GROUP" button group and 1 afterwards;
        /// it is never reset, so later group-style leaves look the group up by key in whatever
        /// toolbar is passed to that call.
        /// </summary>
        private int m_group = -1;
        
        /// <summary>
        /// Построение основного меню пермышленного приложения
        /// </summary>
        /// <param name="utm">Экземпляр основного меню</param>
        /// <param name="tree">Модель основного меню</param>
        public static void BuildMenu(Infragistics.WebUI.UltraWebNavigator.UltraWebMenu utm, ITreeStruct<ILeaf> tree)
        {
            // With either argument missing, the error is logged and the menu is left unchanged.
            if (utm == null || tree == null)
            {
                Loggers.Main.Error("Ошибка при построении главного меню utm == null || tree == null");
                return;
            }

            foreach (ILeaf item in tree.Items)
            {
                // A top-level leaf whose Mask includes the VISIBLE flag is skipped together with
                // its whole subtree.
                if ((item.Mask & ViewMask.VISIBLE) == ViewMask.VISIBLE)
                {
                    continue;
                }

                // Builds the item and its entire subtree recursively.
                Item itm = CreateToolBase(item);
                
                // Only items that received at least one child are added, so a top-level leaf with
                // no usable children is left out of the menu.
                if (itm == null || itm.Items == null || itm.Items.Count == 0)
                    continue;

                itm = utm.Items.Add(itm);
                itm.Tag = item;
            }
        }

        /// <summary>
        /// Построение элемента основного меню
        /// </summary>
        /// <param name="item">Модель элемента основного меню</param>
        /// <returns>Элемент основного меню</returns>
        private static Item CreateToolBase(ILeaf item)
        {
            // A leaf needs a non-empty Code; otherwise an error is logged and the null result
            // makes the caller skip it.
            if (item == null || string.IsNullOrEmpty(item.Code))
            {
                Loggers.Main.Error("Не удалось построить элемент меню");
                return null;
            }

            Infragistics.WebUI.UltraWebNavigator.Item itm = 
                new Infragistics.WebUI.UltraWebNavigator.Item(item.Name, item.Code, "", item.PluginNameWeb, "");


            // VISIBLE-flagged leaves return null after the item is built, which drops them and all
            // their descendants.
            if ((item.Mask & ViewMask.VISIBLE) == ViewMask.VISIBLE)
            {
                return null;
            }
            itm.Tag = item;
            // Unlike the toolbar path, the image URL is requested even when item.Image is empty.
            itm.ImageUrl = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", item.Image, "png");
            // A child that throws while being built is dropped silently and its siblings are still
            // processed.
            foreach (ILeaf kid in item.Items)
            {
                try
                {
                    Infragistics.WebUI.UltraWebNavigator.Item itm1 = CreateToolBase(kid);
                    if (itm1 == null)
                        continue;

                    // A child is attached only when its PluginName is non-empty. This test uses
                    // PluginName, not the PluginNameWeb value passed to the item, so a child
                    // without one is dropped along with its own children.
                    if (!string.IsNullOrEmpty(kid.PluginName))
                        itm.Items.Add(itm1);
                }
                catch (Exception)
                {
                }

            }

            return itm;
        }

        /// <summary>
        /// Построение основного тулбара
        /// </summary>
        /// <param name="utm">Экземпляр тулбара</param>
        /// <param name="tree">Модель тулбара</param>
        public void BuildToolBar(UltraWebToolbar utm, ITreeStruct<ILeaf> tree)
        {
            // With either argument missing, the error is logged and the toolbar is left unchanged.
            if (utm == null || tree == null)
            {
                Loggers.Main.Error("Ошибка при построении главного тулбара utm == null || tree == null");
                return;
            }

            foreach (ILeaf item in tree.Items)
            {

                // The recursion inside CreateToolBase covers all descendants, so only the
                // top-level leaves are visited here.
                CreateToolBase(utm, item);
            }
        }

        /// <summary>
        /// Построение элемента тулбара
        /// </summary>
        /// <param name="uwt">Главный тулбар</param>
        /// <param name="item">Модель элемента тулбара</param>
        private void CreateToolBase(UltraWebToolbar uwt, ILeaf item)
        {
            if (item == null)
                return;

            // Only a Code equal to the empty string skips creating a control. The leaf's children
            // are still visited by the loop at the end.
            if (item.Code != "")
            {
                // The image stays empty when the leaf names no image; the buttons below then show
                // the leaf's Name as text instead.
                string image = "";
                TBObject button = null;

                if (!string.IsNullOrEmpty(item.Image))
                {
                    image = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", item.Image, "png");
                }
                // Companion arrow button for the DROPDOWN case. It is configured only when a popup
                // is built, and it is added right after its drop-down only when its Image has been
                // set.
                TBarButton tbButton = new TBarButton();
                switch (item.NodeStyle)
                {
                    case UINodeStyle.BUTTON:
                        TBarButton button1 = new TBarButton();
                        // The key joins Code and Link; for example, Code "SAVE" and Link "1" give
                        // "SAVE1".
                        button1.Key = item.Code + item.Link;

                        if (string.IsNullOrEmpty(image))
                        {
                            button1.Text = item.Name;
                            button1.ResetImage();
                        }
                        else
                            button1.Image = image;

                        string keys = string.Empty;
                        // Each '+'-separated part longer than one character is written with an
                        // upper-case first letter and a lower-case rest, while single characters
                        // are kept as they are. For example, "CTRL+s" gives "Ctrl+s" and the
                        // tooltip "Name (Ctrl+s)"; with no hotkey the tooltip is just the Name.
                        if (item.HotKey != null)
                        {
                            var arrKeys = item.HotKey.Split('+');
                            foreach (var key in arrKeys)
                            {
                                if (key.Length > 1)
                                    keys += string.Format("{0}{1}+", key[0].ToString().ToUpper(), key.ToLower().Substring(1));
                                else
                                    keys += key + "+";

                            }
                        }
                        keys = keys.TrimEnd('+');
                        if (!string.IsNullOrEmpty(keys))
                            keys = " (" + keys + ")";
                        

                        button1.ToolTip = item.Name + keys;
                        // The Tag holds the click target. An empty result makes the add check
                        // below drop this button.
                        button1.Tag = SetPluginToButton(item.PluginNameWeb, item);
                        button1.TargetFrame = item.Image;

                        button = button1;
                        break;
                    case UINodeStyle.DROPDOWN:
                        TBarButton ddButton = new TBarButton();
                        ddButton.Key = item.Code + item.Link;

                        if (string.IsNullOrEmpty(image))
                        {
                            ddButton.Text = item.Name;
                            ddButton.ResetImage();
                        }
                        else
                            ddButton.Image = image;

                        ddButton.ToolTip = item.Name;
                        ddButton.TargetFrame = item.Image;
                        ddButton.Tag = SetPluginToButton(item.PluginNameWeb, item);

                        // A popup is built only when the leaf has more than one child and an
                        // image. The children are still visited by the recursion at the end, so
                        // they may also get toolbar controls of their own, depending on their
                        // style.
                        if (item.Items.Count > 1 && image != "")
                        {
                            MyPopupMenu pm = new MyPopupMenu();
                            // Because MyPopupMenu reports its ID as its ClientID, the script at
                            // the end of this block refers to the menu through this Code.
                            pm.ID = item.Code;
                            pm.SkinID = "PopupMenu";
                            // Each child must be a concrete Leaf, because the foreach cast throws
                            // otherwise.
                            foreach (Allabex.Core.DomainObjects.Nodes.Leaf child in item.Items)
                            {
                                Infragistics.WebUI.UltraWebNavigator.Item t = new Infragistics.WebUI.UltraWebNavigator.Item(child.Name, "", "", SetPluginToButton(child.PluginNameWeb, child), "");
                                pm.Items.Add(t);
                            }
                            // Replace applies only to the literal, not to BaseDirectory, so on a
                            // system that uses '/' the suffix becomes "/Presets/ContextMenu".
                            string path = System.AppDomain.CurrentDomain.BaseDirectory + "\\Presets\\ContextMenu".Replace('\\', System.IO.Path.DirectorySeparatorChar);

                            // The popup has to be in the toolbar parent's control tree before
                            // FindControl can locate it by ID. This requires the toolbar to have a
                            // parent.
                            System.Web.UI.Control cont = uwt.Parent;
                            cont.Controls.Add(pm);
                            var tempControl = cont.FindControl(pm.ID);
                            tempControl.NamingContainer.ID = "";
                            
                            
                            


                            pm.LoadPreset(path, false);

                            // The arrow is made 5 pixels wide in its default, selected and hover
                            // styles.
                            tbButton.DefaultStyle.Width =
                                tbButton.SelectedStyle.Width =
                                tbButton.HoverStyle.Width = System.Web.UI.WebControls.Unit.Pixel(5);

                            tbButton.Image = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "DropDown", "png");
                            tbButton.TargetFrame = "DropDown";
                            // Underscores are removed from the ID, so a Code of "NEW_DOC" produces
                            // igmenu_showMenu('NEWDOC', event).
                            tbButton.TargetURL = String.Format("javascript:igmenu_showMenu('{0}', event);", pm.ClientID.Replace("_", ""));
                        }
                        button = ddButton;
                        break;
                    // Built like BUTTON, except that the tooltip has no hotkey text.
                    case UINodeStyle.DROPDOWN_ITEM:
                        TBarButton dbutton = new TBarButton();
                        dbutton.Key = item.Code + item.Link;

                        if (string.IsNullOrEmpty(image))
                        {
                            dbutton.Text = item.Name;
                            dbutton.ResetImage();
                        }
                        else
                            dbutton.Image = image;

                        dbutton.ToolTip = item.Name;
                        dbutton.Tag = SetPluginToButton(item.PluginNameWeb, item);
                        dbutton.TargetFrame = item.Image;

                        button = dbutton;
                        break;

                    // Labels get no Tag here, while the add check below only accepts controls that
                    // carry a non-empty string Tag.
                    case UINodeStyle.LABEL:
                        TBLabel tbLabel = new TBLabel();
                        tbLabel.Key = item.Code + item.Link;
                        tbLabel.ToolTip = item.Name;
                        button = tbLabel;
                        break;

                    // Separators are the one kind of control that is added without any check.
                    case UINodeStyle.SEPARATOR:
                        button = new TBSeparator();
                        break;

                    // The button is placed in the shared group and the toolbar itself, so `button`
                    // stays null and the add logic after the switch is skipped.
                    case UINodeStyle.BUTTON_GROUP:
                        TBButtonGroup tbbGroup;

                        TBarButton tbb = new TBarButton();
                        tbb.Key = item.Code + item.Link;

                        if (string.IsNullOrEmpty(image))
                        {
                            tbb.Text = item.Name;
                            tbb.ResetImage();
                        }
                        else
                            tbb.Image = image;

                        tbb.ToolTip = item.Name;
                        tbb.Tag = SetPluginToButton(item.PluginNameWeb, item);
                        tbb.TargetFrame = item.Image;

                        // The first group-style leaf for this instance creates the group and adds
                        // it to the toolbar; every later one fetches it by the "GROUP" key.
                        if (m_group == -1)
                        {
                            tbbGroup = new TBButtonGroup();
                            m_group = 1;
                            tbbGroup.Key = "GROUP";
                            uwt.Items.Add(tbbGroup);
                        }
                        else
                            tbbGroup = uwt.Items.FromKeyButtonGroup("GROUP");

                        tbbGroup.Buttons.Add(tbb);
                        // Each added button resets the selection to the group's first button.
                        tbbGroup.SelectedButton = tbbGroup.Buttons[0];

                        break;

                    case UINodeStyle.LABEL_EXPANDING:
                        TBLabel tbLabel1 = new TBLabel();
                        tbLabel1.ToolTip = item.Name;
                        button = tbLabel1;
                        break;

                    // For an unknown style the method returns before the child loop, so that
                    // leaf's descendants are never built.
                    default:
                        return;
                }

                if (button != null)
                {
                    if (button is TBSeparator)
                    {
                        uwt.Items.Add(button);
                    }
                    else
                    {

                        // The control is added only when it is a TBarButton whose Tag is a
                        // non-empty string and whose Key does not contain "SUBBUTTON"; a Code such
                        // as "SUBBUTTON1" is therefore excluded.
                        if (button is TBarButton && !string.IsNullOrEmpty((string)button.Tag) && !((TBarButton)button).Key.Contains("SUBBUTTON"))
                        {
                            uwt.Items.Add(button);
                            // The arrow is added right after its drop-down so that the two appear
                            // side by side.
                            if (tbButton.Image != "")
                            {
                                uwt.Items.Add(tbButton);
                            }

                        }
                    }
                }
            }

            // Each child is built recursively. A child that throws is skipped while its siblings
            // continue.
            foreach (ILeaf kid in item.Items)
            {
                try
                {
                    CreateToolBase(uwt, kid);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Формирование тэга по умолчанию для кнопок главного меню
        /// </summary>
        /// <param name="PluginName">Имя плагина</param>
        /// <param name="item">Модель кнопки главного меню</param>
        private string SetPluginToButton(string PluginName, ILeaf item)
        {
            // An empty plugin name yields an empty tag, and that button is then left off the
            // toolbar.
            if (string.IsNullOrEmpty(PluginName))
                return "";

            // Without '@', a value containing '(' is treated as script. For example,
            // "Save()\r\nClose()" becomes "javascript:Save();Close()", while "Page.aspx" is
            // returned unchanged. The prefix is skipped when "javascript" already appears anywhere
            // in the value.
            if (PluginName.IndexOf("@") == -1)
            {
                if (PluginName.IndexOf('(') != -1)
                {
                    PluginName = PluginName.Replace("\r\n", ";");
                    PluginName = PluginName.Replace(") ", ";");
                    if (PluginName.IndexOf("javascript") == -1)
                    {
                        PluginName = "javascript:" + PluginName;
                    }
                }

                return PluginName;
            }

            // With '@', the first segment is the page and "?" is always appended. Every segment,
            // the first included, is looked up as a keyword. For example, "Edit.aspx@CODE@TITLE"
            // with Code "D1" and Name "Doc" gives
            // "javascript:OpenSpecifiedPage('Edit.aspx?CODE=D1&TITLE=Doc')".
            StringBuilder tagBuilder = new StringBuilder();
            tagBuilder.Append("javascript:OpenSpecifiedPage('");

            string[] kwords = PluginName.Split('@');

            tagBuilder.Append(kwords[0]);
            tagBuilder.Append("?");

            if (kwords.Length >= 2)
            {
                Dictionary<string, object> keyVal = new Dictionary<string, object>();

                foreach (string kword in kwords)
                {
                    // Unrecognised segments and null values are left out. Values are appended as
                    // they are, and a repeated keyword makes Dictionary.Add throw.
                    object val = ReturnArgumentValue(kword, item);
                    if (val != null)
                        keyVal.Add(kword, val);
                }

                if (keyVal.Count != 0)
                {
                    foreach (string str in keyVal.Keys)
                    {
                        tagBuilder.AppendFormat("{0}={1}&", str, keyVal[str]);
                    }
                    // Removes the trailing '&' left by the loop.
                    tagBuilder.Remove(tagBuilder.Length - 1, 1);
                }
            }

            tagBuilder.Append("')");
            return tagBuilder.ToString();
        }

        /// <summary>
        /// Возвращает значение аргумента
        /// </summary>
        /// <param name="key">Имя аргумента</param>
        /// <param name="item">Модель элемента в котором производится поиск имени аргумента</param>
        /// <returns>Имя аргумента</returns>
        private static object ReturnArgumentValue(string key, ILeaf item)
        {
            // Keywords must match exactly and are case-sensitive; any other text yields null.
            switch (key)
            {
                case "LINK":
                    return item.Link;
                case "CODE":
                    return item.Code;
                case "TITLE":
                    return item.Name;
                case "LINK_VAR":
                    return item.Link_Var;
                case "PARENT":
                    return item.ParentCode;
                default:
                    return null;
            }
        }
    }
}
