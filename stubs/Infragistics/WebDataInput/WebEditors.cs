// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebDataInput editors
// (WebTextEdit, WebNumericEdit, WebCurrencyEdit) and their value-change event, as the application
// (parts 008, 034, 035) uses them. Written from the callers in this repo only.
// Each editor renders an <input> named after the control and takes the posted text back
// (IPostBackDataHandler): a changed value raises ValueChange; an empty one gives a null Value
// (DBNull in the event arguments, so pages can store it in a data row); text that does not parse,
// or lies outside MinValue/MaxValue, is rejected and the value stays as it was.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebDataInput
{
	public enum ButtonDisplay { None, OnRight, OnLeft }

	public enum DefaultTriangleImages { Normal, Arrow, ArrowLarge }

	public enum NumericDataMode { Int, Double, Decimal, ExtendedDecimal, Long }

	public class ValueChangeEventArgs : EventArgs
	{
		public ValueChangeEventArgs(object value, object oldValue)
		{
			Value = value;
			OldValue = oldValue;
		}

		public object Value { get; private set; }
		public object OldValue { get; private set; }
	}

	public delegate void ValueChangeHandler(object sender, ValueChangeEventArgs e);

	/// <summary>
	/// A text editor: an input box whose text is the value.
	/// </summary>
	[ValidationProperty("Text")]
	public partial class WebTextEdit : WebControl, IPostBackDataHandler, Shared.IProvidesEmbeddableEditor
	{
		private ClientSideEvents clientSideEvents;
		private SpinButtons spinButtons;
		private object value;
		private bool changed;
		private object oldValue;
		private object postedValue;

		public WebTextEdit() : base(HtmlTextWriterTag.Input)
		{
		}

		public event ValueChangeHandler ValueChange;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ClientSideEvents ClientSideEvents
		{
			get
			{
				if (clientSideEvents == null)
					clientSideEvents = new ClientSideEvents();
				return clientSideEvents;
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public SpinButtons SpinButtons
		{
			get
			{
				if (spinButtons == null)
					spinButtons = new SpinButtons(this, false);
				return spinButtons;
			}
		}

		public virtual object Value
		{
			get { return value; }
			set { this.value = value is DBNull ? null : value; }
		}

		public virtual string Text
		{
			get { return FormatValue(value); }
			set { Value = value; }
		}

		public bool ReadOnly { get; set; }
		public bool PasswordMode { get; set; }
		public bool Section508Compliant { get; set; }
		public bool HideEnterKey { get; set; }
		public bool AutoPostBack { get; set; }
		public int MaxLength { get; set; }
		public string InputMask { get; set; }
		public string ImageDirectory { get; set; }
		public string JavaScriptFileName { get; set; }
		public string JavaScriptFileNameCommon { get; set; }

		/// <summary>
		/// Whether the page gets the script that sets the editor up in the browser.
		/// </summary>
		public bool RegisterInitJavaScript { get; set; } = true;

		/// <summary>
		/// The id and name of the editor's input in the page.
		/// </summary>
		internal string htmlID { get { return ClientID; } }

		/// <summary>
		/// Whether the editor and every control it sits in are enabled.
		/// </summary>
		internal bool Enabled0 { get { return IsEnabled; } }

		/// <summary>
		/// The text the browser gets in the input.
		/// </summary>
		internal string GetClientText()
		{
			return Text;
		}

		/// <summary>
		/// The text as a value of an HTML attribute.
		/// </summary>
		internal static string ToElementValue(string text)
		{
			return System.Web.HttpUtility.HtmlAttributeEncode(text ?? string.Empty);
		}

		/// <summary>
		/// The text the input shows for a value.
		/// </summary>
		protected virtual string FormatValue(object v)
		{
			return v == null ? string.Empty : Convert.ToString(v, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The value of posted text; false when the text is not a valid value.
		/// </summary>
		protected virtual bool TryParseValue(string text, out object result)
		{
			result = text;
			return true;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null && Enabled && !ReadOnly)
				Page.RegisterRequiresPostBack(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, PasswordMode ? "password" : "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			if (ReadOnly)
				writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
			if (MaxLength > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Maxlength, MaxLength.ToString(CultureInfo.InvariantCulture));
			if (clientSideEvents != null)
			{
				if (!string.IsNullOrEmpty(clientSideEvents.ValueChange))
					writer.AddAttribute("onchange", clientSideEvents.ValueChange + "(this)");
				if (!string.IsNullOrEmpty(clientSideEvents.KeyDown))
					writer.AddAttribute("onkeydown", clientSideEvents.KeyDown + "(this,event)");
			}
			if (AutoPostBack && Page != null)
				writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, string.Empty));
			base.AddAttributesToRender(writer);
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), value };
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
			value = state[1];
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string text = postCollection[postDataKey];
			if (text == null || text == Text)
				return false;
			object parsed;
			if (!TryParseValue(text, out parsed))
				return false;
			oldValue = value;
			Value = parsed;
			postedValue = value;
			changed = true;
			return true;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			if (!changed)
				return;
			changed = false;
			// The event carries the posted value even where the page's Load has set Value since.
			OnValueChange(new ValueChangeEventArgs(postedValue ?? DBNull.Value, oldValue ?? DBNull.Value));
		}

		protected virtual void OnValueChange(ValueChangeEventArgs e)
		{
			if (ValueChange != null)
				ValueChange(this, e);
		}

		bool Shared.IProvidesEmbeddableEditor.CanEditType(Type type)
		{
			object parsed;
			return type == typeof(string) || TryParseValue("0", out parsed);
		}

		bool Shared.IProvidesEmbeddableEditor.CanRenderType(Type type)
		{
			return true;
		}

		string Shared.IProvidesEmbeddableEditor.RenderValue(object v)
		{
			return FormatValue(v is DBNull ? null : v);
		}

		string Shared.IProvidesEmbeddableEditor.EditorID
		{
			get { return ID; }
			set { ID = value; }
		}

		string Shared.IProvidesEmbeddableEditor.EditorClientID
		{
			get { return ClientID; }
			set { }
		}
	}

	/// <summary>
	/// A numeric editor: the value is a number of DataMode, shown with NumberFormat.
	/// </summary>
	public class WebNumericEdit : WebTextEdit
	{
		private NumberFormatInfo numberFormat;

		public WebNumericEdit()
		{
			DataMode = NumericDataMode.Double;
		}

		public NumericDataMode DataMode { get; set; }
		public object MinValue { get; set; }
		public object MaxValue { get; set; }
		public bool UseBrowserDefaults { get; set; }

		/// <summary>
		/// The culture whose number format applies when NumberFormat is not set.
		/// </summary>
		public CultureInfo Culture { get; set; }

		public NumberFormatInfo NumberFormat
		{
			get { return numberFormat ?? (Culture ?? CultureInfo.CurrentCulture).NumberFormat; }
			set { numberFormat = value; }
		}

		/// <summary>
		/// The text editor of the control, whose client events DocumentsList sets (the control itself).
		/// </summary>
		public WebNumericEdit WebTextEditor
		{
			get { return this; }
		}

		public override object Value
		{
			get { return base.Value; }
			set
			{
				object v = value is DBNull ? null : value;
				if (v is string)
				{
					object parsed;
					v = ((string)v).Trim().Length == 0 ? null : (TryParseValue((string)v, out parsed) ? parsed : null);
				}
				else if (v != null)
					v = ToMode(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
				base.Value = v;
			}
		}

		public decimal ValueDecimal
		{
			get { return Value == null ? 0m : Convert.ToDecimal(Value, CultureInfo.InvariantCulture); }
			set { Value = value; }
		}

		protected virtual NumberStyles ParseStyles
		{
			get { return NumberStyles.Number; }
		}

		protected override string FormatValue(object v)
		{
			if (v == null)
				return string.Empty;
			if (DataMode == NumericDataMode.Int || DataMode == NumericDataMode.Long)
				return Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(NumberFormat);
			return Convert.ToDecimal(v, CultureInfo.InvariantCulture).ToString("G", NumberFormat);
		}

		protected override bool TryParseValue(string text, out object result)
		{
			result = null;
			decimal d;
			string t = text.Trim().Replace(" ", string.Empty).Replace("\u00a0", string.Empty);
			if (t.Length == 0)
				return true;
			if (!decimal.TryParse(t, ParseStyles, NumberFormat, out d)
				&& !decimal.TryParse(t.Replace(',', '.'), ParseStyles, CultureInfo.InvariantCulture, out d))
				return false;
			if (MinValue != null && d < Convert.ToDecimal(MinValue, CultureInfo.InvariantCulture))
				return false;
			if (MaxValue != null && d > Convert.ToDecimal(MaxValue, CultureInfo.InvariantCulture))
				return false;
			if ((DataMode == NumericDataMode.Int || DataMode == NumericDataMode.Long) && d != decimal.Truncate(d))
				return false;
			result = ToMode(d);
			return true;
		}

		private object ToMode(decimal d)
		{
			switch (DataMode)
			{
				case NumericDataMode.Int: return (int)d;
				case NumericDataMode.Long: return (long)d;
				case NumericDataMode.Decimal:
				case NumericDataMode.ExtendedDecimal: return d;
				default: return (double)d;
			}
		}
	}

	/// <summary>
	/// A money editor: a numeric editor whose value is decimal and whose text carries the currency
	/// format of NumberFormat.
	/// </summary>
	public class WebCurrencyEdit : WebNumericEdit
	{
		public WebCurrencyEdit()
		{
			DataMode = NumericDataMode.Decimal;
		}

		protected override NumberStyles ParseStyles
		{
			get { return NumberStyles.Currency; }
		}

		protected override string FormatValue(object v)
		{
			if (v == null)
				return string.Empty;
			// The money is shown with the currency digits and separators the page sets.
			NumberFormatInfo format = (NumberFormatInfo)NumberFormat.Clone();
			format.NumberDecimalDigits = format.CurrencyDecimalDigits;
			format.NumberDecimalSeparator = format.CurrencyDecimalSeparator;
			format.NumberGroupSeparator = format.CurrencyGroupSeparator;
			return Convert.ToDecimal(v, CultureInfo.InvariantCulture).ToString("N", format);
		}
	}
}
