/*
 * An in-memory activity whose values are kept in private fields behind BaseActivity's get and set
 * overrides. Custom properties sit in a Hashtable that is created on first store and dropped again
 * once it becomes empty. Reads check each stored value against the type declared in the model's
 * CustomActivityProperties and discard a mismatch, falling back to the model's default value.
 * Writes that equal the default remove the entry instead of storing it, as long as the table
 * already exists.
 */
using System;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Gantt;

namespace QUAVANIA.Views.Gantt.Data
{
	public class SimpleActivity : BaseActivity
	{
		/// <summary>
		/// Strings start empty rather than null, and summaries are allowed by default.
		/// </summary>
		protected internal SimpleActivity(SimpleGanttModel model)
			: base(model)
		{
			_name = "";
			_info = "";
			_interval = DateTimeInterval.Empty;
			_allowSummary = true;
			_status = "";
		}

		private bool _allowSummary;
		private Hashtable _customProperties;
		private string _id;
		private string _info;
		private DateTimeInterval _interval;
		private bool _milestone;
		private string _name;
		private float _workComplete;
		private string _status;

		protected override bool GetAllowSummary()
		{
			return _allowSummary;
		}

		/// <summary>
		/// Returns the ToString of the stored or default value, or null when that value is null.
		/// </summary>
		public string GetPropertyStringValue(string name)
		{
			object value = GetCustomProperty(name);
			return value != null ? value.ToString() : null;
		}

		/// <summary>
		/// A stored null is returned as null, not replaced by the default. Example: if "Cost" is
		/// declared as double but a string is stored, IsInstanceOfType fails, the entry is removed
		/// and the model default is returned; the same happens when the name is no longer declared
		/// and prop is null.
		/// </summary>
		protected override object GetCustomProperty(string name)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;

			if (_customProperties != null && _customProperties.ContainsKey(name))
			{
				object value = _customProperties[name];
				if (value == null)
					return null;

				PropertyDescriptor prop = model.CustomActivityProperties[name];
				if (prop != null && prop.PropertyType.IsInstanceOfType(value))
					return value;

				_customProperties.Remove(name);
				if (_customProperties.Count == 0)
					_customProperties = null;
			}

			return model != null ? model.CustomActivityProperties.GetDefaultValue(name) : (object)null;
		}

		protected override string GetID()
		{
			return _id;
		}

		protected override string GetInfo()
		{
			return _info;
		}

		protected override bool GetMilestone()
		{
			return _milestone;
		}

		protected override string GetName()
		{
			return _name;
		}

		protected override DateTimeInterval GetTimeInterval()
		{
			return _interval;
		}

		protected override float GetWorkComplete()
		{
			return _workComplete;
		}

		protected override string GetStatus()
		{
			return _status;
		}

		protected override void SetAllowSummary(bool allowSummary)
		{
			_allowSummary = allowSummary;
		}

		/// <summary>
		/// Equality is reference equality or Equals. When no table exists yet, the value is stored
		/// even if it equals the default, which creates the table.
		/// </summary>
		protected override void SetCustomProperty(string name, object value)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;
			object defaultValue = model != null ? model.CustomActivityProperties.GetDefaultValue(name) : (object)null;

			if (_customProperties != null)
			{
				if (value == defaultValue || (value != null && defaultValue != null &&
					value.Equals(defaultValue)))
				{
					_customProperties.Remove(name);
					if (_customProperties.Count == 0)
						_customProperties = null;
					return;
				}
			}

			if (_customProperties == null)
				_customProperties = new Hashtable();

			_customProperties[name] = value;
		}

		protected override void SetID(string id)
		{
			_id = id;
		}

		protected override void SetInfo(string info)
		{
			_info = info;
		}

		protected override void SetMilestone(bool milestone)
		{
			_milestone = milestone;
		}

		protected override void SetName(string name)
		{
			_name = name;
		}

		protected override void SetTimeInterval(DateTimeInterval interval)
		{
			_interval = interval;
		}

		protected override void SetWorkComplete(float workComplete)
		{
			_workComplete = workComplete;
		}

		protected override void SetStatus(string status)
		{
			_status = status;
		}
	}
}
