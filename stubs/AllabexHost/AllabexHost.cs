// Stand-in for the few Allabex host application types (Allabex.Core / Allabex.Revizor, the
// Revizor desktop host) that the QUAVANIA Windows Forms files of 002 use: the profile
// interfaces and managers of GanttTable and HierarchyChart, the column access check of
// GanttTable and the status icons of StatusImgColumn. Compiled into QUAVANIA.Views as internal
// types, so that the library does not depend on the host; written from those callers only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Allabex.Revizor.Views
{
	/// <summary>
	/// A host view (form) that can be opened several times; Suffix tells the instances apart.
	/// </summary>
	internal interface IRevizorView
	{
		string Suffix { get; }
	}
}

namespace Allabex.Revizor.Views.Controls
{
	/// <summary>
	/// A control whose layout is kept in the user's profile.
	/// </summary>
	internal interface IRProfileControl
	{
		string Name { get; set; }
	}
}

namespace Allabex.Revizor.Win.Misc
{
	/// <summary>
	/// The form of the host that holds a control, with the data source its profiles belong to.
	/// </summary>
	internal class KSFormInfo
	{
		private object _dataSource;

		internal KSFormInfo(object dataSource)
		{
			_dataSource = dataSource;
		}

		public object DataSource
		{
			get { return _dataSource; }
		}
	}

	internal static class ControlManager
	{
		/// <summary>
		/// The host form of the control; here the top-level form, whose name stands for the
		/// data source (none when the control is not on a form).
		/// </summary>
		public static KSFormInfo FindKSForm(Control control)
		{
			Form form = control.FindForm();
			return new KSFormInfo(form == null ? null : form.Name);
		}
	}

	/// <summary>
	/// Keeps profile settings per data source and key, XML-serialized, for the process lifetime.
	/// </summary>
	internal static class ProfileManager
	{
		private static readonly Dictionary<string, string> _profiles = new Dictionary<string, string>();

		private static string MakeKey(string key, object dataSource)
		{
			return (dataSource == null ? string.Empty : dataSource.ToString()) + "|" + key;
		}

		public static T Get<T>(string key, object dataSource, bool common) where T : class
		{
			string xml;
			lock (_profiles)
			{
				if (!_profiles.TryGetValue(MakeKey(key, dataSource), out xml))
					return null;
			}
			using (StringReader reader = new StringReader(xml))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}

		public static void Add<T>(string key, T settings, object dataSource, bool common)
		{
			using (StringWriter writer = new StringWriter())
			{
				new XmlSerializer(typeof(T)).Serialize(writer, settings);
				lock (_profiles)
				{
					_profiles[MakeKey(key, dataSource)] = writer.ToString();
				}
			}
		}

		public static void Remove(string key, object dataSource)
		{
			lock (_profiles)
			{
				_profiles.Remove(MakeKey(key, dataSource));
			}
		}
	}
}

namespace Allabex.Core.DomainObjects.Nodes
{
	/// <summary>
	/// The rights of the user on an object; Empty means no access at all.
	/// </summary>
	[Flags]
	internal enum ObjAccessMask
	{
		Empty = 0,
		Read = 1,
		Update = 2
	}
}

namespace Allabex.Revizor.Misc
{
	using Allabex.Core.DomainObjects.Nodes;

	internal static class DataUtils
	{
		/// <summary>
		/// The access of the user to a data column, as the data layer marks it in the column's
		/// extended property "Access"; an unmarked column is fully accessible.
		/// </summary>
		public static ObjAccessMask GetAccessToColumn(DataColumn column)
		{
			object access = column.ExtendedProperties["Access"];
			if (access == null)
				return ObjAccessMask.Read | ObjAccessMask.Update;
			return (ObjAccessMask)Convert.ToInt32(access);
		}
	}
}

namespace Allabex.Core.ResourceProvider
{
	internal static class ResourceProvider
	{
		/// <summary>
		/// Loads the image name.png embedded under Allabex.Core.Resources in the assembly of type
		/// (this assembly when null); null when there is none.
		/// </summary>
		public static Image LoadImage(string name, Type type)
		{
			System.Reflection.Assembly assembly = (type ?? typeof(ResourceProvider)).Assembly;
			Stream stream = assembly.GetManifestResourceStream("Allabex.Core.Resources." + name + ".png");
			if (stream == null)
				return null;
			using (stream)
			{
				return new Bitmap(Image.FromStream(stream));
			}
		}
	}
}
