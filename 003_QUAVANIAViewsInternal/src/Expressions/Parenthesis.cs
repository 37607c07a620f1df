/*
 * Wraps one node so an expression keeps its grouping. Evaluation, constancy and type all pass
 * straight through to the wrapped node; the only added behaviour is the brackets in ToString.
 */
using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Internal.Expressions
{
	/// <summary>
	/// Description : node to handle parenthesis
	/// </summary>
	internal class Parenthesis : IEvaluationNode
	{
		/**
		 * Creates a parenthesis node around the node passed in.
		 */
		public Parenthesis (IEvaluationNode n)
		{
            node = n;
		}

		public object Eval (IEvaluationContext context, out IEvaluationNode resultNode)
		{
            // resultNode comes from the inner node, so callers see the wrapped node rather than
            // this wrapper.
            return node.Eval(context, out resultNode);
		}

		public bool IsConstant
		{
            get
            {
                return node.IsConstant;
            }
		}

		public System.Type NodeType
		{
            get
            {
                return node.NodeType;
            }
        }

        public override string ToString()
        {
            return "(" + node.ToString() + ")";
        }

        internal IEvaluationNode node;
    }
}
