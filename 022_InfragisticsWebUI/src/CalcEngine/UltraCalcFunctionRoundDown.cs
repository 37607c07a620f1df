using System;

namespace Infragistics.WebUI.CalcEngine
{
    /// <summary>
    /// Implements the round down (ROUNDDOWN) Excel function.
    /// </summary>
    public class UltraCalcFunctionRoundDown : BuiltInFunctionBase
    {
        /// <summary>
        /// Overridden.
        /// </summary>
        /// <param name="numberStack">Number stack that was used prior to this function being evaluated.</param>
        /// <param name="argumentCount">Number of arguments specified when function was evaluated.</param>
        /// <returns></returns>
        protected override UltraCalcValue Evaluate(UltraCalcNumberStack numberStack, int argumentCount)
        {
            // Arguments come off the stack in reverse order: the digit count first, then the
            // number to round.
            UltraCalcValue value1;

            // Pop the digit count off
            //
            value1 = numberStack.Pop();

            // Check for error value.
            //
            if (value1.IsError)
            {
                // An error in either argument is returned as the function's result.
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
            // Compatibility rounding is applied before scaling, so digits are cut from the
            // adjusted value rather than the raw input.
            if (UltraCalcValue.UseExcelFormulaCompatibility)
                dblValue = CalcManagerUtilities.RoundToExcelDisplayValue(dblValue);

            // Adjust by x magnitude (10 raised to decimal count)
            //
            int i = numDigits;
            // A negative digit count rounds left of the decimal point: with -2, 1234.5 scales to
            // 12.345, truncates to 12 and returns 1200.
            double adjust = Math.Pow(10.0, i);
            dblValue *= adjust;

            // Do the truncate
            //
            dblValue = CalcManagerUtilities.MathTruncate(dblValue);

            // Backdown adjust
            //
            dblValue /= adjust;

            // Excel returns 0 for -0
            //
            if (dblValue == 0.0)
            {
                // -0.0 compares equal to 0.0, so this reassignment replaces any negative zero with
                // positive zero.
                dblValue = 0.0;
            }

            return new UltraCalcValue(dblValue);
        }

        /// <summary>
        /// Get simple name of this function.
        /// </summary>
        public override string Name { get { return "rounddown"; } }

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
