// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) client-event holders base
// (Infragistics.WebUI.WebControls.SmartClientEvents) that the WebSchedule parts derive from.
// Written from the callers in this repo only.
using System;
using System.Collections;
using System.Text;
using System.Web.UI;

namespace Infragistics.WebUI.WebControls
{
	/// <summary>
	/// Keeps the names of the JavaScript handlers of a control's client events, by event name,
	/// in a state bag that goes into the owner's view state.
	/// </summary>
	public abstract partial class SmartClientEvents : IStateManager
	{
		private readonly object owner;
		private StateBag viewState;
		private bool tracking;

		protected SmartClientEvents(object owner, bool trackViewState)
		{
			this.owner = owner;
			if (trackViewState)
				((IStateManager)this).TrackViewState();
		}

		public object Owner
		{
			get { return owner; }
		}

		protected abstract string[] GetClientEventNameList();

		private StateBag ViewState
		{
			get
			{
				if (viewState == null)
				{
					viewState = new StateBag(false);
					if (tracking)
						((IStateManager)viewState).TrackViewState();
				}
				return viewState;
			}
		}

		protected string GetValue(string key, string defaultValue)
		{
			object value = viewState == null ? null : viewState[key];
			return value == null ? defaultValue : (string)value;
		}

		protected void SetValue(string key, object value)
		{
			ViewState[key] = value;
		}

		/// <summary>
		/// True when the handler of the event at this index names a server postback ("postback").
		/// </summary>
		public bool IsAutoPostBack(int index)
		{
			string[] names = GetClientEventNameList();
			if (index < 0 || index >= names.Length)
				return false;
			return string.Equals(GetValue(names[index], string.Empty), "postback", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The handlers set, as a JavaScript object literal: {"click":"onClick",...}.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (string name in GetClientEventNameList())
			{
				string handler = GetValue(name, string.Empty);
				if (handler.Length == 0)
					continue;
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append('"').Append(name).Append("\":\"").Append(handler.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
			}
			return sb.Append('}').ToString();
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return tracking; }
		}

		void IStateManager.LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)ViewState).LoadViewState(state);
		}

		object IStateManager.SaveViewState()
		{
			return viewState == null ? null : ((IStateManager)viewState).SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			tracking = true;
			if (viewState != null)
				((IStateManager)viewState).TrackViewState();
		}
	}
}
