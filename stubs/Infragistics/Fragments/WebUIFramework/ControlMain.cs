// Stand-in for the control base of the Infragistics.Web.UI framework (vendor library not available):
// a control keeps its settings in a run bot (view state by short ids), makes its client-events object,
// and writes its markup through a renderer. The vendor's client script is not shipped.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.Framework
{
	public interface IControlMain
	{
		RunBot RunBot { get; }
	}

	// Keeps a control's settings in its view state under short ids; its state is the control's.
	public partial class RunBot : IStateManager
	{
		private readonly ControlMain owner;

		public RunBot(ControlMain owner)
		{
			this.owner = owner;
		}

		public ControlMain Owner { get { return owner; } }

		public bool DesignMode { get { return owner != null && owner.Site != null && owner.Site.DesignMode; } }

		public T GetValue<T>(string id, T defaultValue)
		{
			object value = owner.ViewStateBag[id];
			return value is T ? (T)value : defaultValue;
		}

		public void SetValue(string id, object value)
		{
			owner.ViewStateBag[id] = value;
		}

		bool IStateManager.IsTrackingViewState { get { return owner.IsTracking; } }
		void IStateManager.TrackViewState() { ((IStateManager)ViewState).TrackViewState(); }
		object IStateManager.SaveViewState() { return SaveViewState(); }
		void IStateManager.LoadViewState(object state) { LoadViewState(state); }
	}

	// Writes a control's markup.
	public abstract class RendererBase
	{
		public abstract void Render(ControlMain control, HtmlTextWriter writer);
	}

	public abstract class ControlMain : WebControl, IControlMain
	{
		private RunBot runBot;
		private RendererBase renderer;
		private ClientEventsBase clientEvents;

		protected ControlMain() : base(HtmlTextWriterTag.Div)
		{
		}

		public RunBot RunBot { get { return runBot ?? (runBot = CreateRunBot()); } }

		internal StateBag ViewStateBag { get { return ViewState; } }

		internal bool IsTracking { get { return IsTrackingViewState; } }

		protected abstract RunBot CreateRunBot();

		protected abstract RendererBase CreateRenderer();

		protected abstract ClientEventsBase CreateClientEvents();

		// The client-events object, if the control has made it.
		internal ClientEventsBase ClientEventsObject { get { return clientEvents; } }

		protected ClientEventsBase GetClientEventsObject()
		{
			if (clientEvents == null)
				clientEvents = CreateClientEvents();
			return clientEvents;
		}

		// The state of the control's sub-objects, saved beside its own view state.
		protected virtual object SaveAdditionalViewState()
		{
			return null;
		}

		protected virtual void LoadAdditionalViewState(object savedState)
		{
		}

		protected override object SaveViewState()
		{
			object own = base.SaveViewState();
			object additional = SaveAdditionalViewState();
			object events = clientEvents == null ? null : ((IStateManager)clientEvents).SaveViewState();
			return own == null && additional == null && events == null ? null : new object[] { own, additional, events };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = savedState as object[];
			if (state == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(state[0]);
			if (state[1] != null)
				LoadAdditionalViewState(state[1]);
			if (state[2] != null)
				((IStateManager)GetClientEventsObject()).LoadViewState(state[2]);
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
			if (clientEvents != null)
				((IStateManager)clientEvents).TrackViewState();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null)
				Page.RegisterRequiresControlState(this);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (renderer == null)
				renderer = CreateRenderer();
			renderer.Render(this, writer);
		}
	}
}
