using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing.Design;

namespace Allabex.Core.WebViews.Utils
{
    public class CodeGenerate
    {
        /// <summary>
        /// This flag is not read by the static members of this class.
        /// </summary>
        public bool UseFullNamespace;
        /// <summary>
        /// Создание CodeCompileUnit интерфейса из которого доступны необходимые действия по генерации кода
        /// </summary>
        public static CodeCompileUnit GenerateCCU()
        {
            CodeCompileUnit ccu = new CodeCompileUnit();
            return ccu;
        }

        /// <summary>
        /// Создание указанного пространства имен с необходимыми export'ами
        /// </summary>
        public static CodeNamespace BuildNamespace(string NameSpaceName)
        {
            CodeNamespace nspace = new CodeNamespace();
            nspace.Name = NameSpaceName;
            nspace.Imports.Add(new CodeNamespaceImport("System"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Data"));
            nspace.Imports.Add(new CodeNamespaceImport("System.ComponentModel"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Collections.ObjectModel"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Drawing.Design"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Data.Linq.Mapping"));
            nspace.Imports.Add(new CodeNamespaceImport("System.Runtime.Serialization"));
            return nspace;
        }

        /// <summary>
        /// Построение класса для хранения настроек - атрибутов
        /// </summary>
        /// <param name="ClassName">Имя класса</param>
        /// <param name="BaseType">Базовый тип класса. Если не требуется, то BaseType = null</param>
        public static CodeTypeDeclaration BuildSettingClass(string ClassName, System.Type BaseType)
        {
            CodeTypeDeclaration classMe = new CodeTypeDeclaration();
            classMe.Name = ClassName;
            classMe.IsClass = true;
            classMe.Attributes = MemberAttributes.Public;
            // Passing null leaves the generated class with no base type.
            if (BaseType != null)
            {
                classMe.BaseTypes.Add(BaseType);
            }
            return classMe;
        }

        /// <summary>
        /// Построение конструктора по умолчанию
        /// </summary>
        public static CodeConstructor BuildClassConstructor()
        {
            CodeConstructor code = new CodeConstructor();
            code.Attributes = MemberAttributes.Public;
            return code;
        }

        /// <summary>
        /// Добавление атрибута для "name" класса
        /// </summary>
        /// <param name="Class">Класс к которому добавляется атрибут</param>
        /// <param name="AttributeName">Имя кастомного атрибута</param>
        /// <param name="AttrType">Тип конвертации атрибута</param>
        /// <param name="AttributeValue">Значение атрибута</param>
        public static void AddClassAtribute(CodeTypeDeclaration Class, string AttributeName, AttributeType AttrType, object AttributeValue)
        {
            switch (AttrType)
            {
                case AttributeType.Type:
                    // typeof is taken of the runtime type of the value, not of a Type passed in,
                    // so a null value throws NullReferenceException here.
                    Class.CustomAttributes.Add(new CodeAttributeDeclaration(AttributeName, new CodeAttributeArgument(new CodeTypeOfExpression(AttributeValue.GetType()))));
                    break;
                default:
                    Class.CustomAttributes.Add(new CodeAttributeDeclaration(AttributeName, new CodeAttributeArgument(new CodePrimitiveExpression(AttributeValue))));
                    break;
            }
        }
        /// <summary>
        /// Добавление атрибута для "name" свойства
        /// </summary>
        /// <param name="Property">Свойство к которому добавляется атрибут</param>
        /// <param name="AttributeName">Имя кастомного атрибута</param>
        /// <param name="AttrType">Тип конвертации атрибута</param>
        /// <param name="AttributeValue">Значение атрибута</param>
        public static void AddPropertyAtribute(CodeMemberProperty Property, string AttributeName, AttributeType AttrType, object AttributeValue)
        {
            switch (AttrType)
            {
                // The value names the editor type; the base type argument is always
                // typeof(UITypeEditor).
                case AttributeType.ReferEditor:
                    Property.CustomAttributes.Add(new CodeAttributeDeclaration(AttributeName, new CodeAttributeArgument(AttributeValue is System.Type ? new CodeTypeOfExpression((System.Type)AttributeValue) : new CodeTypeOfExpression(AttributeValue.ToString())),
                       new CodeAttributeArgument(new CodeTypeOfExpression(typeof(UITypeEditor)))));
                    break;
                case AttributeType.Type:
                    // As in AddClassAtribute, the value's own runtime type is used and a null
                    // value throws.
                    Property.CustomAttributes.Add(new CodeAttributeDeclaration(AttributeName, new CodeAttributeArgument(new CodeTypeOfExpression(AttributeValue.GetType()))));
                    break;
                default:
                    Property.CustomAttributes.Add(new CodeAttributeDeclaration(AttributeName, new CodeAttributeArgument(new CodePrimitiveExpression(AttributeValue))));
                    break;
            }
        }

        /// <summary>
        /// Получение настроек генератора кода. Сбор их в одном месте так как для работы разных методов может понадобиться разный
        /// набор опций. И это будет возвращать те опции, которые требуются
        /// </summary>
        public static CodeGeneratorOptions GetGeneratorOptions()
        {
            CodeGeneratorOptions cgo = new CodeGeneratorOptions();
            cgo.BlankLinesBetweenMembers = true;
            // "C" bracing puts each opening brace on its own line.
            cgo.BracingStyle = "C";
            cgo.ElseOnClosing = false;
            cgo.IndentString = "    ";

            return cgo;
        }

        /// <summary>
        /// Добавление "закрытого" члена класса (такого который используется в закрытых свойствах)
        /// </summary>
        /// <param name="Name">Имя закрытой переменной</param>
        /// <param name="Type">Тип закрытой переменной</param>
        public static CodeMemberField AddPrivateClassMember(string Name, string Type)
        {
            CodeMemberField cfield = new CodeMemberField(Type, Name);
            return cfield;
        }

        /// <summary>
        /// Добавление свойства класса на основе ранее добавленного "закрытого" члена класса
        /// </summary>
        /// <param name="Name">Имя свойства</param>
        /// <param name="Type">Тип свойства</param>
        public static CodeMemberProperty AddClassProperty(string Name, string Type)
        {
            CodeMemberProperty property = new CodeMemberProperty();
            property.Name = Name;
            property.Type = new CodeTypeReference(Type);
            // Public with Final makes the generated property non-virtual.
            property.Attributes = MemberAttributes.Public | MemberAttributes.Final;

            // The getter and setter refer to a field named "_" plus the property name, so the
            // matching field from AddPrivateClassMember must be created under that name. The
            // expression is emitted as written, so it is only valid in languages that accept
            // "this." syntax.
            CodeVariableReferenceExpression field = new CodeVariableReferenceExpression("this._" + Name);
            property.GetStatements.Add(new CodeMethodReturnStatement(field));
            property.SetStatements.Add(new CodeAssignStatement(new CodeVariableReferenceExpression("this._" + Name), new CodeVariableReferenceExpression("value")));
            return property;
        }

        public static CodeAttributeDeclaration GenerateAttribute(string AttrName, string strAttrArgs)
        {
            CodeAttributeDeclaration attr = new CodeAttributeDeclaration(AttrName);

            // Each comma-separated piece has the form Name=Value; a piece without '=' is a
            // positional argument's value, and an empty string gives no arguments. A comma inside
            // a value is never protected, so it splits that value. Example:
            // "Browsable=false,Order=3" gives two named arguments.
            string[] args = strAttrArgs.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string arg in args)
            {
                CodeAttributeArgument attrArg = new CodeAttributeArgument();
                string[] pair = arg.Split('=');
                attrArg.Name = pair.Length > 1 ? pair[0] : string.Empty;
                string strVal = pair[pair.Length > 1 ? 1 : 0];
                // An empty value (as in "Name=") leaves the argument's Value unset, but the
                // argument is still added below.
                if (!string.IsNullOrEmpty(strVal))
                {
                    bool val = true;
                    int iV = 0;
                    CodePrimitiveExpression primExpr = new CodePrimitiveExpression();
                    // Parsing order decides the emitted type: "true" becomes a bool, "42" an int,
                    // and anything else stays a string literal.
                    if (bool.TryParse(strVal, out val))
                        primExpr.Value = val;
                    else if (int.TryParse(strVal, out iV))
                        primExpr.Value = iV;
                    else
                        primExpr.Value = strVal;

                    attrArg.Value = primExpr;
                }

                attr.Arguments.Add(attrArg);
            }
            return attr;
        }
    }
}
