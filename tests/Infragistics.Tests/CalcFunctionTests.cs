/*
 * Checks the rounding and arithmetic functions of the calc engine through one path, Evaluate.
 * Evaluate pushes the arguments in order, so the first one lies deepest, and each function pops
 * its operands and pushes one result. The tests cover rounding direction and sign, text-to-number
 * conversion, and which error value comes out when an operand is already an error.
 */
using Infragistics.WebUI.CalcEngine;
using Xunit;

namespace Infragistics.Tests
{
	// The calc functions of part 022, evaluated on the calc engine's number stack.
	public class CalcFunctionTests
	{
		/// <summary>
		/// Already-wrapped values are pushed as they are, so error values stay errors instead of
		/// being wrapped again.
		/// </summary>
		private static UltraCalcValue Evaluate(BuiltInFunctionBase function, params object[] arguments)
		{
			UltraCalcNumberStack stack = new UltraCalcNumberStack();
			foreach (object argument in arguments)
				stack.Push(argument as UltraCalcValue ?? new UltraCalcValue(argument));
			// The argument count tells the function how many values to pop.
			function.PerformEvaluation(stack, arguments.Length);
			return stack.Pop();
		}

		/// <summary>
		/// A negative digit count rounds left of the point, so 12 at -1 goes to 20; -0.0001 at 0
		/// goes away from zero to -1.
		/// </summary>
		[Theory]
		[InlineData(2.341, 2, 2.35)]
		[InlineData(-2.341, 2, -2.35)]
		[InlineData(12.0, -1, 20.0)]
		[InlineData(-0.0001, 0, -1.0)]
		public void RoundUp_RoundsAwayFromZero(double value, int digits, double expected)
		{
			// Compared to 10 decimal places so binary rounding noise does not fail the test.
			Assert.Equal(expected, (double)Evaluate(new UltraCalcFunctionRoundUp(), value, digits).Value, 10);
		}

		/// <summary>
		/// 1234.5 at -2 digits truncates to 1200.
		/// </summary>
		[Theory]
		[InlineData(2.349, 2, 2.34)]
		[InlineData(-2.349, 2, -2.34)]
		[InlineData(1234.5, -2, 1200.0)]
		public void RoundDown_TruncatesTowardZero(double value, int digits, double expected)
		{
			Assert.Equal(expected, (double)Evaluate(new UltraCalcFunctionRoundDown(), value, digits).Value, 10);
		}

		[Fact]
		public void RoundDown_OfSmallNegative_IsPositiveZero()
		{
			double result = (double)Evaluate(new UltraCalcFunctionRoundDown(), -0.4, 0).Value;
			Assert.Equal(0.0, result);
			// Assert.Equal accepts -0.0 as 0.0, so the sign is checked through 1/result, which is
			// negative infinity only for negative zero.
			Assert.False(double.IsNegativeInfinity(1 / result));
		}

		[Fact]
		public void RoundUp_ErrorInDigits_IsPassedOn()
		{
			UltraCalcValue error = new UltraCalcValue(new UltraCalcErrorValue(UltraCalcErrorCode.DivisionByZero));
			// The error sits in the digits argument, not in the value being rounded.
			UltraCalcValue result = Evaluate(new UltraCalcFunctionRoundUp(), 1.5, error);
			Assert.True(result.IsError);
			Assert.Equal(UltraCalcErrorCode.DivisionByZero, result.ToErrorValue().Code);
		}

		[Fact]
		public void MultiplyAndDivide_TakeOperandsInOrder()
		{
			Assert.Equal(21.0, Evaluate(new UltraCalcFunctionMultiply(), 7, 3).Value);
			Assert.Equal(3.5, Evaluate(new UltraCalcFunctionDivide(), 7, 2).Value);
			// The text "5" is converted to 5, giving 5 / 2 = 2.5.
			Assert.Equal(2.5, Evaluate(new UltraCalcFunctionDivide(), "5", 2).Value);
		}

		[Fact]
		public void Divide_ByZero_GivesDivisionByZeroError()
		{
			UltraCalcValue result = Evaluate(new UltraCalcFunctionDivide(), 1, 0);
			Assert.True(result.IsError);
			Assert.Equal(UltraCalcErrorCode.DivisionByZero, result.ToErrorValue().Code);
		}

		[Fact]
		public void Multiply_NonNumericText_GivesValueError()
		{
			UltraCalcValue result = Evaluate(new UltraCalcFunctionMultiply(), "abc", 2);
			Assert.Equal(UltraCalcErrorCode.Value, result.ToErrorValue().Code);
		}

		[Fact]
		public void Divide_BothErrors_LeftOperandErrorWins()
		{
			UltraCalcValue left = new UltraCalcValue(new UltraCalcErrorValue(UltraCalcErrorCode.Value));
			UltraCalcValue right = new UltraCalcValue(new UltraCalcErrorValue(UltraCalcErrorCode.DivisionByZero));
			// Both operands are errors, and the left one's code is reported.
			Assert.Equal(UltraCalcErrorCode.Value, Evaluate(new UltraCalcFunctionDivide(), left, right).ToErrorValue().Code);
		}
	}
}
