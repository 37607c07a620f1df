/*
 * Evaluates a conditional expression node. The condition node is evaluated first, and its value
 * picks which of two child nodes supplies the result and the reported result node. The three
 * children are set through the setters before Eval or ToString is used, and ToString renders them
 * as cond?true:false.
 */
namespace QUAVANIA.Views.Internal.Expressions
{
    using System;

    internal class ConditionNode : IEvaluationNode {
        public object Eval(IEvaluationContext context, out IEvaluationNode resultNode) {

            object v = condition.Eval(context, out resultNode);
            try {
            // A null condition value counts as false; otherwise Convert.ToBoolean decides, so a
            // nonzero number or the string "True" selects the true branch.
            if ((v != null) && Convert.ToBoolean(v)) {
                return ifTrue.Eval(context, out resultNode);
            }
            else {
                return ifFalse.Eval(context, out resultNode);
            }
            }
            catch (FormatException) {
                // A value that Convert.ToBoolean cannot parse, such as the string "yes", is
                // treated as false.
                return ifFalse.Eval(context, out resultNode);
            }
        }

        public bool IsConstant {
            get {
                return false;
            }
        }

        public Type NodeType {
            get {
                return ifTrue.GetType();
            }
        }

        public void SetCondition(IEvaluationNode n) {
            condition = n;
        }

        public void SetFalse(IEvaluationNode n) {
            ifFalse = n;
        }

        public void SetTrue(IEvaluationNode n) {
            ifTrue = n;
        }

        public override string ToString() {
            if (condition != null) {
                return condition.ToString() + "?" + ifTrue.ToString() + ":" + ifFalse.ToString();
            }
            else {
                return "null";
            }
        }

        private IEvaluationNode condition;
        private IEvaluationNode ifFalse;
        private IEvaluationNode ifTrue;
    }
}
