using System;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.UI;

namespace QUAVANIA.Views.Web.UI {
/// <summary>
/// Provides methods that are used to transmit document streams from the server
/// to the client browser
/// </summary>
	public sealed class DocumentServer {
		static readonly string DocumentIDParam = "docID";
		static readonly string ServerASPX = "DocumentServer.ashx";
		private DocumentServer() {}

		private static void EnsureDocumentServer(Page page) {
			// Make sure that the DocumentServer.ashx file is generated
			//
			string serverFile = Path.Combine(page.Request.PhysicalApplicationPath, ServerASPX);
			// The handler file is written only if it is missing, so an edited copy already on disk
			// is kept.
			if(!File.Exists(serverFile)) {
				System.IO.Stream serverStream = typeof(DocumentServer).Assembly.GetManifestResourceStream(typeof(DocumentServer).Namespace + "." + ServerASPX);
				if(serverStream != null) {
					// Write the DocumentServer.ashx file to the disk
					//
					StreamReader reader = new StreamReader(serverStream);
					string serverCode = reader.ReadToEnd();
					reader.Close();
					StreamWriter writer = new StreamWriter(serverFile, false);
					writer.Write(serverCode);
					writer.Close();
				}
			}
		}

		internal static void GetDocument(HttpContext context) {
			// Get the guid
			string guid = context.Request.QueryString[DocumentIDParam];

			// Check/Load from store (Session normally - but can be cache)
			object[] sessionData;

			if(context.Session.IsCookieless)
			{
				// Each entry is removed as soon as it is read, so a document can be fetched only
				// once; a second request throws.
				sessionData = context.Cache[guid] as object[];
				context.Cache.Remove(guid);
			}
			else
			{
				sessionData = context.Session[guid] as object[];
				context.Session.Remove(guid);
			}

			// Validate
			if(sessionData == null)
				throw new ArgumentException("QUAVANIA Gantt for .NET Error : guid=("+guid+") not found in "+(context.Session.IsCookieless ? "cache" : "session"));

			// The layout follows StoreDocument: [0] type, [1] format, [2] bytes.
			string type = (string)sessionData[0];
			string format = (string)sessionData[1];
			byte[] buffer = (byte[])sessionData[2];

			// Write out to the client browser
			context.Response.Clear();
			// The MIME type is made from two parts, for example "image" and "png" give
			// "image/png".
			context.Response.ContentType = type+"/"+format;
			context.Response.BinaryWrite(buffer);
			// Response.End stops the rest of the request, so no page markup gets added to the
			// binary content.
			context.Response.End();
		}

		public static void GetDocument(Page page) {
			// Get the guid
			string guid = page.Request.QueryString[DocumentIDParam];

			// Check/Load from store (Session normally - but can be cache)
			object[] sessionData;

			// Because we don't always do it this way, do a feature test (meh)
			// That way we can not cause a break on classic session apps
			if(page.Session.IsCookieless)
			{
				// This uses the same store as StoreDocument; a cookieless session there means the
				// item is in the cache.
				sessionData = page.Cache[guid] as object[];
				page.Cache.Remove(guid);
			}
			else
			{
				sessionData = page.Session[guid] as object[];
				page.Session.Remove(guid);
			}

			// Validate
			if(sessionData == null)
				throw new ArgumentException("QUAVANIA Gantt for .NET Error : guid=("+guid+") not found in page "+(page.Session.IsCookieless ? "cache" : "session"));

			string type = (string)sessionData[0];
			string format = (string)sessionData[1];
			byte[] buffer = (byte[])sessionData[2];

			// Write out to the client browser
			page.Response.Clear();
			page.Response.ContentType = type+"/"+format;
			page.Response.BinaryWrite(buffer);
			page.Response.End();
		}
		/// <summary>
		/// Gets the URL for the document
		/// </summary>
		public static string StoreDocument(Page page, string type, string format, byte[] buffer) {
			// Ensures that the document server is present (installs it if needed)
			//
			EnsureDocumentServer(page);

			// Generate a new GUID to save this item about
			//
			string guid = Guid.NewGuid().ToString();

			// Place doc info into session
			//
			object[] sessionData = new object[] {
												 type,
												 format,
												 buffer
											   };

			// Check/Store
			//
			if(page.Session.IsCookieless) {
				// Stick it in the cache for 10 minutes
				page.Cache.Insert(
						  guid,
						  sessionData,
						  null,
						  Cache.NoAbsoluteExpiration,
						  TimeSpan.FromMinutes(10),
						  CacheItemPriority.NotRemovable, null);
			} else {
				// In the session the item stays until it is fetched or the session ends; it has no
				// expiry of its own.
				page.Session[guid] = sessionData;
			}

			// Get the remote URL for the DocumentServer.ashx file
			// This will work, even if it's in the same page - because browers dont care
			// We do it this way in the odd case the document server is NOT in the same page
			//
			string appPath = page.Request.ApplicationPath;	
			// The root application path is "/" while virtual directories have no trailing slash,
			// so this adds one only when needed.
			if( !appPath.EndsWith("/") )
				appPath += "/";
			string serverPath = appPath + ServerASPX;

			// Get the remote URL (for permission reasons - this will never be an issue)
			string remotePath = page.Request.FilePath;
			// The host is only a placeholder so MakeRelativeUri can work; only the relative path
			// is returned. For example, "/app/sub/page.aspx" gives "../DocumentServer.ashx".
			Uri host = new Uri("http://localhost");
			Uri remote = new Uri(host,remotePath);
			Uri server = new Uri(host,serverPath);
			serverPath = remote.MakeRelativeUri(server).ToString();

			// Return the URL path to the server DocumentServer.ashx file + guid
			return serverPath + "?" + DocumentIDParam + "=" + guid;
		}
	}
}
