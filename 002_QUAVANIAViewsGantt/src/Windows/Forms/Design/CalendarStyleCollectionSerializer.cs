/*
 * CodeDom serializer for CalendarViewBarStyleCollection. It hands both directions to the
 * serializer registered for the collection's base type. When serialization yields a statement
 * list, it puts a call to Clear on the collection at the front, so the generated code empties the
 * collection before the base serializer's statements add the items.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class CalendarStyleCollectionSerializer -

	internal class CalendarStyleCollectionSerializer: CodeDomSerializer
	{
		#region Interface Implementations

		#region CodeDomSerializer

		public override object Deserialize(IDesignerSerializationManager manager, object codeDomObject)
		{
			return
				((CodeDomSerializer)
				 manager.GetSerializer(typeof(CalendarViewBarStyleCollection).BaseType,
				                       typeof(CodeDomSerializer))).Deserialize(manager, codeDomObject);
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			object o =
				((CodeDomSerializer)
				 manager.GetSerializer(typeof(CalendarViewBarStyleCollection).BaseType,
				                       typeof(CodeDomSerializer))).Serialize(manager, value);
			// The Clear call is added only when the base result is a statement collection and
			// GetExpression has an expression for this value; otherwise the base output is
			// returned unchanged.
			if (o is CodeStatementCollection)
			{
				var statements = (CodeStatementCollection)o;
				var targetObject = this.GetExpression(manager, value);
				if (targetObject != null)
				{
					var es = new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "Clear"));
					statements.Insert(0, es);
				}
			}
			return o;
		}

		#endregion

		#endregion
	}

	#endregion
}
