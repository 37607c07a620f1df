/*
 * An in-memory reservation that keeps info and units in fields behind BaseReservation's overrides.
 * Custom properties are held in a Hashtable created on first store and removed once empty; reads
 * check each value against the type declared in the model's CustomReservationProperties and drop
 * mismatches in favour of the model default, and writes equal to the default delete the entry if
 * the table already exists.
 */
using System;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Gantt;

namespace QUAVANIA.Views.Gantt.Data
{
	public class SimpleReservation : BaseReservation
	{
		protected internal SimpleReservation(SimpleGanttModel model, SimpleActivity activity, SimpleResource resource)
			: base(model, activity, resource)
		{
			_info = "";
			// A new reservation uses one full unit of its resource.
			_units = 1.0f;
		}

		private Hashtable _customProperties;
		private string _info;
		private float _units;

		/// <summary>
		/// A stored null is returned as is; a value of the wrong type, or one stored under a name
		/// the model no longer declares, is removed and the default is returned.
		/// </summary>
		protected override object GetCustomProperty(string name)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;

			if (_customProperties != null && _customProperties.ContainsKey(name))
			{
				object value = _customProperties[name];
				if (value == null)
					return null;

				PropertyDescriptor prop = model.CustomReservationProperties[name];
				if (prop != null && prop.PropertyType.IsInstanceOfType(value))
					return value;

				_customProperties.Remove(name);
				if (_customProperties.Count == 0)
					_customProperties = null;
			}

			return model != null ? model.CustomReservationProperties.GetDefaultValue(name) : (object)null;
		}

		protected override string GetInfo()
		{
			return _info;
		}

		protected override float GetUnits()
		{
			return _units;
		}

		/// <summary>
		/// A value equal to the default, by reference or by Equals, is removed only when the table
		/// exists; otherwise it is stored and the table is created.
		/// </summary>
		protected override void SetCustomProperty(string name, object value)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;
			object defaultValue = model != null ? model.CustomReservationProperties.GetDefaultValue(name) : (object)null;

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

		protected override void SetInfo(string info)
		{
			_info = info;
		}

		protected override void SetUnits(float units)
		{
			_units = units;
		}
	}
}
