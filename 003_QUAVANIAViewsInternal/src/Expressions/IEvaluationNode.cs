/*
 * An expression node that evaluates against a context, returning its value and handing back a node
 * through an out parameter.
 */
using System;

namespace QUAVANIA.Views.Internal.Expressions
{
	public interface IEvaluationNode
	{
		object Eval(IEvaluationContext context, out IEvaluationNode resultNode);

		bool IsConstant { get; }

		Type NodeType { get; }
	}
}
