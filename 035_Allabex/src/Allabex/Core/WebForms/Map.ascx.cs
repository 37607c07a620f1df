/*
 * Renders a map into the user control's chart. OnInit sets default colours, marker flags and title
 * font. Page_Load hands those settings and the chart to a WebMapViewUI, fetches the map named by
 * MapID through the model resolved under the "MAP" key, and draws it. The loaded map is kept in
 * session state, not in a field, so MapData and later requests in the same session read the last
 * map loaded. MapID and the display properties are read only in Page_Load, so they must be set
 * before it runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Allabex.Core.Utils;
using Allabex.Core;
using Allabex.Core.DomainObjects;
using Allabex.Core.Exceptions;
using Allabex.Core.DomainObjects.FeatureSerializers;
using Allabex.Core.DomainControllers.UI;
using System.Drawing;
using System.Collections.Generic;
using Allabex.Core.WebViews;
using Allabex.Core.WebResources;

#region WebForms - Map

namespace Allabex.Core.WebForms
{
    public partial class Map : System.Web.UI.UserControl
    {
        /// <summary>
        /// Resolved once per control instance, when it is constructed. The same "MAP" key is used
        /// whatever MapID is.
        /// </summary>
        private MapLayerModel m_mapModel = Allabex.Core.DomainControllers.ModelProvider.ResolveModel<MapLayerModel>("MAP");        
        private readonly WebMapViewUI m_mapViewUI = new WebMapViewUI();

        /// <summary>
        /// Backed by one fixed session key, so every Map control in the same session reads and
        /// overwrites the same slot.
        /// </summary>
        private MapLayerData m_mapData
        {
            get
            {
                return Page.Session["Map_mapData"] as MapLayerData;
            }
            set
            {
                Page.Session["Map_mapData"] = value;
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            m_mapViewUI.UltraWebChart = UltraChart1;         
            // The values assigned in OnInit are read here. A change to them reaches the drawing
            // only if it happens between Init and Load.
            m_mapViewUI.Configure(ColorTable, ShowTitles, ShowRegionTitles, TitleFont, RegionColor, CapitalColor, CityColor, TownColor);

                try
                {
                    // On success the result replaces the session value. If either exception is
                    // thrown, the assignment never happens and the session keeps whatever it held
                    // before.
                    m_mapData = m_mapModel.GetMap(MapID);
                }
                catch (MapException mEx)
                {
                    // A MapException's own message is shown in the dialog. Any other exception
                    // goes, with a fixed title, to ErrorHelper to be shown and logged.
                    ChooseBox.Show(mEx.Message, "Ошибка загрузки карты!", ChooseIcons.Error);
                }
                catch (Exception ex)
                {
                    ErrorHelper.ShowAndLogError("Ошибка загрузки карты!", ex);
                }

                // Runs on every load, including after either catch branch. After a failed GetMap
                // it is therefore given the earlier session value or null.
                m_mapViewUI.Draw(m_mapData);
        }

        /// <summary>
        /// Read-only view of the shared session slot, so it returns the last map stored in this
        /// session.
        /// </summary>
        public MapLayerData MapData
        {
            get 
            { 
                return m_mapData; 
            }
        }

        /// <summary>
        /// Заголовок карты
        /// </summary>
        public string MapTitle
        {
            get { return m_mapViewUI.Title; }
        }

        /// <summary>
        /// Ширина карты.
        /// </summary>
        public System.Web.UI.WebControls.Unit MapWidth
        {
            get { return UltraChart1.Width; }
            set { UltraChart1.Width = value; }
        }

        /// <summary>
        ///Высота карты.
        /// </summary>
        public System.Web.UI.WebControls.Unit MapHeight
        {
            get { return UltraChart1.Height; }
            set { UltraChart1.Height = value; }
        }
        
        /// <summary>
        /// Идентификатор карты
        /// </summary>
        public string MapID { get; set; }

        /// <summary>
        ///Текущая цветовая таблица карты
        /// </summary>
        public Dictionary<string, Color> ColorTable { get; set; }

        /// <summary>
        /// Показывать ли заголовки слоев
        /// </summary>
        public bool ShowTitles { get; set; }

        /// <summary>
         /// Показывать ли вспомогательные подписи регионов
        /// </summary>
        public bool ShowRegionTitles { get; set; }

        /// <summary>
        /// Основной цвет регионов
        /// </summary>
        public Color RegionColor { get; set; }

        /// <summary>
        /// Цвет маркера столицы
        /// </summary>
        public Color CapitalColor { get; set; }

        /// <summary>
        /// Цвет маркера города
        /// </summary>
        public Color CityColor { get; set; }

        /// <summary>
        /// Цвет маркера поселка
        /// </summary>
        public System.Drawing.Color TownColor { get; set; }

        public System.Drawing.Font TitleFont;

        /// <summary>
        /// Runs before Page_Load, so these are the colours and flags that get drawn unless code
        /// changes them in between. A new Tahoma 7pt font is created on each request. ColorTable
        /// gets no default and stays null unless assigned.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            RegionColor = Color.Transparent;
            CapitalColor = Color.Red;
            CityColor = Color.Blue;
            TownColor = Color.Green;
            ShowTitles = true;
            ShowRegionTitles = false;
            TitleFont = new System.Drawing.Font("Tahoma", 7f);
        }
    }
};

#endregion WebForms - Map
