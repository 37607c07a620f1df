// Stand-in for the calc engine value types of Infragistics.WebUI.CalcEngine (vendor library not available):
// the value that functions receive and return, its error value and the number stack they pop from.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Infragistics.WebUI.CalcEngine
{
	public enum UltraCalcErrorCode
	{
		Value,
		DivisionByZero
	}

	public class UltraCalcErrorValue
	{
		private readonly UltraCalcErrorCode code;

		public UltraCalcErrorValue(UltraCalcErrorCode code)
		{
			this.code = code;
		}

		public UltraCalcErrorCode Code { get { return code; } }

		public override string ToString()
		{
			return code == UltraCalcErrorCode.DivisionByZero ? "#DIV/0!" : "#VALUE!";
		}
	}

	public class UltraCalcValue
	{
		private readonly object value;

		// When set, numbers are first rounded to the 15 significant digits Excel displays.
		public static bool UseExcelFormulaCompatibility { get; set; }

		public UltraCalcValue(object value)
		{
			this.value = value;
		}

		public UltraCalcValue(double value) : this((object)value) { }

		public UltraCalcValue(UltraCalcErrorValue value) : this((object)value) { }

		public object Value { get { return value; } }

		public bool IsError { get { return value is UltraCalcErrorValue; } }

		public UltraCalcErrorValue ToErrorValue()
		{
			return value as UltraCalcErrorValue ?? new UltraCalcErrorValue(UltraCalcErrorCode.Value);
		}

		public bool ToDouble(out double result)
		{
			result = 0;
			if (value == null)
				return true;
			if (value is UltraCalcErrorValue)
				return false;
			if (value is bool)
			{
				result = (bool)value ? 1 : 0;
				return true;
			}
			if (value is DateTime)
			{
				result = ((DateTime)value).ToOADate();
				return true;
			}
			string s = value as string;
			if (s != null)
				return s.Length == 0 || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out result)
					|| double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			if (value is IConvertible)
			{
				try
				{
					result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (FormatException) { }
				catch (InvalidCastException) { }
			}
			return false;
		}

		public double ToDouble()
		{
			double result;
			if (!ToDouble(out result))
				throw new InvalidCastException(ToString());
			return result;
		}

		// Like Excel, a fractional count is truncated toward zero.
		public int ToInt()
		{
			return (int)Math.Truncate(ToDouble());
		}

		public override string ToString()
		{
			return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public class UltraCalcNumberStack
	{
		private readonly Stack<UltraCalcValue> stack = new Stack<UltraCalcValue>();

		public int Count { get { return stack.Count; } }

		public void Push(UltraCalcValue value)
		{
			stack.Push(value);
		}

		public UltraCalcValue Pop()
		{
			return stack.Pop();
		}
	}

	internal static class CalcManagerUtilities
	{
		// Drops the fraction toward zero.
		internal static double MathTruncate(double value)
		{
			return Math.Truncate(value);
		}

		// Rounds to the 15 significant digits Excel shows, so 0.1 + 0.2 gives 0.3.
		internal static double RoundToExcelDisplayValue(double value)
		{
			if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
				return value;
			return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
	}
}
