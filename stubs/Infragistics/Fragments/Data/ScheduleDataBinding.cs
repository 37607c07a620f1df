// Stand-in for the schedule data binding base of Infragistics.WebUI.Data (vendor library not available):
// a binding names, for each value of a schedule object, the column it comes from (its *Member
// properties, each marked with the object property it fills); CreateObject builds the object of a row.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.Data
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public sealed class WebScheduleDataBindingAttribute : Attribute
	{
		public WebScheduleDataBindingAttribute(Type objectType) : this(objectType, null, null) { }

		public WebScheduleDataBindingAttribute(Type objectType, string propertyName, Type dataType)
		{
			ObjectType = objectType;
			PropertyName = propertyName;
			DataType = dataType;
		}

		public Type ObjectType { get; private set; }
		// The property of the schedule object the column fills.
		public string PropertyName { get; private set; }
		// The type of the column's values.
		public Type DataType { get; private set; }
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class ScheduleDataBinding
	{
		private readonly StateBag viewState = new StateBag(false);

		protected ScheduleDataBinding()
		{
		}

		[Browsable(false)]
		public WebScheduleInfo WebScheduleInfo { get; set; }

		protected string GetValue(string key, string defaultValue)
		{
			return (string)viewState[key] ?? defaultValue;
		}

		protected void SetValue(string key, string value)
		{
			viewState[key] = value;
		}

		protected internal abstract object CreateInstance();

		protected internal abstract void SetDataKeyProperty(object instance, object[] keyValue);

		protected internal abstract Type UnderlyingType { get; }

		public abstract string DataKeyMember { get; set; }

		protected virtual bool ShouldSerializeDataKeyMember()
		{
			return false;
		}

		public virtual void ResetDataKeyMember()
		{
		}

		protected virtual bool ShouldSerialize()
		{
			return ShouldSerializeDataKeyMember();
		}

		// Creates the schedule object of the row and fills each mapped value whose column the row has.
		public object CreateObject(DataRow row)
		{
			object instance = CreateInstance();
			if (instance == null)
				return null;
			DataColumnCollection columns = row.Table.Columns;
			if (columns.Contains(DataKeyMember) && !row.IsNull(DataKeyMember))
				SetDataKeyProperty(instance, new object[] { row[DataKeyMember] });
			foreach (PropertyInfo member in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				WebScheduleDataBindingAttribute binding = (WebScheduleDataBindingAttribute)Attribute.GetCustomAttribute(member, typeof(WebScheduleDataBindingAttribute));
				if (binding == null || binding.PropertyName == null || binding.ObjectType == typeof(WebDataObject))
					continue;
				string column = member.GetValue(this, null) as string;
				if (string.IsNullOrEmpty(column) || !columns.Contains(column) || row.IsNull(column))
					continue;
				PropertyInfo target = instance.GetType().GetProperty(binding.PropertyName);
				if (target != null && target.CanWrite)
					target.SetValue(instance, ConvertValue(row[column], target.PropertyType), null);
			}
			return instance;
		}

		private static object ConvertValue(object value, Type type)
		{
			if (type.IsInstanceOfType(value))
				return value;
			if (type == typeof(Guid))
				return new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public enum ErrorState
	{
		None
	}

	// The kind of error a data provider met.
	public class ErrorCondition
	{
		public ErrorCondition(ErrorState state)
		{
			State = state;
		}

		public ErrorState State { get; private set; }
	}

	public enum RecoveryStatus
	{
		Abort
	}

	// What the data provider was doing when an error came: the operation and the object it worked on.
	public class DataContext
	{
		public DataContext(string operation, object dataObject)
		{
			Operation = operation;
			DataObject = dataObject;
		}

		public string Operation { get; private set; }
		public object DataObject { get; private set; }
	}

	public class OperationContext
	{
		public class ParameterEntry
		{
			// How a parameter's value is changed before it goes to the database.
			public enum SpecialRule
			{
				None,
				TreatNullAsMaxDate
			}
		}
	}
}

namespace Infragistics.WebUI.Data
{
	// Without the data provider's resource table the name of the string is shown.
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}
}
