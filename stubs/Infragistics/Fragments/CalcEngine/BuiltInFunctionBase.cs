// Stand-in for Infragistics.WebUI.CalcEngine.BuiltInFunctionBase (vendor library not available):
// the base of the built-in formula functions; the engine checks the argument count and evaluates
// the function on its number stack, leaving the result on the stack.
using System;

namespace Infragistics.WebUI.CalcEngine
{
	public abstract class BuiltInFunctionBase
	{
		public abstract string Name { get; }

		public abstract int MinArgs { get; }

		public abstract int MaxArgs { get; }

		protected abstract UltraCalcValue Evaluate(UltraCalcNumberStack numberStack, int argumentCount);

		public void PerformEvaluation(UltraCalcNumberStack numberStack, int argumentCount)
		{
			if (argumentCount < MinArgs || argumentCount > MaxArgs || argumentCount > numberStack.Count)
				throw new ArgumentOutOfRangeException("argumentCount");
			numberStack.Push(Evaluate(numberStack, argumentCount));
		}
	}
}
