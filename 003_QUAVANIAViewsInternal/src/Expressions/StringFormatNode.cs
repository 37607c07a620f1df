/*
 * Turns another node's value into text by composite formatting. A blank format becomes {0}, any
 * other is wrapped as {0:format}, and Eval formats with the provider the context picks for that
 * value.
 */
using System;

namespace QUAVANIA.Views.Internal.Expressions
{
	/// <summary>
	/// Node that formats the value of another node as a string
	/// </summary>
	internal class StringFormatNode : IEvaluationNode
	{
		public StringFormatNode(IEvaluationNode node, string format)
		{
			_node = node;
			// For example, "N2" becomes "{0:N2}".
			_format = (format == null || format.Length == 0) ? "{0}" : String.Concat("{0:", format, "}");
		}

		public object Eval (IEvaluationContext ctx, out IEvaluationNode resultNode)
		{
			object val = _node.Eval(ctx, out resultNode);
			return String.Format(ctx.GetFormatProvider(val), _format, val);
		}

		public bool IsConstant
		{
			get {return _node.IsConstant;}
		}

		public System.Type NodeType
		{
			get
			{
				return typeof(System.String);
			}
		}

		public override string ToString ()
		{
			try
			{
				return String.Format(_format, _node.ToString());
			}
			catch (System.FormatException)
			{
				// A format that does not suit the node's text gives an empty string here, while
				// Eval lets the exception propagate.
				return "";
			}
		}

		string _format;
		IEvaluationNode _node;
	}
}
