/*
 * Represents one binary operator in a parsed expression tree: a left and right operand node plus
 * an OperatorFunction that computes the result. Every OperatorFunction adds itself to a shared
 * static list when constructed, so the static instances below fill that list once and Find looks
 * operators up by symbol. Operands are filled through SetLeft, SetRight or SetUnaryLeft before
 * Eval, which hands both to the function; the function evaluates each one with GetOperandValue and
 * converts the values as needed.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Collections;

namespace QUAVANIA.Views.Internal.Expressions
{
	/// <summary>
	/// Internal node for operator evaluation : 
	/// </summary>
	internal class OperatorNode : IEvaluationNode
	{
		/// <summary>
		/// This must stay declared before the operator instances. Static initializers run in text
		/// order, and each OperatorFunction constructor adds itself here, so a later position would
		/// leave the list null during those calls.
		/// </summary>
		static private readonly ArrayList operatorFunctions = new ArrayList();
		static ResourceManager res = new ResourceManager(typeof(Expression));

		private OperatorFunction _function;
        private IEvaluationNode _left;
        private IEvaluationNode _right;

        #region Standard operators and functions instances
        /// <summary>
        /// Constructing each instance registers it for Find, and the number becomes its priority: ^
        /// and ! at 3, * / % at 5, + - at 6, ordering comparisons at 8, == != at 9, &amp;&amp; at
        /// 13 and || at 14.
        /// </summary>
        static private readonly OperatorFunction andOperator = new AndOperator(13);
        static private readonly OperatorFunction divide = new DivideOperator(5);
		static private readonly OperatorFunction equalOperator = new EqualOperator(9);
        static private readonly OperatorFunction greater = new GreaterThanOperator(8);
		static private readonly OperatorFunction greaterOrEqual = new GreaterOrEqualOperator(">=", 8);
        /// <summary>
        /// Shared placeholder that SetUnaryLeft puts in _left; IsUnarySet recognises unary use by
        /// this exact instance.
        /// </summary>
        static private readonly NumberNode leftNode = new NumberNode(0);
		static private readonly OperatorFunction lowerOrEqual = new LowerOrEqualOperator(8);
		static private readonly OperatorFunction lowerThan = new LowerThanOperator("<", 8);
        static private readonly OperatorFunction modulus = new ModulusOperator(5);
		static private readonly OperatorFunction multiply = new MultiplyOperator("*", 5);
		static private readonly OperatorFunction not = new NotOperator("!", 3);
		static private readonly OperatorFunction of10 =new MinusOperator("-", 6);
		static private readonly OperatorFunction of9 = new PlusOperator("+", 6);
		static private readonly OperatorFunction orOperator = new OrOperator("||", 14);
		static private readonly OperatorFunction pow = new PowOperator("^", 3);
		static private readonly OperatorFunction unEqualOperator = new UnEqualOperator("!=", 9);
        #endregion

        internal OperatorNode (OperatorFunction f)
		{
			_function = f;
		}

		public object Eval (IEvaluationContext context, out IEvaluationNode resultNode)
		{
			// Both operands must be present, even for unary use, which is why SetUnaryLeft
			// supplies a left node.
			if (_left == null || _right == null)
			{
				throw new FormatException("Cannot evaluate operator "+_function.name+" : an operand has a null value"); 
			}
			resultNode = this;
			return _function.Eval(_left, _right, context);
		}

		/// <summary>
		/// Linear scan in registration order with case-sensitive ordinal matching. The first
		/// function with an equal name wins, and an unknown symbol returns null.
		/// </summary>
		internal static OperatorFunction Find (string fun)
		{
			for (int i=0, l = operatorFunctions.Count; i<l; ++i)
			{
				OperatorFunction of = (OperatorFunction)operatorFunctions[i];
				if (of.name.Equals(fun))
				{
					return of;
				}
			}
			return null;
		}

		public bool IsConstant
		{
			get
			{
				// A missing right operand does not stop the node counting as constant, so only the
				// operands that are present decide.
				return _left.IsConstant && (_right==null || _right.IsConstant);
			}
		}

		public bool IsFilled
        {
			get
			{
                return _left != null && _right != null;
			}
		}

		public bool IsUnary
		{
			get
			{
				return _function.name == "-" || _function.name == "!";
			}
		}

		public bool IsUnarySet
		{
			get
			{
				// The object casts force a reference comparison, so only the shared leftNode marks
				// a node as unary, not an equal-looking node.
				return IsUnary && (object)_left == (object)leftNode;
			}
		}

		public System.Type NodeType
		{
			get
			{
				return typeof(System.Double);
			}
		}

		public int Priority
		{
			get
			{
				// A unary-set node reports 1 instead of its function's priority; for example, a
				// minus that would report 6 reports 1 after SetUnaryLeft.
				if (IsUnarySet)
				{
					return 1;
				}
				return _function.priority;
			}
		}

        /// <summary>
        /// Sets the left node
        /// </summary>
        /// <param name="b">Left node</param>
        public void SetLeft(IEvaluationNode b)
        {
            _left = b;
        }

        /// <summary>
        /// Sets the right node
        /// </summary>
        /// <param name="b">Right node</param>
        public void SetRight(IEvaluationNode b)
        {
            // An empty right slot is filled directly. Otherwise the call descends through operator
            // nodes along the right side to the first empty slot: with + whose right is *(x,
            // null), SetRight(y) gives *(x, y) under +. A filled non-operator right operand leaves
            // nowhere for b.
            if (_right == null)
            {
                _right = b;
            }
            else if (_right is OperatorNode)
            {
				((OperatorNode)_right).SetRight(b);
            }
            else
            {
                throw new FormatException("Error while parsing operator...");
            }
        }

		public void SetUnaryLeft ()
		{
			_left = leftNode;
		}

		public override string ToString()
		{
			// Output is in prefix form, such as +(a, b), with null standing for a missing operand.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(_function.name);
			sb.Append("(");
			if (_left == null)
			{
				sb.Append("null");
			}
			else
			{
				sb.Append(_left.ToString());
			}
			sb.Append(", ");
			if (_right == null)
			{
				sb.Append("null");
			}
			else
			{
				sb.Append(_right.ToString());
			}
			sb.Append(")");
			return sb.ToString();
		}

		public abstract class OperatorFunction
		{
			public string name;
			public int numparams = 2;
			public int priority;

			public OperatorFunction (string n, int p)
			{
				priority = p;
				name = n;
				// Registration happens in the base constructor, so every subclass instance joins
				// the list that Find searches.
				operatorFunctions.Add(this);
			}

			public abstract object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context);

			public object GetOperandValue (IEvaluationNode node, IEvaluationContext context)
			{
				IEvaluationNode resultNode;
				object val = node.Eval(context, out resultNode);
				// Rejecting null here lets InternalComparer and the Convert calls assume non-null
				// operands; the operand's own result node is discarded.
				if (val == null)
				{
                    throw new FormatException("Cannot evaluate operator " + name + " : an operand has a null value");
				}
				return val;
			}
		}

		private sealed class AndOperator : OperatorFunction
		{
			public AndOperator (int p) : base("&&", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Short-circuits: a false left side returns false without evaluating the right.
				// Convert.ToBoolean treats non-zero numbers as true and parses "True" or "false"
				// strings.
				if (!Convert.ToBoolean(GetOperandValue(left, context), CultureInfo.InvariantCulture))
				{
					return false;
				}
				return Convert.ToBoolean(GetOperandValue(right, context), CultureInfo.InvariantCulture);
			}
		}

		private sealed class DivideOperator : OperatorFunction
		{
			public DivideOperator (int p) : base("/", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = this.GetOperandValue(left, context);
				object obj2 = this.GetOperandValue(right, context);
				// This is floating-point division, so a zero divisor gives infinity or NaN instead
				// of throwing; for example, 7 / 2 gives 3.5.
				return Convert.ToDouble(obj1, CultureInfo.InvariantCulture) / Convert.ToDouble(obj2, CultureInfo.InvariantCulture);
			}
		}

		private sealed class EqualOperator : OperatorFunction
		{
			public EqualOperator (int p) : base("==", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object arg1 = GetOperandValue(left, context);
				object arg2 = GetOperandValue(right, context);
                // Because equality goes through InternalComparer, int 1 and double 1.0 are both
                // turned into double and compare equal.
                return InternalComparer.Instance.Compare(arg1, arg2) == 0;
			}
		}

		private sealed class GreaterOrEqualOperator : OperatorFunction
		{
			public GreaterOrEqualOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Defined as the negation of the shared lower-than operator, so it inherits that
				// operator's type coercion.
				return !((bool)lowerThan.Eval(left, right, context));
			}
		}

		private sealed class GreaterThanOperator : OperatorFunction
		{
			public GreaterThanOperator (int p) : base(">", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
                object arg1 = GetOperandValue(left, context);
                object arg2 = GetOperandValue(right, context);
                return InternalComparer.Instance.Compare(arg1, arg2) > 0;
			}
		}

        internal class InternalComparer : IComparer
		{
			public static readonly InternalComparer Instance = new InternalComparer();

            public int Compare (object a, object b)
            {
				// Values of the same type go straight to Comparer.Default, which needs them to be
				// IComparable. Mixed types are first brought to one type: string if either side is
				// a string, otherwise double if either is floating or decimal, otherwise Int64.
				if (a.GetType() != b.GetType())
				{
					if (a is string || b is string)
					{
						// The comparison then becomes textual: int 10 against string "9" compares
						// "10" with "9", so 10 sorts before 9.
						a = Convert.ToString(a, CultureInfo.InvariantCulture);
						b = Convert.ToString(b, CultureInfo.InvariantCulture);
					}
					else if (a is float || a is decimal || a is double || b is float  || b is decimal  || b is double)
					{
						a = Convert.ToDouble(a, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(b, CultureInfo.InvariantCulture);
					}
					else
					{
						// This covers integer and bool mixes; int 3 and long 3 both become 3L and
						// compare equal. A type that Convert cannot handle throws here.
						a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
						b = Convert.ToInt64(b, CultureInfo.InvariantCulture);
					}
				}
				return Comparer.Default.Compare(a, b);
            }
		}

		private sealed class LowerOrEqualOperator : OperatorFunction
		{
			public LowerOrEqualOperator (int p) : base("<=", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				return !((bool)greater.Eval(left, right, context));
			}
		}

		private sealed class LowerThanOperator : OperatorFunction
		{
			public LowerThanOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
                object arg1 = GetOperandValue(left, context);
                object arg2 = GetOperandValue(right, context);
                return InternalComparer.Instance.Compare(arg1, arg2) < 0;
			}
		}

		private sealed class MinusOperator : OperatorFunction
		{
			public MinusOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = GetOperandValue(left, context);
				object obj2 = GetOperandValue(right, context);
				// Date arithmetic is tried before the numeric fallback. DateTime minus DateTime
				// gives a TimeSpan, TimeSpan minus TimeSpan gives a TimeSpan, and DateTime minus
				// TimeSpan gives a DateTime.
				if (obj1 is DateTime && obj2 is DateTime)
				{
					DateTime t1 = (DateTime) obj1;
					DateTime t2 = (DateTime) obj2;
					return t1.Subtract(t2);
				}
				if (obj1 is TimeSpan && obj2 is TimeSpan)
				{
					TimeSpan t1 = (TimeSpan) obj1;
					TimeSpan t2 = (TimeSpan) obj2;
					return t1.Subtract(t2);
				}
				if (obj1 is DateTime && obj2 is TimeSpan)
				{
					DateTime t1 = (DateTime) obj1;
					TimeSpan t2 = (TimeSpan) obj2;
					return t1.Subtract(t2);
				}
				// Everything else is subtracted as double. A unary minus has the leftNode
				// placeholder, built from 0, as its left side, so -x evaluates that placeholder
				// minus x.
				return (Convert.ToDouble(obj1, CultureInfo.InvariantCulture) - Convert.ToDouble(obj2, CultureInfo.InvariantCulture));
			}
		}

		private sealed class ModulusOperator : OperatorFunction
		{
			public ModulusOperator (int p) : base("%", p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = this.GetOperandValue(left, context);
				object obj2 = this.GetOperandValue(right, context);
				// Both sides become Int64 first, with fractions rounded to the nearest even value:
				// 7.5 % 2 becomes 8 % 2, giving 0. A zero divisor throws DivideByZeroException.
				return Convert.ToInt64(obj1, CultureInfo.InvariantCulture) % Convert.ToInt64(obj2, CultureInfo.InvariantCulture);
			}
		}

		private sealed class MultiplyOperator : OperatorFunction
		{
			public MultiplyOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = GetOperandValue(left, context);
				object obj2 = GetOperandValue(right, context);
				return Convert.ToDouble(obj1, CultureInfo.InvariantCulture) * Convert.ToDouble(obj2, CultureInfo.InvariantCulture);
			}
		}

		private sealed class NotOperator : OperatorFunction
		{
			public NotOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Only the right operand is evaluated, so the placeholder on the left of a unary
				// not is never read.
				object operand = GetOperandValue(right, context);
				if (operand is bool)
				{
					return !(bool)operand;
				}
				else if (operand is string)
				{
					// A string counts as false only when it has no characters. Any other value is
					// converted to double and negated only when it equals zero.
					return ((string)operand).Length == 0;
				}
				return Convert.ToDouble(operand, CultureInfo.InvariantCulture) == 0.0;
			}
		}

		private sealed class OrOperator : OperatorFunction
		{
			public OrOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// The C# || short-circuits, so the right operand is evaluated only when the left
				// converts to false.
				return Convert.ToBoolean(GetOperandValue(left, context), CultureInfo.InvariantCulture) || Convert.ToBoolean(GetOperandValue(right, context), CultureInfo.InvariantCulture);
			}
		}

		private sealed class PlusOperator : OperatorFunction
		{
			public PlusOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = GetOperandValue(left, context);
				object obj2 = GetOperandValue(right, context);
				// If either side is a string, the result is a concatenation. The context converts
				// the other side to string, given that side's node; "n=" + 5 joins "n=" with the
				// context's text for 5.
				if (obj1 is string)
				{
					if (!(obj2 is string))
					{
						return ((string)obj1 + (string)context.ConvertTo(obj2, obj1.GetType(), right));
					}
					return ((string)obj1 + (string)obj2);
				}
				else if(obj2 is string)
				{
					if (!(obj1 is string))
					{
						return ((string)context.ConvertTo(obj1, obj2.GetType(), left)+(string)obj2);
					}
					return ((string)obj1 + (string)obj2);
				}
				// DateTime plus TimeSpan in either order gives a DateTime, and two TimeSpans give
				// their sum.
				if (obj1 is DateTime && obj2 is TimeSpan)
				{
					DateTime t = (DateTime) obj1;
					TimeSpan ts = (TimeSpan) obj2;
					return t.Add(ts);
				}
				if (obj1 is TimeSpan && obj2 is DateTime)
				{
					TimeSpan ts = (TimeSpan) obj1;
					DateTime t = (DateTime) obj2;
					return t.Add(ts);
				}
				if (obj1 is TimeSpan && obj2 is TimeSpan)
				{
					TimeSpan ts1 = (TimeSpan) obj1;
					TimeSpan ts2 = (TimeSpan) obj2;
					return ts1.Add(ts2);
				}
				// Remaining operands are added as doubles, so 2 + 3 returns 5.0 as a double rather
				// than an int.
				return Convert.ToDouble(obj1, CultureInfo.InvariantCulture) + Convert.ToDouble(obj2, CultureInfo.InvariantCulture);
			}
		}

		private sealed class PowOperator : OperatorFunction
		{
			public PowOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object obj1 = GetOperandValue(left, context);
				object obj2 = GetOperandValue(right, context);
				// Both sides go through double; 2 ^ 10 gives 1024.0.
				return Math.Pow(Convert.ToDouble(obj1, CultureInfo.InvariantCulture), Convert.ToDouble(obj2, CultureInfo.InvariantCulture));
			}
		}

		private sealed class UnEqualOperator : OperatorFunction
		{
			public UnEqualOperator (string n, int p) : base(n, p)
			{
			}

			public override object Eval (IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object arg1 = GetOperandValue(left, context);
				object arg2 = GetOperandValue(right, context);
                // Shares the coercion used by ==, so int 1 and double 1.0 are not unequal.
                return InternalComparer.Instance.Compare(arg1, arg2) != 0;
			}
		}

    }
}
