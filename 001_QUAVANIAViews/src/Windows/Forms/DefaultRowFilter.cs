/*
 * Decides whether a node passes a filter by evaluating a boolean expression against the node's
 * properties. Setting Filter parses the text first, so text that fails to parse throws and keeps
 * the previous filter and expression; FilterChanged is raised only after a successful parse.
 */
using System;
using QUAVANIA.Views.Internal.Expressions;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A row filter given as an expression over the properties of the nodes, such as
	/// "WorkComplete &lt; 1".
	/// </summary>
	public class DefaultRowFilter : IRowFilter
	{
		private string _filter;
		private Expression _expression;

		public event EventHandler FilterChanged;

		public DefaultRowFilter(string filter)
		{
			Filter = filter;
		}

		public string Filter
		{
			get { return _filter; }
			set
			{
				Expression expression = new Expression(value);
				expression.Parse();
				_filter = value;
				_expression = expression;
				if (FilterChanged != null)
					FilterChanged(this, EventArgs.Empty);
			}
		}

		public bool Accept(object node)
		{
			if (node == null)
				return false;
			// Null nodes, and format, cast or argument errors while evaluating, all count as
			// rejection rather than failing the caller.
			try
			{
				return _expression.EvalBoolean(new ObjectEvaluationContext(node));
			}
			catch (FormatException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}
	}
}
