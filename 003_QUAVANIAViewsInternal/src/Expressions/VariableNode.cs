/*
 * Reads a named variable from the evaluation context on every Eval, so the node is never constant.
 * A null context, or a name the context cannot bind, raises FormatException.
 */
using System;

namespace QUAVANIA.Views.Internal.Expressions
{
	/// <summary>
	/// Node that represents a variable in the path
	/// </summary>
	internal class VariableNode : IEvaluationNode
	{
		public VariableNode (string name)
		{
			this._name = name;
		}

		public object Eval (IEvaluationContext context, out IEvaluationNode resultNode)
		{
			resultNode = this;
            object val;
            if (context == null || !context.GetVariableValue(Name, out val))
            {
                throw new FormatException("The variable '"+Name+"' cannot be bound !");
            }
			return val;
		}

		public bool IsConstant
		{
			get {return false;}
		}

        public string Name
        {
            get {return _name;}
        }

		public System.Type NodeType
		{
			get
			{
                return typeof(System.String);
			}
		}

        public override string ToString()
        {
            // Prints as v[name]; a variable x appears as v[x] inside the prefix dump from
            // OperatorNode.ToString.
            return "v["+Name+"]";
        }

		string _name;
    }
}
