/*
 * Looks up localized strings for the web controls in a fixed list of embedded resource sets,
 * through one lazily created instance that tries each ResourceManager in turn. The GetString
 * overloads all lead into one method that picks the culture, returns an empty string for missing
 * keys and can apply string.Format. Two attribute types use it, so designer categories and
 * descriptions given as resource keys show the looked-up text.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Infragistics.Shared
{
	internal sealed class SR
	{
		private static SR loader;
		private ResourceManager[] resources;

		[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "count", Justification = "The StyleCop rule is under development")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The StyleCop rule is under development")]
		[SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Int32.TryParse(System.String,System.Int32@)", Justification = "The StyleCop rule is under development")]
		private SR()
		{
			// Names are separated by semicolons. The trailing semicolon yields an empty last
			// entry, which both passes below skip.
			string resMgrClasses = "Infragistics.Web.UI.Resources.DialogWindowStrings;Infragistics.Web.UI.Resources.ImageViewerStrings;Infragistics.Web.UI.Resources.SplitterStrings;Infragistics.Web.UI.Resources.DataTreeStrings;Infragistics.Web.UI.Resources.DataMenuStrings;Infragistics.Web.UI.Resources.DropDownStrings;Infragistics.Web.UI.Resources.WebDataGridStrings;Infragistics.Web.UI.Resources.SliderStrings;Infragistics.Web.UI.Resources.ProgressBarStrings;Infragistics.Web.UI.Resources.TextEditorStrings;Infragistics.Web.UI.Resources.MonthCalendarStrings;Infragistics.Web.UI.Resources.HierarchicalDataSourceStrings;Infragistics.Web.UI.Resources.HierarchicalDataBoundControlMainString;Infragistics.Web.UI.Resources.NavItem;Infragistics.Web.UI.Resources.FxStrings;Infragistics.Web.UI.Resources.FxStrings_runtime;Infragistics.Web.UI.Resources.TextEditorStrings_runtime;Infragistics.Web.UI.Resources.MonthCalendarStrings_runtime;Infragistics.Web.UI.Resources.WebDataGridStrings_runtime;Infragistics.Web.UI.Resources.WebHierarchicalDataGridsStrings_runtime;Infragistics.Web.UI.Resources.ExplorerBarStrings;Infragistics.Web.UI.Resources.ExporterStrings;Infragistics.Web.UI.Resources.TabStrings;Infragistics.Web.UI.Resources.WebHierarchicalDataGridsStrings;Infragistics.Web.UI.Resources.RatingStrings;Infragistics.Web.UI.Resources.RatingStrings_runtime;Infragistics.Web.UI.Resources.WebCaptchaStrings;";
			string[] resMgrClassLine = resMgrClasses.Split(';');
			// The first pass counts the non-empty names so the array is sized exactly before the
			// second pass fills it in the same order.
			int count = 0;
			foreach( string tstr in resMgrClassLine )
			{
				if( tstr != null && tstr.Length > 0 )
					count++;
			}
			resources = new ResourceManager[ count ];
		#pragma warning disable 0612
			// Resources are looked up in the assembly that holds this class.
			Assembly assm = this.GetType().Assembly;
		#pragma warning restore 0612
			int element = 0;
			foreach( string tstr in resMgrClassLine ) {
				if( tstr != null && tstr.Length > 0 ) {
					resources[element++] = new ResourceManager( tstr, assm );
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The StyleCop rule is under development")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The StyleCop rule is under development")]
		private static SR GetLoader()
		{
			// The instance is checked again inside a lock on the SR type, so callers that race
			// past the first check still construct only one loader.
			if( loader == null ) {

				System.Type loaderType = typeof(SR);
				System.Threading.Monitor.Enter(loaderType);

				try {

					if( loader == null ) {
						loader = new SR(); } }

				finally {
					System.Threading.Monitor.Exit(loaderType); } }

			return loader;
		}

		public static string GetString( string name ) 
		{
			return GetString( null, name);
		}

		public static string GetString(string name, params object[] args)
		{
			return GetString( null, name, args);
		}

		public static string GetString( System.Globalization.CultureInfo culture, string name )
		{
			return GetString( culture, name, null);
		}

		/// <summary>
		/// Missing keys give an empty string, never null. Formatting runs only with at least one
		/// argument and text longer than two characters, so "{0}" with argument 5 gives "5". A
		/// format error is swallowed and the unformatted text is returned.
		/// </summary>
		public static string GetString( System.Globalization.CultureInfo culture, string name, params object[] args )
		{
			SR sys = GetLoader();
			if( sys == null )
				return String.Empty;
			string res = sys.GetString( name, culture );
			if ( res == null )
				res = String.Empty;
			if( args != null && args.Length > 0 && res.Length > 2 ) {
				try {
					res = string.Format( null, res, args ); }
				catch {}; }
			return res; }

		/// <summary>
		/// Managers are searched in list order and the first non-null hit wins, so an earlier
		/// resource set shadows a later one that defines the same name. A null culture makes
		/// ResourceManager use the current UI culture.
		/// </summary>
		private string GetString( string name, System.Globalization.CultureInfo culture ) {

			foreach ( ResourceManager resx in resources ) {

				string res = resx.GetString( name, culture );
				if( res != null ) return res; 
			}

			return null;
		}

	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple=false,Inherited=true )]
	public sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public LocalizedCategoryAttribute( string category ) : base( category ) {
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The StyleCop rule is under development")]
		protected override string GetLocalizedString(string value)
		{
			return Shared.SR.GetString( value );
		}
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple=false,Inherited=true )]
	public sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		bool loaded = false;

		public LocalizedDescriptionAttribute( string description ) : base( description ) {
		}


		public override string Description
		{
			get {

				// The lookup runs only on the first read, after which the stored text is returned.
				// A key with no resource leaves an empty description.
				if( !loaded ) {
					loaded = true;
					base.DescriptionValue = Shared.SR.GetString( base.Description ); }
			
				return base.Description;
			} // Description Get
		} // Description
	}
}
