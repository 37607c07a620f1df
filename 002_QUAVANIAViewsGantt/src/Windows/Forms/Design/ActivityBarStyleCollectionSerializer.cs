using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.ComponentModel.Design;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	/// <summary>
	/// CodeGenerator for BarStyle collection.
	/// </summary>
	internal class ActivityBarStyleCollectionSerializer : CodeDomSerializer
	{


		
		/// <summary>
		/// Hands the work to the serializer of the base collection type, which can deserialize the
		/// AddRange statement this class writes.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeDomObject)
		{
			// PRB: if we use base.GetBestConstructor(codeDomObject, typeof(ActivityBarStyleCollection))
			// we return the parameterless constructor, preventing the serializer to deserialize the collection
			Type t = typeof(ActivityBarStyleCollection).BaseType;
			return ((CodeDomSerializer)manager.GetSerializer(t, typeof(CodeDomSerializer))).Deserialize(manager, codeDomObject);
		}

		
		/// <summary>
		/// Writes code in this order: PercentCursor assignments, then Clear, then one AddRange with
		/// all styles.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection statements = (CodeStatementCollection) new CodeStatementCollection();

			// Collect all the expressions inside of the collection.  We will
			// use these expressions to populate the array items.
			//
			ActivityBarStyleCollection col = (ActivityBarStyleCollection)value;
			ArrayList items = new ArrayList(col.Count);
			int toPropertyCursorSetup = 0;
			
		

			foreach(ActivityBarStyle style in col)
			{
				CodeExpression expr = SerializeToExpression(manager, style);
				if (expr != null)
				{
					// PercentCursor is written as a reference to the static GanttSheet field, not
					// a copy, so the loaded style points at that shared instance.
					if (style.ToPropertyCursor == GanttSheet.PercentCursor)
					{
						CodeExpression propertyReference = new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(GanttSheet)), "PercentCursor");
						CodeStatement assign = new CodeAssignStatement(new CodePropertyReferenceExpression(expr, "ToPropertyCursor"), propertyReference);
						
						toPropertyCursorSetup++;
						statements.Add(assign);
					}
					items.Add(expr);
				}
			}
		
			// Now create a method invoke that will set the items into the collection.
			//
			// Get the reference expression for the collection.
			//
			CodeExpression collection = SerializeToReferenceExpression(manager, value);

			// Only add the statement if we have items to add.
			//
			if (items.Count > 0)
			{
				CodeArrayCreateExpression targets = new CodeArrayCreateExpression();
				targets.CreateType = new CodeTypeReference(typeof(ActivityBarStyle));

				foreach(CodeExpression expr in items)
					targets.Initializers.Add(expr);

				CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression();
				invoke.Method = new CodeMethodReferenceExpression(collection, "AddRange");
				invoke.Parameters.Add(targets);

				statements.Add(new CodeExpressionStatement(invoke));
			}

							
			// Clear the collection
			if (collection != null)
			{
				CodeExpressionStatement clearInvoke = new CodeExpressionStatement(
						new CodeMethodInvokeExpression(collection, "Clear", new CodeExpression[]{}));
				// Clear goes after the cursor assignments but before AddRange, so AddRange fills a
				// collection that Clear has emptied.
				statements.Insert(toPropertyCursorSetup, clearInvoke);
			}
			return statements;
		}
	}
}
