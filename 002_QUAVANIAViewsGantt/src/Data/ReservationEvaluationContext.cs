/*
 * Resolves and formats property values for a reservation, and lets expressions reach its activity
 * and resource through prefixed names. Child contexts for the activity and resource are created
 * once and re-pointed whenever Object is set. Both lookup methods split the name at its first dot,
 * pick a context from the prefix, and pass the rest of the name to it. Names without a dot try the
 * reservation first and then fall back to the activity.
 */
namespace QUAVANIA.Views.Gantt.Data
{
	using System;
	using System.Windows.Forms;

	using QUAVANIA.Views.Internal.Expressions;

	internal class ReservationEvaluationContext : GanttEvaluationContext
	{
		private ActivityEvaluationContext _activityContext;
		private ResourceEvaluationContext _resourceContext;

		public ReservationEvaluationContext(IReservation reservation) : base(reservation)
		{
			// The child contexts start empty so they are never null, even without a reservation;
			// the Object setter reuses them.
			_activityContext = new ActivityEvaluationContext(null);
			_resourceContext = new ResourceEvaluationContext(null);

			if (reservation != null)
			{
				_activityContext.Object = reservation.Activity;
				_resourceContext.Object = reservation.Resource;
			}
		}

		public override string ConvertPropertyValueToString(string property, object value, IFormatProvider formatProvider)
		{
			GanttEvaluationContext context = null;

			// Only the first dot splits the name, so "Resource.Calendar.Name" passes
			// "Calendar.Name" to the resource context.
			int index = property.IndexOf(".");

			if (index == -1)
			{
				string result = base.ConvertPropertyValueToString(property, value, formatProvider);

				if (result != null)
				{
					return result;
				}

				// An unprefixed name the reservation cannot format falls through to the activity
				// context.
				context = _activityContext;
			}
			else
			{
				// The prefix match ignores case: "activity.Start" and "ACTIVITY.Start" both select
				// the activity context.
				string objectName = property.Substring(0, index).ToUpper();

				if (objectName.Length > 0)
				{
					property = property.Substring(index + 1);

					if (property.Length == 0)
					{
						return null;
					}

					switch (objectName)
					{
						case "ACTIVITY":
						{
							context = _activityContext;
							break;
						}

						case "RESOURCE":
						{
							context = _resourceContext;
							break;
						}

						case "RESERVATION":
						{
							// A RESERVATION prefix leaves context null, so the stripped name goes
							// to the base lookup below, with no activity fallback.
							break;
						}

						default:
						{
							return null;
						}
					}
				}
				else
				{
					// A leading dot, as in ".Name", names no object and yields null.
					return null;
				}
			}

			if (context != null)
			{
				return context.ConvertPropertyValueToString(property, value, formatProvider);
			}

			return base.ConvertPropertyValueToString(property, value, formatProvider);
		}

		public override bool GetPropertyValue(string property, out object value)
		{
			value = null;

			// Yields a null reservation when Object is not an IReservation; the setter then
			// leaves both child contexts empty.
			var reservation = Object as IReservation;
			var activity = reservation != null ? reservation.Activity : null;

			GanttEvaluationContext context;

			int index = property.IndexOf(".");

			if (index == -1)
			{
				if (base.GetPropertyValue(property, out value))
				{
					return true;
				}

				context = _activityContext;
			}
			else
			{
				string objectName = property.Substring(0, index).ToUpper();

				if (objectName.Length > 0)
				{
					property = property.Substring(index + 1);

					if (property.Length == 0)
					{
						return false;
					}

					switch (objectName)
					{
						case "ACTIVITY":
						{
							context = _activityContext;
							break;
						}

						case "RESOURCE":
						{
							context = _resourceContext;
							break;
						}

						case "RESERVATION":
						{
							context = null;
							break;
						}

						default:
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}
			}

			if (context != null)
			{
				return context.GetPropertyValue(property, out value);
			}

			return base.GetPropertyValue(property, out value);
		}

		public override object Object
		{
			get
			{
				return base.Object;
			}

			set
			{
				// Anything that is not an IReservation clears both child contexts, so old activity
				// or resource values are not read.
				base.Object = value;

				if (value is IReservation)
				{
					var reservation = (IReservation)value;

					_activityContext.Object = reservation.Activity;
					_resourceContext.Object = reservation.Resource;
				}
				else
				{
					_activityContext.Object = null;
					_resourceContext.Object = null;
				}
			}
		}
	}
}
