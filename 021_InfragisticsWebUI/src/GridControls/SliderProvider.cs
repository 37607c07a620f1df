namespace Infragistics.Web.UI.GridControls
{
    using System;
    using Infragistics.Web.UI.EditorControls;

    #region SliderProvider
    /// <summary>
    /// Defines a web slider editor provider for use with Infragistics
    /// supported editors and data fields.
    /// </summary>
    public class SliderProvider : EditorProvider<WebSlider>
    {
        /// <summary>
        /// Instantiates a new instance of the SliderProvider class
        /// </summary>
        public SliderProvider()
        {
        }

        /// <summary>
        /// Instantiates a new instance of the SliderProvider class.
        /// </summary>
        /// <param name="id">The unique ID for the editor provider instance.</param>
        public SliderProvider(string id)
        {
            // A null or empty id leaves the ID unchanged.
            if (id != null && id.Length > 0) this.ID = id;
        }

        #region Base class overrides

        /// <summary>
        /// Validates editor provider is used with allowed field types
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        protected override bool CanEditType(Type t)
        {
            string full = t.FullName;
            // Same exact-match list as the rating provider, plus DateTime. Nullable forms do not
            // match.
            if (full == "System.Int16" ||
                full == "System.Int32" ||
                full == "System.Int64" ||
                full == "System.UInt16" ||
                full == "System.UInt32" ||
                full == "System.UInt64" ||
                full == "System.Decimal" ||
                full == "System.Double" ||
                full == "System.Single" ||
                full == "System.Byte" ||
                full == "System.DateTime")
                return true;
            return false;
        }

        /// <summary>
        /// This property specifies the client side base type to use for the web 
        /// editor provider object
        /// </summary>
        /// <value></value>
        protected override string ClientObjectClassName
        {
            // Slider has its own client provider class.
            get { return "Infragistics.Web.UI.SliderProvider"; }
        }
        #endregion Base class overrides
    }
    #endregion SliderProvider
}
