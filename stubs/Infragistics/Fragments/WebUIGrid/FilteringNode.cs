// Stand-in for the filter rule base of the WebDataGrid (Infragistics.Web.UI.GridControls, vendor library not
// available): a filter condition on a column, kept in numbered slots, that turns into a DataView row
// filter expression; slots arrive from the client's state by position.
using System;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
	public enum BooleanFilterRules
	{
		All,
		True,
		False
	}

	public enum NumericFilterRules
	{
		All,
		Equals,
		DoesNotEqual,
		GreaterThan,
		GreaterThanOrEqualTo,
		LessThan,
		LessThanOrEqualTo
	}

	public enum TextFilterRules
	{
		All,
		Equals,
		DoesNotEqual,
		BeginsWith,
		EndsWith,
		Contains,
		DoesNotContain
	}

	public enum DateTimeFilterRules
	{
		All,
		Equals,
		Before,
		After,
		Today,
		Tomorrow,
		Yesterday,
		ThisWeek,
		NextWeek,
		LastWeek,
		ThisMonth,
		NextMonth,
		LastMonth,
		ThisQuarter,
		NextQuarter,
		LastQuarter,
		ThisYear,
		NextYear,
		LastYear,
		YearToDate
	}

	public abstract class FilteringNode : ObjectBase
	{
		// The row filter expression of the condition on the column, or "" for no condition.
		public abstract string GetFilterRuleString(string columnKey);

		// The column name as a row filter expression names it: in brackets, with ] and \ escaped.
		protected static string SQLEncodeColumnName(string columnKey)
		{
			return "[" + columnKey.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
		}

		protected virtual void LoadPositionalProperties(object[] values)
		{
			for (int i = 0; i < values.Length; i++)
				if (values[i] != null)
					LoadPositionalProperty(i, values[i]);
		}

		protected virtual void LoadPositionalProperty(int index, object value)
		{
			SetValue(index, value);
		}

		// Applies the changes the client made since the page was sent; the slots are loaded already.
		protected virtual void LoadTransactionList(bool deferLoadPostDataProcessing)
		{
		}
	}
}
