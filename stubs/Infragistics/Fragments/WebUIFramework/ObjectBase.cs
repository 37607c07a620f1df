// Stand-in for Infragistics.Web.UI.Framework.ObjectBase (vendor library not available): the base of the
// framework's settings objects; each setting is kept in view state under its slot number or key, and a
// value that was never set reads as the default the caller gives.
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.Web.UI.Framework
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class ObjectBase : IStateManager
	{
		private StateBag viewState;
		private bool isTrackingViewState;

		protected ObjectBase() : this(false)
		{
		}

		protected ObjectBase(bool trackViewState)
		{
			if (trackViewState)
				((IStateManager)this).TrackViewState();
		}

		// A new object of the same type with the same settings (its sub-objects are not copied).
		public virtual object Clone()
		{
			ObjectBase clone = (ObjectBase)Activator.CreateInstance(GetType(), true);
			clone.CopyViewStateFrom(this);
			return clone;
		}

		// Takes the settings of another object of the same kind.
		protected void CopyViewStateFrom(ObjectBase source)
		{
			viewState = null;
			if (source.viewState == null)
				return;
			foreach (string key in source.viewState.Keys)
				ViewState[key] = source.viewState[key];
		}

		// The number of numbered slots the object uses.
		protected virtual int PropCount
		{
			get { return 0; }
		}

		protected StateBag ViewState
		{
			get
			{
				if (viewState == null)
				{
					viewState = new StateBag(false);
					if (isTrackingViewState)
						((IStateManager)viewState).TrackViewState();
				}
				return viewState;
			}
		}

		// False while nothing has been set on the object.
		protected bool IsDataPossible
		{
			get { return viewState != null && viewState.Count > 0; }
		}

		[Browsable(false)]
		public virtual bool IsEmpty
		{
			get { return !IsDataPossible; }
		}

		protected T GetValue<T>(int index, T defaultValue)
		{
			return GetValue(index.ToString(), defaultValue);
		}

		protected T GetValue<T>(string key, T defaultValue)
		{
			object value = viewState == null ? null : viewState[key];
			if (value is T)
				return (T)value;
			// A number stored as another numeric type (a double offset read with an int default).
			if (value is IConvertible && typeof(T).IsPrimitive)
				return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return defaultValue;
		}

		protected void SetValue(int index, object value)
		{
			SetValue(index.ToString(), value);
		}

		protected void SetValue(string key, object value)
		{
			ViewState[key] = value;
		}

		// Values sent to the client object only (not kept in view state), by name.
		private System.Collections.Generic.Dictionary<string, object> clientOnlyProperties;

		// Collects what the client object needs beside the settings.
		protected virtual void SaveClientProperties()
		{
		}

		protected void WriteClientOnlyProperty(string name, object value)
		{
			if (clientOnlyProperties == null)
				clientOnlyProperties = new System.Collections.Generic.Dictionary<string, object>();
			clientOnlyProperties[name] = value;
		}

		// Stores the value, or forgets it when it equals the default.
		protected void SetValue(string key, object value, object defaultValue)
		{
			if (Equals(value, defaultValue))
			{
				if (viewState != null)
					viewState.Remove(key);
			}
			else
				ViewState[key] = value;
		}

		protected internal void SetDirty()
		{
			if (viewState != null)
				viewState.SetDirty(true);
		}

		protected bool IsTrackingViewState
		{
			get { return isTrackingViewState; }
		}

		protected virtual void TrackViewState()
		{
			isTrackingViewState = true;
			if (viewState != null)
				((IStateManager)viewState).TrackViewState();
		}

		protected virtual object SaveViewState()
		{
			return viewState == null ? null : ((IStateManager)viewState).SaveViewState();
		}

		protected virtual void LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)ViewState).LoadViewState(state);
		}

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }
		void IStateManager.TrackViewState() { TrackViewState(); }
		object IStateManager.SaveViewState() { return SaveViewState(); }
		void IStateManager.LoadViewState(object state) { LoadViewState(state); }
	}
}

namespace Infragistics.Web.UI
{
	// Without the framework's resource tables the name of the string is shown.
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}

		public static string GetString(string name, params object[] args)
		{
			return args == null || args.Length == 0 ? name : name + ": " + string.Join(", ", Array.ConvertAll(args, Convert.ToString));
		}
	}
}
