/*
 * Saves and restores per-user toolbar layouts and adjusts how toolbars look. SaveProfile snapshots
 * visibility, icon size and the keys of visible buttons into a ToolbarSettings through
 * UpdateToolbarSettings. It then stores the snapshot under a key in a Profile for the user name
 * held in the session's UserSession entry. LoadProfile reads that entry back, hides every button
 * and re-shows only the saved ones through SetToolbarSettings, which also applies the icon size; a
 * read failure deletes the stored entry. Icon URLs are built from each button's TargetFrame, with
 * a '32' suffix for large icons, and document-list pages can also get page-navigation controls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebToolbar;
using Allabex.Core.Data;
using Allabex.Core.Personalization;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Core.WebResources;


namespace Allabex.Core.WebViews.Utils
{
    /// <summary>
    /// Набор статических функций
    /// </summary>
    public static class ToolbarUtils
    {
        /// <summary>
        /// Заполнение по статусам кнопок
        /// </summary>
        /// <param name="toolbarView">
        /// ТулБар который заполняется
        /// </param>
        /// <param name="toolbarSettings">
        /// Статусы кнопок
        /// </param>
        public static void UpdateToolbarSettings(
            WebToolbarViewUI toolbarView, ToolbarSettings toolbarSettings)
        {
            if (toolbarView == null) {
                throw new ArgumentNullException("toolbarView", "Не инициализирован тулбар");
            }

            if (toolbarSettings == null) {
                throw new ArgumentNullException("toolbarSettings", "Не инициализированы настройки тулбара");
            }

            //толбар проинициализирован и его настройки не пусты - забираем настройки его кнопорк в хмл
            int i = 0;
            // i is the next free slot in toolbarSettings.Button and counts visible buttons across
            // both loose buttons and group members. The array must therefore have at least that
            // many slots, or the indexing throws; SaveProfile sizes it from VisibleButtonsCounter.
            foreach (object item in toolbarView.UltraToolBar.Items) {
                // Loose buttons record only their Key, and their Checked stays at its default,
                // unlike the group members below.
                if ((item is TBarButton) && ((TBarButton)item).Visible) {
                    // Видимая кнопка
                    toolbarSettings.Button[i] = new ToolbarSettingsButton();
                    toolbarSettings.Button[i].Key = ((TBarButton)item).Key;
                    i++;
                }

                // Hidden group members are skipped. A visible member also stores whether it is the
                // selected button of its group, which SetToolbarSettings later uses to restore
                // that selection.
                if (item is TBButtonGroup) {
                    foreach (TBarButton button in ((TBButtonGroup)item).Buttons) {
                        if (button.Visible) {
                            // Видимая кнопка
                            toolbarSettings.Button[i] = new ToolbarSettingsButton();
                            toolbarSettings.Button[i].Key = button.Key;
                            toolbarSettings.Button[i].Checked = button.Selected;
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Установка размера иконок тулбара
        /// </summary>
        public static void SetToolbarIconSize(this UltraWebToolbar toolbar)
        {
            // The icon size here comes from the current user's stored profile under
            // 'TOOLBAR_MenuToolbar'. With no stored profile, GetToolbarSettings returns null and
            // small icons are used.
            ToolbarSettings toolbarSettings = GetToolbarSettings(string.Format("TOOLBAR_{0}", "MenuToolbar"));

            bool useLargeIcons = toolbarSettings != null && toolbarSettings.IconSize;

            if (useLargeIcons) {
                toolbar.Height = Unit.Pixel(38);
                toolbar.ButtonStyle.Height = toolbar.ButtonStyle.Width = Unit.Pixel(32);
            }

            foreach (object item in toolbar.Items) {
                // The exact type test skips button groups, labels, custom items and any subclass
                // of TBarButton, so only plain buttons get new images.
                if (item.GetType() == typeof(TBarButton)) {
                    var tbarButton = (TBarButton) item;
                    string imageName = tbarButton.TargetFrame;

                    // TargetFrame holds the image base name. For a base name 'save', the resource
                    // name is 'save32' with large icons and 'save' otherwise, each with extension
                    // png. Buttons with an empty TargetFrame keep their current images.
                    if (!string.IsNullOrEmpty(imageName)) {
                        tbarButton.Image = tbarButton.SelectedImage = tbarButton.HoverImage =
                            WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll",
                                imageName + (useLargeIcons ? "32" : ""), "png");
                    }
                }
            }
        }

        /// <summary>
        /// Установка размера иконок в тулбаре
        /// </summary>
        public static void SetToolbarIconSize(WebToolbarViewUI toolbarView, 
            bool useLargeIcons)
        {
            // The flag is stored on the view before resizing, so SaveProfile later records the
            // same icon size.
            toolbarView.UseLargeIcons = useLargeIcons;
            if (toolbarView.UseLargeIcons) {
                toolbarView.UltraToolBar.Height = Unit.Pixel(36);
                toolbarView.UltraToolBar.ButtonStyle.Height = toolbarView.UltraToolBar.ButtonStyle.Width = Unit.Pixel(32);
                // Only the large size rewrites images; switching to small icons changes heights
                // and widths but leaves the image URLs the buttons already carry.
                foreach (object item in toolbarView.UltraToolBar.Items) {
                    var button = item as TBarButton;
                    if (button == null) {
                        continue;
                    }
                    // Установка ImageUrl для 32-х размеров
                    string imageName = button.TargetFrame;
                    if (!string.IsNullOrEmpty(imageName)) {
                        button.Image = button.SelectedImage = button.HoverImage =
                            WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", imageName + "32", "png");
                    }
                }
            }
            else {
                toolbarView.UltraToolBar.Height = Unit.Pixel(24);
                toolbarView.UltraToolBar.ButtonStyle.Height = toolbarView.UltraToolBar.ButtonStyle.Width = Unit.Pixel(20);
            }
        }

        /// <summary>
        /// Установка в тулбар кнопок заданной конфигурации
        /// </summary>
        /// <param name="toolbarView">
        /// ТулБар в который устанавливаются кнопки
        /// </param>
        /// <param name="toolbarSettings">
        /// Конфиг тулбара
        /// </param>
        public static void SetToolbarSettings(WebToolbarViewUI toolbarView, ToolbarSettings toolbarSettings)
        {
            // Установка видимости
            toolbarView.UltraToolBar.Visible = toolbarSettings.Visibility;

            // Установка размера иконок
            SetToolbarIconSize(toolbarView, toolbarSettings.IconSize);

            // Настройки кнопок
            foreach (ToolbarSettingsButton button in toolbarSettings.Button) {
                // The saved key is looked up among the toolbar's top-level items and cast to
                // TBarButton, so each stored key is expected to name a button present on the
                // current toolbar.
                var item = (TBarButton) toolbarView.UltraToolBar.Items.FromKey(button.Key);

                // Установка ImageUrl для 24-х размеров
                string imageName = ((TBarButton)toolbarView.UltraToolBar.Items.FromKey(button.Key)).TargetFrame;
                // An empty TargetFrame is only logged, and the button is still shown.
                if (string.IsNullOrEmpty(imageName)) {
                    // ВНИМАНИЕ. Имя файла картинки. target frame. писать в одном случае.;(
                    Loggers.Main.ErrorFormat("Не заполнено поле TargetFrame для иконки тулбара." +
                        "Имя картинки {0}." +
                        "Смотри UltraToolBarBuilder.CreateToolBase",
                        imageName);
                }

                // A checked entry becomes the selected button of the group keyed 'GROUP', which is
                // the only group this method restores.
                if (button.Checked) {
                    TBButtonGroup tBButtonGroup = toolbarView.UltraToolBar.Items.FromKeyButtonGroup("GROUP");
                    tBButtonGroup.SelectedButton = item;
                }

                // Visibility is set after LoadProfile has hidden everything, so only the buttons
                // listed in the profile end up visible.
                item.Visible = true;
            }
        }

        /// <summary>
        /// Сохранение профиля
        /// </summary>
        public static void SaveProfile(WebToolbarViewUI toolbarView, string Key)
        {
            var profile = new ToolbarSettings();
            // The array is sized from the view's visible-button counter before
            // UpdateToolbarSettings fills it slot by slot.
            profile.Button = new ToolbarSettingsButton[toolbarView.VisibleButtonsCounter];
            // Обработка толбара и заполнение конфига
            profile.IconSize = toolbarView.UseLargeIcons;
            profile.Visibility = toolbarView.UltraToolBar.Visible;
            UpdateToolbarSettings(toolbarView, profile);
            // Needs a current HTTP request with a session whose UserSession entry is a
            // ConnectionSettings; its user name keys the Profile store.
            string UserName = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;
            
            var currentProfile = new Profile<ToolbarSettings>(UserName);
            // Stores the snapshot under Key for that user, which is the same key LoadProfile and
            // GetToolbarSettings read.
            currentProfile.Add(Key, profile);
        }

        public static ToolbarSettings GetToolbarSettings(string Key)
        {
            string UserName = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;
            var currentProfile = new Profile<ToolbarSettings>(UserName);
            // Any exception from reading the profile is swallowed and reported as null. That is
            // the same result as a missing entry, so callers cannot tell the two cases apart.
            try {
                ToolbarSettings toolbarSettings = currentProfile.Get(Key);
                if (toolbarSettings != null) {
                    return toolbarSettings;
                }
            }
            catch (Exception) {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Загрузка профиля.
        /// </summary>
        /// <param name="toolbarView">Вид тулбара.</param>
        /// <param name="Key">Ключ сохраняемого объекта.</param>
        public static void LoadProfile(WebToolbarViewUI toolbarView, string Key)
        {
            string UserName = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;
            var currentProfile = new Profile<ToolbarSettings>(UserName);
            try {
                // Настройки тулбара
                ToolbarSettings toolbarSettings = currentProfile.Get(Key);

                // Делаем все кнопки невидимыми
                toolbarView.UltraToolBar.MakeAllButtonsInvisible();

                // All buttons were hidden just above, so when no profile exists under Key the
                // toolbar stays with every button hidden.
                if (toolbarSettings != null) {
                    // Установка в соответствии с конфигом тулбара
                    SetToolbarSettings(toolbarView, toolbarSettings);
                }
            }
            catch (Exception) {
                // Если Exception возбуждён, то попытка распарсить данные из БД для тулбара была неудачной.
                // Вероятно из-за новой структуры ToolbarSettings.
                // Необходимо удалить устаревшие данные.
                currentProfile.Remove(Key);
            }
        }

        /// <summary>
        /// Делает все кнопки невидимыми.
        /// </summary>
        /// <param name="toolbar">Тулбар.</param>
        public static void MakeAllButtonsInvisible(this UltraWebToolbar toolbar)
        {
            // Covers both loose buttons and buttons nested in groups, and leaves other item kinds
            // as they are.
            foreach (object item in toolbar.Items) {
                if (item is TBarButton) {
                    ((TBarButton) item).Visible = false;
                }

                if (item is TBButtonGroup) {
                    foreach (TBarButton button in ((TBButtonGroup) item).Buttons) {
                        button.Visible = false;
                    }
                }
            }
        }

        public static void CorrectDTButtonsNavigation(UltraWebToolbar uwt, string link, int PagesCount)
        {
            try
            {
                Loggers.Main.Info("Добавление в тулбар кнопок навигации");
                // Navigation controls are added only for links outside the five page kinds
                // excluded by IsDocumentList.
                if (!IsDocumentList(link))
                    return;
                uwt.Items.AddSeparator();
                // The order of adding fixes the layout: a separator, the first and previous
                // buttons, a page-number text box, the next and last buttons, then a page-info
                // label. Each button calls the client-side ChangePages function with a different
                // argument.
                TBarButton[] hyperLinks = new TBarButton[4] { new TBarButton(), new TBarButton(), new TBarButton(), new TBarButton() };
                hyperLinks[0].ToolTip = "На первую страницу";
                hyperLinks[0].Image = "images/formdictionary/begin.png";
                hyperLinks[0].TargetURL = "javascript:ChangePages(3);";
                uwt.Items.Add(hyperLinks[0]);
                hyperLinks[1].ToolTip = "На предыдущую страницу";
                hyperLinks[1].Image = "images/formdictionary/prev.png";
                hyperLinks[1].TargetURL = "javascript:ChangePages(2);";
                uwt.Items.Add(hyperLinks[1]);
                TextBox curPageTextBox = new TextBox();
                curPageTextBox.Width = new Unit("40px");
                curPageTextBox.ID = "currentPage";
                curPageTextBox.EnableViewState = false;
                curPageTextBox.Attributes["onKeyPress"] = "return GoPageKeyPressed();";
                uwt.Items.Add(curPageTextBox);
                // Adding a TextBox wraps it in a TBCustom item, which is taken as the last item so
                // it can be given the key 'currentPage' that the lookup below uses.
                TBCustom tbCustomCurPage = (TBCustom)uwt.Items[uwt.Items.Count - 1];
                tbCustomCurPage.Key = "currentPage";
                tbCustomCurPage.Width = new Unit("44px");
                hyperLinks[2].ToolTip = "На следующую страницу";
                hyperLinks[2].Image = "images/formdictionary/next.png";
                hyperLinks[2].TargetURL = "javascript:ChangePages(1);";
                uwt.Items.Add(hyperLinks[2]);
                hyperLinks[3].ToolTip = "На последнюю страницу";
                hyperLinks[3].Image = "images/formdictionary/end.png";
                hyperLinks[3].TargetURL = "javascript:ChangePages(4);";
                uwt.Items.Add(hyperLinks[3]);
                uwt.Items.AddLabel("", "infoPages");
                TBLabel curPage1 = (TBLabel)uwt.Items[uwt.Items.Count - 1];
                curPage1.Key = "infoPages";
                curPage1.DefaultStyle.Width = Unit.Pixel(100);
                curPage1.DefaultStyle.TextAlign = Infragistics.WebUI.UltraWebToolbar.TextAlign.Left;
                // The text box and label are fetched back by key. The page box starts at 1 and the
                // label reads '1 из N', so a PagesCount of 7 shows '1 из 7'.
                TextBox curPageTextBox1 = (TextBox)((TBCustom)uwt.Items.FromKey("currentPage")).Controls[0];
                TBLabel curPage2 = (TBLabel)uwt.Items.FromKey("infoPages");
                curPageTextBox1.Text = "1";
                curPage2.Text = "1 из " + PagesCount;
            }
            catch (Exception ex)
            {
                Loggers.Main.Error("Ошибка при добавлении в тулбар кнопок навигации.", ex);
                // The message is appended to the exception's HelpLink before the exception is
                // rethrown to the caller.
                ex.HelpLink += "Ошибка при добавлении в тулбар кнопок навигации.";
                throw ex;
            }
        }

        private static bool IsDocumentList(string docLink)
        {
            // Returns true for every link except 'main_withMap', 'main_withoutMap', 'edit',
            // 'report' and 'SQUERY_FORM_DOC', so a null link also counts as a document list.
            if (docLink != "main_withMap" && docLink != "main_withoutMap" && docLink != "edit" && docLink != "report" && docLink != "SQUERY_FORM_DOC")
                return true;
            else
                return false;
        }
    }
}
