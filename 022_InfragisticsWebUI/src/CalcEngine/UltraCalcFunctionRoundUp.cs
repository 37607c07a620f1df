using System;

namespace Infragistics.WebUI.CalcEngine
{
    /// <summary>
    /// Implements the round up (ROUNDUP) Excel function.
    /// </summary>
    public class UltraCalcFunctionRoundUp : BuiltInFunctionBase
    {

        /// <summary>
        /// Overridden.
        /// </summary>
        /// <param name="numberStack">Number stack that was used prior to this function being evaluated.</param>
        /// <param name="argumentCount">Number of arguments specified when function was evaluated.</param>
        /// <returns></returns>
        protected override UltraCalcValue Evaluate(UltraCalcNumberStack numberStack, int argumentCount)
        {
            // The digit count is popped first because it is the last argument; an error in either
            // argument becomes the result.
            UltraCalcValue value1;

            // Pop the digit count off
            //
            value1 = numberStack.Pop();

            // Check for error
            //
            if (value1.IsError)
            {
                return new UltraCalcValue(value1.ToErrorValue());
            }

            int numDigits = value1.ToInt();

            value1 = numberStack.Pop();

            // Check for error value.
            //
            if (value1.IsError)
            {
                return new UltraCalcValue(value1.ToErrorValue());
            }

            // Handle rounding to excel display value.
            //
            double dblValue = value1.ToDouble();
            if (UltraCalcValue.UseExcelFormulaCompatibility)
                dblValue = CalcManagerUtilities.RoundToExcelDisplayValue(dblValue);

            // Check sign of value.
            //
            int signCheck = (dblValue >= 0) ? 1 : -1;
            // Ceiling rounds toward positive infinity, so it runs on the magnitude to move away
            // from zero: -2.341 at 2 digits becomes 234.1, then 235, then -2.35.
            dblValue = Math.Abs(dblValue);

            // Adjust by x magnitude (10 raised to decimal count)
            //
            double adjust = Math.Pow(10.0, numDigits);
            // With -1 digits the factor is 0.1, so 12 scales to 1.2, rises to 2 and returns 20.
            dblValue *= adjust;

            // Do the ceiling
            //
            dblValue = Math.Ceiling(dblValue);

            // Backdown adjust
            //
            dblValue /= adjust;

            // Finish sign
            //
            dblValue *= signCheck;

            // Excel returns 0 for -0
            //
            if (dblValue == 0.0)
            {
                // Because -0.0 equals 0.0 here, the result is always positive zero rather than
                // negative zero.
                dblValue = 0.0;
            }

            return new UltraCalcValue(dblValue);
        }

        /// <summary>
        /// Get simple name of this function.
        /// </summary>
        public override string Name { get { return "roundup"; } }

        /// <summary>
        /// Get minimum number of arguments that may be supplied to this function.
        /// </summary>
        public override int MinArgs { get { return 2; } }

        /// <summary>
        /// Get maximum number of arguments that may be supplied to this function.
        /// </summary>
        public override int MaxArgs { get { return 2; } }
    }
}
