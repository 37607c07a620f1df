/*
 * An in-memory constraint that keeps its type and info in fields behind BaseConstraint's
 * overrides. Custom properties live in a Hashtable created on first store and removed once empty;
 * reads check each value against the type declared in the model's CustomConstraintProperties and
 * drop mismatches, falling back to the model default, while writes equal to the default delete the
 * entry if the table already exists.
 */
using System;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Gantt;

namespace QUAVANIA.Views.Gantt.Data
{
	public class SimpleConstraint : BaseConstraint
	{
		/// <summary>
		/// The constraint type is kept in this class and is not passed to the base constructor;
		/// info starts as an empty string.
		/// </summary>
		protected internal SimpleConstraint(SimpleGanttModel model, 
			SimpleActivity fromActivity, SimpleActivity toActivity, ConstraintType type)
			: base(model, fromActivity, toActivity)
		{
			_info = "";
			_type = type;
		}

		private Hashtable _customProperties;
		private string _info;
		private ConstraintType _type;

		protected override ConstraintType GetConstraintType()
		{
			return _type;
		}

		/// <summary>
		/// A stored null is returned as is; a value whose type no longer fits the declared
		/// descriptor, or whose name is no longer declared, is removed and the model default is
		/// returned instead.
		/// </summary>
		protected override object GetCustomProperty(string name)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;

			if (_customProperties != null && _customProperties.ContainsKey(name))
			{
				object value = _customProperties[name];
				if (value == null)
					return null;

				PropertyDescriptor prop = model.CustomConstraintProperties[name];
				if (prop != null && prop.PropertyType.IsInstanceOfType(value))
					return value;

				_customProperties.Remove(name);
				if (_customProperties.Count == 0)
					_customProperties = null;
			}

			return model != null ? model.CustomConstraintProperties.GetDefaultValue(name) : (object)null;
		}

		protected override string GetInfo()
		{
			return _info;
		}

		protected override void SetConstraintType(ConstraintType type)
		{
			_type = type;
		}

		/// <summary>
		/// A value equal to the default, by reference or by Equals, is removed only when the table
		/// exists; otherwise it is stored and the table is created.
		/// </summary>
		protected override void SetCustomProperty(string name, object value)
		{
			BaseGanttModel model = ( BaseGanttModel ) GanttModel;
			object defaultValue = model != null ? model.CustomConstraintProperties.GetDefaultValue(name) : (object)null;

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
	}
}
