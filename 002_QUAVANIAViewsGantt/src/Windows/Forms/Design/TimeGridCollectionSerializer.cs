using System.CodeDom;
using System.ComponentModel.Design.Serialization;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{ 
	/// <summary>
	/// Serializes time grid collections through the serializer for the collection's base type,
	/// adding a Clear call in front.
	/// </summary>
	internal class TimeGridCollectionSerializer : CodeDomSerializer
	{
		public override object Deserialize( IDesignerSerializationManager manager, object codeDomObject )
		{
			// The serializer of the collection's base type handles this; get it from the manager.
			CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(TimeGridCollection).BaseType, typeof(CodeDomSerializer));
			return baseSerializer.Deserialize(manager, codeDomObject);
		}

		public override object Serialize( IDesignerSerializationManager manager, object value ) 
		{
			object statements = ((CodeDomSerializer)manager.GetSerializer(typeof(TimeGridCollection).BaseType, typeof(CodeDomSerializer))).Serialize(manager, value);

			if (statements is CodeStatementCollection) 
			{
				CodeStatementCollection baseStatements = (CodeStatementCollection)statements;

				// Make sure the thing gets cleared before we add items
				CodeExpression gc = GetExpression(manager, value);
				if (gc != null)
				{
					CodeExpressionStatement clear = new CodeExpressionStatement(new CodeMethodInvokeExpression(gc, "Clear"));
					// Clear is inserted first so deserialization does not add items on top of
					// grids the collection already holds.
					baseStatements.Insert(0, clear);
				}
			}
			return statements;
		}
	}
}
