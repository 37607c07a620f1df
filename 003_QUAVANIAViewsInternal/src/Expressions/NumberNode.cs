namespace QUAVANIA.Views.Internal.Expressions
{
    using System;

    /// <summary>
    /// A numeric constant of an expression, held as a double.
    /// </summary>
    internal class NumberNode : ConstantNode {
        public NumberNode(double v) : base(v) {
        }
    }
}
