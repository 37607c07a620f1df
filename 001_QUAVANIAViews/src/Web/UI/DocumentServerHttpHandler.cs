using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace QUAVANIA.Views.Web.UI {
	/// <summary>
	/// Exposed to get around not being able to write out session/global.asax files
	/// in easy way
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)] // For intellisense, basically hide
	public class DocumentServerHttpHandler : IHttpHandler, IRequiresSessionState {
		/// <summary>
		/// The handler keeps no state, so returning true from IsReusable is consistent.
		/// IRequiresSessionState makes the session available to GetDocument.
		/// </summary>
		void IHttpHandler.ProcessRequest(HttpContext context) {
			DocumentServer.GetDocument(context);
		}

		bool IHttpHandler.IsReusable {
			get { return true; }
		}
	}
}
