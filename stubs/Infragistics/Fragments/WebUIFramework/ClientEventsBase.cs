// Stand-in for the client-events base classes of the Infragistics.Web.UI framework (vendor library not available):
// the names of the JavaScript handlers set on a control's (or a grid behavior's) client events, kept by
// event id in view state, with whether each event posts back; rendered for the control's client object.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Infragistics.Web.UI
{
	public enum AutoPostBackFlag
	{
		Off,
		On,
		Async
	}
}

namespace Infragistics.Web.UI.Framework
{
	public abstract partial class ClientEventsBase : IStateManager
	{
		// Ids 0 to 2 are the events every control has; the derived classes number theirs from here.
		protected const int NumberOfProperties = 3;

		private static readonly string[] baseNames = { "Initialize", "Loaded", "Error" };
		private readonly List<string> names = new List<string>(baseNames);
		private readonly StateBag viewState = new StateBag(false);
		private bool isTrackingViewState;

		protected ClientEventsBase(object owner, bool trackViewState)
		{
			Owner = owner;
			if (trackViewState)
				((IStateManager)this).TrackViewState();
		}

		public object Owner { get; protected set; }

		// Appends the derived class's event names; an event's id is the position of its name.
		protected void AddNames(string[] localNames)
		{
			names.AddRange(localNames);
		}

		protected string GetProperty(int id)
		{
			return (string)viewState[id.ToString()] ?? string.Empty;
		}

		protected void SetProperty(int id, string value)
		{
			viewState[id.ToString()] = value;
		}

		protected virtual AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			return AutoPostBackFlag.Off;
		}

		// The handlers set and the postback of each event, as a JavaScript object:
		// {"name":["handler",postBack],...} where postBack is 0 (off), 1 (on) or 2 (asynchronous).
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder("{");
			for (int i = 0; i < names.Count; i++)
			{
				string handler = GetProperty(i);
				AutoPostBackFlag postBack = PostBackAction(i);
				if (handler.Length == 0 && postBack == AutoPostBackFlag.Off)
					continue;
				if (buffer.Length > 1)
					buffer.Append(',');
				buffer.Append('"').Append(names[i]).Append("\":[\"").Append(HttpUtility.JavaScriptStringEncode(handler))
					.Append("\",").Append((int)postBack).Append(']');
			}
			return buffer.Append('}').ToString();
		}

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			((IStateManager)viewState).TrackViewState();
		}

		object IStateManager.SaveViewState()
		{
			return ((IStateManager)viewState).SaveViewState();
		}

		void IStateManager.LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)viewState).LoadViewState(state);
		}
	}
}

namespace Infragistics.Web.UI.GridControls
{
	// The client events of a grid behavior; the owner is the behavior (or its grid).
	public abstract class BehaviorClientEventsBase : Infragistics.Web.UI.Framework.ClientEventsBase
	{
		protected BehaviorClientEventsBase(object owner, bool trackViewState) : base(owner, trackViewState)
		{
		}
	}
}
