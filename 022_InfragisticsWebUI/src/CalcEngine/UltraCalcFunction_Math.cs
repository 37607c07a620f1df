using System;

namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// Library function that performs multiplication of two arguments.
	/// </summary>
	/// <seealso cref="UltraCalcFunctionDivide">UltraCalcFunctionDivide Class</seealso>
	/// <seealso cref="IUltraCalcFunction">IUltraCalcFunction Interface</seealso>
	public class UltraCalcFunctionMultiply: BuiltInFunctionBase
	{
		protected override UltraCalcValue Evaluate( UltraCalcNumberStack numberStack, int argumentCount ) 
		{
			// The top of the stack holds the right operand; pos is the left one.
			UltraCalcValue	tos = numberStack.Pop();
			UltraCalcValue  pos = numberStack.Pop();

			// The left operand's error is reported first when both are errors.
			if ( pos.IsError )
				return new UltraCalcValue( pos.ToErrorValue() );

			if ( tos.IsError )
				return new UltraCalcValue( tos.ToErrorValue() );

			double argd1;
			double argd2;

			if ( false == 
				tos.ToDouble( out argd2 ) || false == pos.ToDouble( out argd1 ) )
			{
				return new UltraCalcValue( new UltraCalcErrorValue( UltraCalcErrorCode.Value ) );
			}

			return new UltraCalcValue( argd1 * argd2 );
		}
    
		/// <summary>
		/// Specifies the name of the function as it is refered to in the formulas - Multiplies the values.
		/// </summary>
		public override string Name
		{
			get { return "*"; }
		}
    
		/// <summary>
		/// Specifies the minimum number of arguments the function requires.
		/// </summary>
		public override int MinArgs
		{
			get { return 2; }
		}
    
		/// <summary>
		/// Specifies the maximum number of arguments the function allows.
		/// </summary>
		public override int MaxArgs
		{
			get { return 2; }
		}
	}

	/// <summary>
	/// Library function that performs division of two arguments.
	/// </summary>
	/// <seealso cref="UltraCalcFunctionMultiply">UltraCalcFunctionMultiply Class</seealso>
	/// <seealso cref="IUltraCalcFunction">IUltraCalcFunction Interface</seealso>
	public class UltraCalcFunctionDivide: BuiltInFunctionBase
	{
		protected override UltraCalcValue Evaluate( UltraCalcNumberStack numberStack, int argumentCount ) 
		{
			// The top of the stack holds the right operand, so tos is the divisor and pos the
			// dividend; swapping these pops would invert every quotient.
			UltraCalcValue	tos = numberStack.Pop();
			UltraCalcValue  pos = numberStack.Pop();

			// When both arguments are errors, the left operand's error is passed on, and error
			// checks run before any numeric conversion.
			if ( pos.IsError )
				return new UltraCalcValue( pos.ToErrorValue() );

			if ( tos.IsError )
				return new UltraCalcValue( tos.ToErrorValue() );
        
			double argd1;
			double argd2;
			// If the divisor fails to convert, the dividend is never converted; either failure
			// yields a value error.
			if ( false == 
				tos.ToDouble( out argd2 ) || false == pos.ToDouble( out argd1 ) )
			{
				return new UltraCalcValue( new UltraCalcErrorValue( UltraCalcErrorCode.Value ) );
			}

			// Division by zero
			if ( Math.Abs( argd2 ) == 0 )
				return new UltraCalcValue( new UltraCalcErrorValue( UltraCalcErrorCode.DivisionByZero ) );

			// Both operands are doubles here, so 7 / 2 gives 3.5, not an integer quotient.
			return new UltraCalcValue( argd1 / argd2 );
		}
    
		/// <summary>
		/// Specifies the name of the function as it is refered to in the formulas - Divides the first argument by the second one.
		/// </summary>
		public override string Name
		{
			get { return "/"; }
		}
    
		/// <summary>
		/// Specifies the minimum number of arguments the function requires.
		/// </summary>
		public override int MinArgs
		{
			get { return 2; }
		}
    
		/// <summary>
		/// Specifies the maximum number of arguments the function allows.
		/// </summary>
		public override int MaxArgs
		{
			get { return 2; }
		}
	}
}
