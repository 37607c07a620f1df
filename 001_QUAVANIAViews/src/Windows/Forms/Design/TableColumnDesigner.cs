/*
 * Connects table columns to the Windows Forms designer. One part supplies the collection editor
 * used to add and edit columns, and another lets the code serializer build each column from its
 * parameterless constructor. A third part writes the column collection through the serializer of
 * the collection's base type, with a leading Clear() call so the designer-generated code rebuilds
 * the collection from scratch.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.CodeDom;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Resources;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Windows.Forms.Design
{
    /// <summary>
    /// Collection editor for the column list; the type it receives is the collection type being
    /// edited.
    /// </summary>
    internal class TableColumnCollectionEditor : CollectionEditor
    {
        public TableColumnCollectionEditor(Type type) : base(type)
        {
        }

        /// <exclude/>
        protected override Type CreateCollectionItemType()
        {
            return typeof(TableColumn);
        }

        /// <exclude/>
        protected override Type[] CreateNewItemTypes()
        {
            // Decides which column kinds the editor's Add button can create; a new kind must be
            // listed here to be offered.
            return new Type[] { typeof(TableColumn), typeof(TreeColumn), typeof(ImageTableColumn) };
        }
    }

    class TableColumnConverter : TypeConverter
    {
        /// <exclude/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return (destType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destType));
        }

        /// <exclude/>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(InstanceDescriptor))
            {
                // Looks up the parameterless constructor on the value's runtime type, so each
                // subclass is created as itself rather than as the base column.
                ConstructorInfo ctor = (ConstructorInfo)value.GetType().GetConstructor(new Type[0]);
                // With isComplete set to false, the serializer still emits assignments for the
                // column's properties after the constructor call.
                return new InstanceDescriptor(ctor, null, false);
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }

    class TableColumnDesigner : FilterCutCopyPasteDeleteDesigner
    {
    }

    class TableColumnsSerializer : CodeDomSerializer
    {
        /// <exclude/>
        public override object Deserialize(IDesignerSerializationManager manager, object codeDomObject)
        {
            // Reads code back through the serializer registered for the collection's base type, so
            // no custom parsing happens here.
            return ((CodeDomSerializer)manager.GetSerializer(typeof(TableColumnCollection).BaseType, typeof(CodeDomSerializer))).Deserialize(manager, codeDomObject);
        }

        /// <exclude/>
        public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
        {
            object result = ((CodeDomSerializer)manager.GetSerializer(typeof(TableColumnCollection).BaseType, typeof(CodeDomSerializer))).Serialize(manager, value);
            if (result is CodeStatementCollection)
            {
                CodeStatementCollection statementCollection = (CodeStatementCollection)result;
                CodeExpression chartExpression = GetExpression(manager, value);
                if (chartExpression != null)
                {
                    // A Clear() call at index 0 empties the collection before the re-added items,
                    // so reloading does not duplicate existing columns.
                    CodeExpressionStatement clearCall = new CodeExpressionStatement(new CodeMethodInvokeExpression(chartExpression, "Clear"));
                    statementCollection.Insert(0, clearCall);
                }
            }
            return result;
        }
    }
}
