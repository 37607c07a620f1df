/*
 * Wraps a fixed value as an expression node: evaluation returns the stored value and reports this
 * node itself as the result node, and IsConstant is always true.
 */
namespace QUAVANIA.Views.Internal.Expressions
{
    using System;

    internal class ConstantNode : IEvaluationNode {
        public ConstantNode(object v) {
            value = v;
        }

        public object Eval(IEvaluationContext ctx, out IEvaluationNode resultNode) {
            resultNode = this;
            return value;
        }

        public bool IsConstant {
            get {
                return true;
            }
        }

        public Type NodeType {
            get {
                return value.GetType();
            }
        }

        public override string ToString() {
            return value.ToString();
        }

        private object value;

    }
}
