using System;
using System.Web.UI;
using Infragistics.Web.UI.EditorControls;

namespace Infragistics.Web.UI.GridControls
{
	#region RatingEditorProvider
	/// <summary>
	/// Defines a web rating editor provider for use with Infragistics
	/// supported editors and data fields.
	/// </summary>
    public class RatingEditorProvider : EditorProvider<WebRating>
	{
		/// <summary>
		/// Instantiates a new instance of the RatingEditorProvider class
		/// </summary>
        public RatingEditorProvider()
        {
        }

		/// <summary>
		/// Instantiates a new instance of the RatingEditorProvider class.
		/// </summary>
		/// <param name="id">The unique ID for the editor provider instance.</param>
        public RatingEditorProvider(string id)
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
        protected override bool CanEditType( Type t )
        {
			string full = t.FullName;
			// Exact full-name equality, so nullable numeric columns are rejected, unlike the
			// numeric provider. SByte is also absent from this list.
			if ( full == "System.Int16" ||
				 full == "System.Int32" ||
				 full == "System.Int64" ||
				 full == "System.UInt16" ||
				 full == "System.UInt32" ||
				 full == "System.UInt64" ||
				 full == "System.Decimal" ||
				 full == "System.Double" ||
				 full == "System.Single" ||
				 full == "System.Byte" )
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
			// Rating has its own client provider class.
			get{ return "Infragistics.Web.UI.RatingProvider"; }
		}
		#endregion Base class overrides
	}
	#endregion RatingEditorProvider
}
