/*
 * An in-memory resource that keeps id, name, info and maximum units in fields behind
 * BaseResource's overrides. Custom properties are held in a Hashtable created on first store and
 * removed once empty; reads check each value against the type declared in the model's
 * CustomResourceProperties and drop mismatches in favour of the model default, and writes equal to
 * the default delete the entry if the table already exists.
 */
using System;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Gantt;

namespace QUAVANIA.Views.Gantt.Data
{
	public class SimpleResource : BaseResource
	{
		internal protected SimpleResource(SimpleGanttModel model)
			: base(model)
		{
			_name = "";
			_info = "";
			// Name and info start as empty strings and the resource starts with a capacity of one
			// unit.
			_maxUnits = 1.0f;
		}

		private Hashtable _customProperties;
		private string _id;
		private string _info;
		private float _maxUnits;
		private string _name;

		/// <summary>
		/// A stored null is returned as is; a value that does not fit the declared descriptor type,
		/// or that is stored under a name the model no longer declares, is removed and the model
		/// default is returned.
		/// </summary>
		protected override object GetCustomProperty(string name)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;

			if (_customProperties != null && _customProperties.ContainsKey(name))
			{
				object value = _customProperties[name];
				if (value == null)
					return null;

				PropertyDescriptor prop = model.CustomResourceProperties[name];
				if (prop != null && prop.PropertyType.IsInstanceOfType(value))
					return value;

				_customProperties.Remove(name);
				if (_customProperties.Count == 0)
					_customProperties = null;
			}

			return model != null ? model.CustomResourceProperties.GetDefaultValue(name) : (object)null;
		}

		protected override string GetID()
		{
			return _id;
		}

		protected override string GetInfo()
		{
			return _info;
		}

		protected override float GetMaxUnits()
		{
			return _maxUnits;
		}

		protected override string GetName()
		{
			return _name;
		}

		/// <summary>
		/// A value equal to the default, by reference or by Equals, is removed only when the table
		/// exists; otherwise it is stored and the table is created.
		/// </summary>
		protected override void SetCustomProperty(string name, object value)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;
			object defaultValue = model != null ? model.CustomResourceProperties.GetDefaultValue(name) : (object)null;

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

		protected override void SetMaxUnits(float maxUnits)
		{
			_maxUnits = maxUnits;
		}

		protected override void SetName(string name)
		{
			_name = name;
		}
	}
}
