/*
 * Reads and writes a Gantt data model as an XML document whose schedule root holds model-level
 * property elements, then resources, activities, constraints and reservations sections.
 * Deserialize loads the whole input into an XmlDocument, creates a Context, and reads the sections
 * in that fixed order, because constraints and reservations look up activities and resources by ID
 * in that context. The arrays are added to the model's collections only at the very end.
 * Serialization mirrors this: each element is built through the same Context, which records what
 * was written and converts values to and from strings. Each section may begin with a properties
 * element that declares custom property types, and these declarations are read before the items so
 * that item values have descriptors to bind to. The component also gives models a FileName
 * extender property; setting it loads that file into the model, and while BeginInit is active the
 * load waits until EndInit.
 */
namespace QUAVANIA.Views.Gantt.Data {

	using System;
	using System.ComponentModel;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using System.Diagnostics;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Reflection;
	using System.Security;
	using System.Security.Permissions;
	#region Serialization
	/// <summary>
	/// Enables to serialize and deserialize the content of a Gantt data model to XML.
	/// </summary>
	[
	Description("Enables to serialize and deserialize the content of a Gantt data model to XML"), 
	ProvideProperty("FileName", typeof(IGanttModel)),
	SecurityPermission(SecurityAction.Assert, Unrestricted=true)
	]
	public class GanttModelXmlSerializer : MarshalByValueComponent, IExtenderProvider, ISupportInitialize {
	
		#region Events
	
		/// <summary>
		/// Occurs during deserialization for each XML element deserialized.
		/// </summary>
		[Description("Occurs during deserialization for each XML element deserialized.")]
		public event XmlElementSerializedEventHandler XmlElementDeserialized;
		/// <summary>
		/// Occurs during serialization for each XML element serialized.
		/// </summary>
		[Description("Occurs during serialization for each XML element serialized.")]
		public event XmlElementSerializedEventHandler XmlElementSerialized;
	
		#endregion
			
		#region Constants
		
		/// <summary>
		/// Default pattern for DateTime values passed to XmlConvert: day and month without leading
		/// zeros, a four-digit year, then hour on a 24-hour clock, minute and second, also
		/// unpadded. Each Context copies it when created, and an activities element's dateFormat
		/// attribute can replace it for one read.
		/// </summary>
		private const string DefaultDateFormat = "d-M-yyyy H:m:s";
		/// <summary>
		/// InitializeDocument writes these into the desc element, the title element and the version
		/// attribute of the schedule root. No reader in this class reads them back.
		/// </summary>
		private const string DefaultDescription = "QUAVANIA Views Scheduling Data Exchange Language";
		private const string DefaultTitle = "Scheduling Data";
		private const string DefaultVersion = "5.5";
		
		#endregion
		
		#region Static fields
		
		/// <summary>
		/// Names of the properties declared by each item interface itself.
		/// GetSerializableProperties skips these names, so only extra properties are written as
		/// property child elements, while the interface values travel as XML attributes. The sets
		/// are static and shared by every serializer instance.
		/// </summary>
		private static Internal.Collections.HashSet _ActivityBaseAttributes = new Internal.Collections.HashSet();
		private static Internal.Collections.HashSet _ConstraintBaseAttributes = new Internal.Collections.HashSet();
		private static Internal.Collections.HashSet _ModelBaseAttributes = new Internal.Collections.HashSet();
		private static Internal.Collections.HashSet _ReservationBaseAttributes = new Internal.Collections.HashSet();
		private static Internal.Collections.HashSet _ResourceBaseAttributes = new Internal.Collections.HashSet();
		
		#endregion
		
		#region Static constructors
		
		/// <summary>
		/// Fills the exclusion sets once per AppDomain. Milestone and WorkComplete are taken out of
		/// the activity set and Units out of the reservation set, so those three are not excluded.
		/// When they are writable and serializable, they are written as property elements, because
		/// SerializeActivity and SerializeReservation write no attributes for them. Reading accepts
		/// both forms.
		/// </summary>
		static GanttModelXmlSerializer() {
			InitBaseProperties(_ModelBaseAttributes, typeof(IGanttModel));
			InitBaseProperties(_ResourceBaseAttributes, typeof(IResource));
			InitBaseProperties(_ActivityBaseAttributes, typeof(IActivity));
			_ActivityBaseAttributes.Remove("Milestone");
			_ActivityBaseAttributes.Remove("WorkComplete");
			InitBaseProperties(_ConstraintBaseAttributes, typeof(IConstraint));
			InitBaseProperties(_ReservationBaseAttributes, typeof(IReservation));
			_ReservationBaseAttributes.Remove("Units");
		}
		
		#endregion
		
		#region Inner class Context

		/// <summary>
		/// The context used by the GanttModelXmlSerializer class.
		/// </summary>
		public class Context {
		
			#region Fields
			
			/// <summary>
			/// Maps an ID to an activity. When deserializing, the key is the ID found in the file,
			/// so constraints and reservations still resolve even after the activity was renamed to
			/// avoid a clash. When serializing, the key is the activity's own ID and records that
			/// the activity was already written.
			/// </summary>
			private Hashtable _activityIDs = new Hashtable();
			/// <summary>
			/// Keyed by the ID actually assigned to each activity created in this pass.
			/// GetNewActivityID checks this table so it never reuses an ID handed out earlier in
			/// the same document, even though none of these activities are in the model yet.
			/// </summary>
			private Hashtable _activityNewIDs = new Hashtable();
			private bool _autoMilestone = false;
			/// <summary>
			/// One descriptor context reused for every TypeConverter call. SetValues is called
			/// before each use and ResetValues after it, so the context holds no instance between
			/// calls.
			/// </summary>
			private InternalDescriptorContext _converterContext = null;
			private string _dateFormat;
			/// <summary>
			/// A single event-args object shared by every event this context raises. Each raise
			/// overwrites its values through SetValues, so a handler must read it during its own
			/// call and not keep it.
			/// </summary>
			private XmlElementSerializedEventArgs _event = new XmlElementSerializedEventArgs();
			private IGanttModel _model;
			/// <summary>
			/// These two tables do for resources what the two activity tables do for activities.
			/// </summary>
			private Hashtable _resourceIDs = new Hashtable();
			private Hashtable _resourceNewIDs = new Hashtable();
			/// <summary>
			/// Per-Context cache from a runtime type to its table of serializable properties keyed
			/// by XML name. GetSerializableProperties fills it lazily, and
			/// InvalidateSerializableProperties drops the entry for a type once a custom property
			/// has been added.
			/// </summary>
			private Hashtable _serializableProperties = new Hashtable();

			#endregion
			
			#region Constructors

			/// <summary>
			/// Initializes a new instance of the Context class.
			/// </summary>
			/// <param name="serializer">The serializer using the context.</param>
			/// <param name="model">The model of the context.</param>
			public Context(GanttModelXmlSerializer serializer, IGanttModel model) {
				// Copies the serializer's settings. A later change on the serializer therefore
				// does not affect a context already in use, and a dateFormat read from a file
				// changes only this context.
				_model = model;
				_dateFormat = serializer.DateFormat;
				_autoMilestone = serializer.AutoMilestone;
			}

			#endregion
			
			#region Methods

			/// <summary>
			/// Serialization path: records an activity under its own ID, so it is written only once
			/// and so the constraint writer can check that both ends were written.
			/// </summary>
			internal void AddActivity(IActivity activity) {
				_activityIDs[activity.ID] = activity;
			}

			/// <summary>
			/// Deserialization path: the ID from the file stays the lookup key for references, and
			/// the possibly renamed ID is reserved in the new-ID table. For example, file ID A
			/// clashing with the model becomes A(1), and references to A still reach this activity.
			/// </summary>
			internal void AddActivity(string oldId, IActivity activity) {
				_activityIDs[oldId] = activity;
				_activityNewIDs[activity.ID] = activity;
			}

			/// <summary>
			/// Serialization path for resources, with the same role as AddActivity(activity).
			/// </summary>
			internal void AddResource(IResource resource) {
				_resourceIDs[resource.ID] = resource;
			}

			/// <summary>
			/// Deserialization path for resources: the ID from the file is the lookup key, and the
			/// assigned ID is reserved against reuse in this pass.
			/// </summary>
			internal void AddResource(string id, IResource resource) {
				_resourceIDs[id] = resource;
				_resourceNewIDs[resource.ID] = resource;
			}

			/// <summary>
			/// The test is by ID, not by reference, so two different activities that share an ID
			/// count as the same one and only the first is written.
			/// </summary>
			internal bool Contains(IActivity activity) {
				return _activityIDs.Contains(activity.ID);
			}

			internal bool Contains(IResource resource) {
				return _resourceIDs.Contains(resource.ID);
			}
			
			/// <summary>
			/// Parses the primitive and framework types that XML Schema covers, using XmlConvert's
			/// culture-independent forms. DateTime uses this context's current DateFormat. Any
			/// other type returns null so the caller can fall back to the property's TypeConverter.
			/// Malformed text makes XmlConvert throw rather than return null.
			/// </summary>
			internal object ConvertFromString(string value, Type type) {
				if (type == typeof(string)) {
					return value;
				}
				// Only these three exact spellings are recognised; any other text, including a
				// misspelling, becomes StartToStart. This matches ConvertToString, which writes
				// Start-Start for that case.
				if (type == typeof(ConstraintType)) {
					if (value == "End-End") {
						return ConstraintType.EndToEnd;
					}
					else if (value == "End-Start") {
						return ConstraintType.EndToStart;
					}
					else if (value == "Start-End") {
						return ConstraintType.StartToEnd;
					}
					return ConstraintType.StartToStart;
				}
				if (type == typeof(Guid)) {
					return XmlConvert.ToGuid(value);
				}
				// The format must match exactly as written, so a file written under a different
				// pattern parses only if its activities element announced that pattern through
				// dateFormat.
				if (type == typeof(DateTime)) {
					return XmlConvert.ToDateTime(value, DateFormat);
				}
				if (type == typeof(TimeSpan)) {
					return XmlConvert.ToTimeSpan(value);
				}
				if (type == typeof(double)) {
					return XmlConvert.ToDouble(value);
				}
				// A float is read through double and then narrowed. A value beyond float range
				// becomes infinity instead of failing, and extra digits are rounded away.
				if (type == typeof(float)) {
					return (float)XmlConvert.ToDouble(value);
				}
				if (type == typeof(ulong)) {
					return XmlConvert.ToUInt64(value);
				}
				if (type == typeof(uint)) {
					return XmlConvert.ToUInt32(value);
				}
				if (type == typeof(ushort)) {
					return XmlConvert.ToUInt16(value);
				}
				if (type == typeof(byte)) {
					return XmlConvert.ToByte(value);
				}
				if (type == typeof(long )) {
					return XmlConvert.ToInt64(value);
				}
				if (type == typeof(int )) {
					return XmlConvert.ToInt32(value);
				}
				if (type == typeof(short )) {
					return XmlConvert.ToInt16(value);
				}
				if (type == typeof(sbyte)) {
					return XmlConvert.ToSByte(value);
				}
				if (type == typeof(decimal)) {
					return XmlConvert.ToDecimal(value);
				}
				if (type == typeof(char)) {
					return XmlConvert.ToChar(value);
				}
				if (type == typeof(bool)) {
					return XmlConvert.ToBoolean(value);
				}
				return null;
			}

			/// <summary>
			/// Tries the built-in conversions first. Only when they return null does it ask the
			/// property's TypeConverter, giving it a descriptor context set to the target instance
			/// and property and using the invariant culture. If no route converts from string, it
			/// returns null and DeserializeXmlProperty leaves the property unchanged.
			/// </summary>
			internal object ConvertFromString(string value, object instance, PropertyDescriptor pd) {
				object obj = ConvertFromString(value, pd.PropertyType);
				if (obj == null) {
					TypeConverter converter = pd.Converter;
					if (converter == null) {
						return obj;
					}
					if (_converterContext == null) {
						_converterContext = new InternalDescriptorContext(instance, pd);
					}
					else {
						_converterContext.SetValues(instance, pd);
					}
					// The finally clears the shared descriptor context even when the converter
					// throws, so the context does not keep the instance alive.
					try {
						if (converter.CanConvertFrom(_converterContext, typeof(string))) {
							obj = converter.ConvertFromString(_converterContext, CultureInfo.InvariantCulture, value);
						}
					}
					finally {
						_converterContext.ResetValues();
					}
				}
				return obj;
			}
			
			/// <summary>
			/// Turns the type names that ConvertToXmlType writes, plus other XML Schema names, back
			/// into CLR types. The match is case-sensitive: ConvertToXmlType writes capitalised
			/// names such as Boolean, Double and Float, and those are what appear here. Names it
			/// cannot map give null.
			/// </summary>
			private Type ConvertFromXmlType(string type) {
				switch (type) {
					case "anyURI":
						return typeof(Uri);
					case "hexBinary":
					case "base64Binary":
						return typeof(byte[]);
					case "Boolean":
						return typeof(bool);
					// Byte maps to sbyte and unsignedByte maps to byte, which mirrors the reverse
					// table in ConvertToXmlType.
					case "Byte":
						return typeof(sbyte);
					case "gMonthDay":
					case "gDay":
					case "time":
					case "Date":
					case "gYear":
					case "month":
					case "gYearMonth":
					case "timePeriod":
					case "dateTime":
						return typeof(DateTime);
					case "integer":
					case "decimal":
					case "negativeInteger":
					case "positiveInteger":
					case "nonNegativeInteger":
					case "nonPositiveInteger":
						return typeof(decimal);
					case "Double":
						return typeof(double);
					case "duration":
						return typeof(TimeSpan);
					case "IDREFS":
					case "NMTOKENS":
					case "ENTITIES":
						return typeof(string[]);
					case "NCName":
					case "string":
					case "ENTITY":
					case "NMTOKEN":
					case "Name":
					case "IDREF":
					case "token":
					case "language":
					case "NOTATION":
					case "ID":
					case "normalizedString":
						return typeof(string);
					case "Float":
						return typeof(float);
					case "int":
						return typeof(int);
					case "long":
						return typeof(long);
					case "QName":
						return typeof(XmlQualifiedName);
					case "short":
						return typeof(short);
					case "unsignedByte":
						return typeof(byte);
					case "unsignedInt":
						return typeof(uint);
					case "unsignedLong":
						return typeof(ulong);
					case "unsignedShort":
						return typeof(ushort);
					// Any other name is looked up as a type name, and only a value type is
					// returned. A reference type or an unknown name gives null, and
					// DeserializeXmlPropertyDescriptors then tries to match it against an existing
					// property of the same name.
					default :
						Type t = Type.GetType(type, false);
						return ((t != null) && t.IsValueType) ? t : null;
				}
			}

			/// <summary>
			/// Inverse of ConvertFromString(string, Type). It handles the same set of types, writes
			/// them with XmlConvert in invariant form, and writes DateTime with the current
			/// DateFormat. It returns null for other types, and also for a null instance, because
			/// every type test fails on null.
			/// </summary>
			internal string ConvertToString(object instance) {
				if (instance is string) {
					return (string)instance;
				}
				if (instance is ConstraintType) {
					// Any value outside the three explicit cases is written as Start-Start, and
					// that includes StartToStart itself.
					switch ((ConstraintType)instance) {
						case ConstraintType.StartToEnd :
							return "Start-End";
						case ConstraintType.EndToStart :
							return "End-Start";
						case ConstraintType.EndToEnd:
							return "End-End";
						default :
							return "Start-Start";
					}
				}
				if (instance is Guid) {
					return XmlConvert.ToString((Guid)instance);
				}
				if (instance is DateTime) {
					return XmlConvert.ToString((DateTime)instance, DateFormat);
				}
				if (instance is TimeSpan) {
					return XmlConvert.ToString((TimeSpan)instance);
				}
				if (instance is double) {
					return XmlConvert.ToString((double)instance);
				}
				if (instance is float) {
					return XmlConvert.ToString((float)instance);
				}
				if (instance is ulong) {
					return XmlConvert.ToString((ulong)instance);
				}
				if (instance is uint) {
					return XmlConvert.ToString((uint)instance);
				}
				if (instance is ushort) {
					return XmlConvert.ToString((ushort)instance);
				}
				if (instance is byte) {
					return XmlConvert.ToString((byte)instance);
				}
				if (instance is long) {
					return XmlConvert.ToString((long)instance);
				}
				if (instance is int) {
					return XmlConvert.ToString((int)instance);
				}
				if (instance is short) {
					return XmlConvert.ToString((short)instance);
				}
				if (instance is sbyte) {
					return XmlConvert.ToString((sbyte)instance);
				}
				if (instance is decimal) {
					return XmlConvert.ToString((decimal)instance);
				}
				if (instance is char) {
					return XmlConvert.ToString((char)instance);
				}
				if (instance is bool) {
					return XmlConvert.ToString((bool)instance);
				}
				return null;
			}

			/// <summary>
			/// Reads the property's current value from the instance and converts it. The instance
			/// is passed on so that a TypeConverter can see it through the descriptor context.
			/// </summary>
			internal string ConvertToString(object instance, PropertyDescriptor pd) {
				object obj = pd.GetValue(instance);
				return ConvertToString(instance, obj, pd);
			}

			/// <summary>
			/// Tries the built-in table first. For any other type it asks the property's
			/// TypeConverter, with the invariant culture, through the shared descriptor context,
			/// which the finally clears again.
			/// </summary>
			internal string ConvertToString(object instance, object value, PropertyDescriptor pd) {
				string str = ConvertToString(value);
				if (str == null) {
					TypeConverter converter = pd.Converter;
					if (converter != null) {
						if (_converterContext == null) {
							_converterContext = new InternalDescriptorContext(instance, pd);
						}
						else {
							_converterContext.SetValues(instance, pd);
						}
						try {
							if (converter.CanConvertTo(_converterContext, typeof(string))) {
								str = converter.ConvertToString(_converterContext, CultureInfo.InvariantCulture, value);
							}
						}
						finally {
							_converterContext.ResetValues();
						}
					}
					if (str == null) {
						return str.ToString();
					}
				}
				return str;
			}
		
			/// <summary>
			/// Names a property type for the type attribute of a property declaration. Known
			/// framework types get an XML Schema style name, and any other type is written by its
			/// assembly-qualified name. ConvertFromXmlType accepts such a name back only for value
			/// types. For example, Int32 is written as int and read back as int.
			/// </summary>
			private string ConvertToXmlType(Type type) {
				switch (type.FullName) {
					case "System.Uri" :
						return "anyURI";
					case "System.Byte[]" :
						return "hexBinary";
					case "System.Boolean" :
						return "Boolean";
					case "System.SByte":
						return "Byte";
					case "System.DateTime":
						return "dateTime";
					case "System.Decimal":
						return "decimal";
					case "System.Double":
						return "Double";
					case "System.TimeSpan":
						return "duration";
					// String arrays are written as ENTITIES, one of the three names that
					// ConvertFromXmlType maps back to string[]. Byte arrays are written as
					// hexBinary and read back as byte[].
					case "System.String[]":
						return "ENTITIES";
					case "System.String":
						return "string";
					case "System.Single":
						return "Float";
					case "System.Int32":
						return "int";
					case "System.Int64":
						return "long";
					case "System.Xml.XmlQualifiedName":
						return "QName";
					case "System.Int16":
						return "short";
					case "System.Byte":
						return "unsignedByte";
					case "System.UInt16":
						return "unsignedShort";
					case "System.UInt32":
						return "unsignedInt";
					case "System.UInt64":
						return "unsignedLong";
				}
				return type.AssemblyQualifiedName;
			}

			/// <summary>
			/// Creates a new instance of IActivity.
			/// </summary>
			/// <param name="id">The ID for the activity.</param>
			/// <returns>The activity that was created.</returns>
			protected virtual IActivity CreateActivity(string id) {
				// The model creates the instance, so it has the model's own activity type, but it
				// is not added to any model collection here; Deserialize adds the top-level ones
				// at the end. CreateFakeObject passes a null ID to create placeholder activities.
				IActivity activity = this._model.NewActivity();
				activity.ID = id;
				return activity;
			}

			/// <summary>
			/// Creates a new instance of IConstraint.
			/// </summary>
			/// <param name="fromActivity">The 'from' activity.</param>
			/// <param name="toActivity">The 'to' activity.</param>
			/// <param name="type">The type of constraint.</param>
			/// <returns>The constraint that was created.</returns>
			public virtual IConstraint CreateConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type) {
				// The model builds the constraint from endpoints that are already resolved. It is
				// not added to the model's constraint collection here.
				return this._model.NewConstraint(fromActivity, toActivity, type);
			}

			/// <summary>
			/// Builds a throwaway item of the requested interface so its property descriptors,
			/// including custom ones registered on the model, can be read or extended.
			/// IsAssignableFrom is true when type is the interface itself, which is how the
			/// typeof(IActivity) style callers reach each branch. For any other type it returns
			/// null, and the callers then do nothing.
			/// </summary>
			private object CreateFakeObject(Type type) {
				if (type.IsAssignableFrom(typeof(IActivity))) {
					return this.CreateActivity(null);
				}
				if (type.IsAssignableFrom(typeof(IResource))) {
					return this.CreateResource(null);
				}
				if (type.IsAssignableFrom(typeof(IConstraint))) {
					IActivity fromActivity = this.CreateActivity(null);
					IActivity toActivity = this.CreateActivity(null);
					// A constraint needs two endpoints, so two placeholder activities with null
					// IDs are created. The constraint type chosen here has no effect on the
					// descriptors.
					return this.CreateConstraint(fromActivity, toActivity, ConstraintType.EndToStart);
				}
				if (type.IsAssignableFrom(typeof(IReservation))) {
					IActivity activity = this.CreateActivity(null);
					IResource resource = this.CreateResource(null);
					return this.CreateReservation(activity, resource);
				}
				return null;
			}

			/// <summary>
			/// Creates a new instance of IReservation.
			/// </summary>
			/// <param name="activity">The activity.</param>
			/// <param name="resource">The resource.</param>
			/// <returns>The reservation that was created.</returns>
			public virtual IReservation CreateReservation(IActivity activity, IResource resource) {
				// Created through the model from already resolved activity and resource. It is not
				// added to the reservation collection here.
				return this._model.NewReservation(activity, resource);
			}

			/// <summary>
			/// Creates a new instance of IResource.
			/// </summary>
			/// <param name="id">The ID for the resource.</param>
			/// <returns>The resource that was created.</returns>
			protected virtual IResource CreateResource(string id) {
				// Like CreateActivity: the model creates the resource, it is not added here, and a
				// null ID marks a placeholder.
				IResource resource = this._model.NewResource();
				resource.ID = id;
				return resource;
			}

			/// <summary>
			/// Applies one property element to an instance. Its name attribute selects a property
			/// from the serializable table, keyed by the XmlAttribute name when the descriptor has
			/// one, and its text is converted to that property's type. It returns false, leaving
			/// the instance unchanged, when the name attribute is missing, the name is not a
			/// writable serializable property, or no conversion exists. Badly formed text throws
			/// instead.
			/// </summary>
			[ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
			internal bool DeserializeXmlProperty(XmlElement element, object instance) {
				XmlAttribute attribute = element.Attributes["name"];
				if (attribute != null) {
					PropertyDescriptor pd = this.GetSerializableProperties(instance)[attribute.InnerText] as PropertyDescriptor;
					if (pd != null) {
						object obj = this.ConvertFromString(element.InnerText, instance, pd);
						if (obj != null) {
							pd.SetValue(instance, obj);
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Reads a properties section of name and type declarations. A property the instance
			/// already has must have exactly the declared type, or InvalidCastException is thrown.
			/// An unknown property is registered as a custom property on the model with its parsed
			/// defaultValue or a per-type default. Element children other than property are
			/// ignored, and a missing name or type attribute throws XmlException.
			/// </summary>
			[ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
			internal void DeserializeXmlPropertyDescriptors(XmlElement element, object instance) {
				
				Hashtable properties = this.GetSerializableProperties(instance);
				
				foreach (XmlNode node in element.ChildNodes) {
					XmlElement child = node as XmlElement;
					if (child == null) {
						continue;
					}
					if (child.Name == "property") {
						XmlAttribute nameAttr = child.Attributes["name"];
						XmlAttribute typeAttr = child.Attributes["type"];
						if (nameAttr == null) {
							throw new XmlException("Missing name attribute in a property description section.");
						}
						if (typeAttr == null) {
							throw new XmlException("Missing type attribute in a property description section.");
						}
						Type type = this.ConvertFromXmlType(typeAttr.InnerText);
						// Only value types are resolved from the name in the file; a class type is taken from a
						// property the model already has, so no class named by the file alone is created.
						PropertyDescriptor known = properties[nameAttr.InnerText] as PropertyDescriptor;
						// Example: a property whose class type was written by its
						// assembly-qualified name resolves only if the model already has a
						// property of that name, whose type ConvertToXmlType turns into exactly
						// the same string.
						if ((type == null) && (known != null) && (this.ConvertToXmlType(known.PropertyType) == typeAttr.InnerText)) {
							type = known.PropertyType;
						}
						if (type == null) {
							throw new XmlException("Unknown type in a property description section : " + typeAttr.InnerText);
						}
						string name = nameAttr.InnerText;
						PropertyDescriptor pd = properties[name] as PropertyDescriptor;
						// An existing property is never redefined; only its type is compared.
						// Reading the same declarations again therefore checks them and moves on.
						if (pd != null) {
							if (pd.PropertyType != type) {
								throw new InvalidCastException("Mismatch between the XML type of a property section and a property descriptor.");
							}
							continue;
						}
						// This is null when the model is not a BaseGanttModel. The declaration is
						// then skipped, and later property elements with that name find no
						// descriptor and are ignored.
						CustomPropertyDescriptorCollection coll = this.GetCustomPropertyDescriptorCollection(instance.GetType());
						if (coll == null) {
							continue;
						}
						XmlAttribute defaultValue = child.Attributes["defaultValue"];
						// With no defaultValue attribute, GetDefaultValueForType supplies one; for
						// example, a string property gets the empty string and an int property
						// gets 0.
						object val = (defaultValue == null) ? this.GetDefaultValueForType(type) : this.ConvertFromString(defaultValue.InnerText, type);
						coll.Add(name, type, val);
						// Drops this context's cached table for the runtime type, so the next
						// GetSerializableProperties call rebuilds it and includes the new
						// descriptor when item values are read.
						this.InvalidateSerializableProperties(instance.GetType());
					}
				}
			}

			/// <summary>
			/// Type-based form used for whole sections. A placeholder instance of the given
			/// interface stands in for the items, because the declarations apply to every item of
			/// that kind. It does nothing when CreateFakeObject returns null.
			/// </summary>
			internal void DeserializeXmlPropertyDescriptors(XmlElement element, Type type) {
				object obj = this.CreateFakeObject(type);
				if (obj != null) {
					this.DeserializeXmlPropertyDescriptors(element, obj);
				}
			}

			/// <summary>
			/// Gets the activity from its ID
			/// </summary>
			/// <param name="id">The ID of the activity.</param>
			/// <returns>The activity.</returns>
			public IActivity GetActivity(string id) {
				// Looks first among the activities read in this pass, keyed by their file IDs,
				// then falls back to the model. A constraint can therefore refer to an activity
				// that already exists in the model. When neither has the ID, it returns null and
				// the caller passes that null on.
				IActivity activity = this._activityIDs[id] as IActivity;
				if (activity != null) {
					return activity;
				}
				return this._model.FindActivity(id);
			}

			/// <summary>
			/// Picks the custom property collection for an item kind by interface test. Only a
			/// BaseGanttModel offers these collections; any other model gives null.
			/// </summary>
			private CustomPropertyDescriptorCollection GetCustomPropertyDescriptorCollection(Type type) {
				BaseGanttModel model = this.GanttModel as BaseGanttModel;
				if (model != null) {
					if (typeof(IActivity).IsAssignableFrom(type)) {
						return model.CustomActivityProperties;
					}
					if (typeof(IResource).IsAssignableFrom(type)) {
						return model.CustomResourceProperties;
					}
					if (typeof(IConstraint).IsAssignableFrom(type)) {
						return model.CustomConstraintProperties;
					}
					if (typeof(IReservation).IsAssignableFrom(type)) {
						return model.CustomReservationProperties;
					}
				}
				return null;
			}
			
			/// <summary>
			/// Supplies the default for a newly declared custom property when the file gives no
			/// defaultValue. Strings get the empty string, and classes need a public parameterless
			/// constructor. Enums take the first entry Enum.GetValues returns, and those entries
			/// are sorted by value. A fixed set of value types get the values below, and every
			/// other type throws. Note that bool gives true and char gives 'a', not the CLR
			/// defaults.
			/// </summary>
			private object GetDefaultValueForType(Type type) {
				if (type == typeof(string)) {
					return "";
				}
				if (type.IsClass) {
					// GetConstructor with EmptyTypes finds only a public parameterless
					// constructor, so a class without one makes the declaration fail.
					ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
					if (ctor == null) {
						throw new Exception("Cannot create default value for type " + type.Name);
					}
					return ctor.Invoke(null);
				}
				if (type.IsEnum) {
					Array vals = Enum.GetValues(type);
					if (vals.Length == 0) {
						throw new Exception("Cannot create default value for type " + type.Name);
					}
					return vals.GetValue(0);
				}
				if (!type.IsValueType) {
					throw new Exception("Cannot create default value for type " + type.Name);
				}
				if (type == typeof(bool)) {
					return true;
				}
				if (type == typeof(byte)) {
					return (byte)0;
				}
				if (type == typeof(char)) {
					return 'a';
				}
				// DateTime gives today's date at midnight, so this default depends on when the
				// file is read.
				if (type == typeof(DateTime)) {
					return DateTime.Today;
				}
				if (type == typeof(decimal)) {
					return decimal.Zero;
				}
				if (type == typeof(double)) {
					return 0d;
				}
				if (type == typeof(Color)) {
					return Color.White;
				}
				if (type == typeof(short)) {
					return (short)0;
				}
				if (type == typeof(int)) {
					return 0;
				}
				if (type == typeof(long)) {
					return (long)0;
				}
				if (type == typeof(float)) {
					return (float)0;
				}
				if (type == typeof(TimeSpan)) {
					return TimeSpan.FromDays(0);
				}
				throw new Exception("Cannot create default value for type " + type.Name);
			}

			/// <summary>
			/// Gets a new IActivity.
			/// </summary>
			/// <param name="id">The ID of the new activity.</param>
			/// <returns>The activity.</returns>
			public virtual IActivity GetNewActivity(string id) {
				// Creates the activity for a file ID and renames it only when that ID is already
				// taken, either by an activity created earlier in this pass or by one in the
				// model. It is then registered under the file ID so references in the file still
				// resolve. When a file repeats an ID, the later activity gets a suffixed ID and
				// takes over the file-ID key, so later references reach it.
				string newId;
				if ((this._activityNewIDs[id] != null) || (this._model.FindActivity(id) != null)) {
					newId = this.GetNewActivityID(this._model, id);
				}
				else {
					newId = id;
				}
				IActivity newActivity = this.CreateActivity(newId);
				this.AddActivity(id, newActivity);
				return newActivity;
			}

			/// <summary>
			/// Gets a new activity ID.
			/// </summary>
			/// <param name="model">The model.</param>
			/// <param name="id">The ID of the new activity.</param>
			/// <returns>The activity ID.</returns>
			protected virtual string GetNewActivityID(IGanttModel model, string id) {
				// Appends (n), counting n up from 1, until the result is free both among the IDs
				// handed out in this pass and in the model. For example, with A and A(1) taken,
				// the loop tries A(1) and then returns A(2).
				string newID;
				int cpt = 0;
				do {
					cpt ++;
					newID = id + "(" + cpt.ToString() + ")";
				} while ((this._activityNewIDs[newID] != null) || (model.FindActivity(newID) != null));
				return newID;
			}
			
			/// <summary>
			/// Gets a new IResource.
			/// </summary>
			/// <param name="id">The ID of the resource.</param>
			/// <returns>The resource.</returns>
			public virtual IResource GetNewResource(string id) {
				// Same renaming rule as GetNewActivity, applied to resources with the resource
				// tables and the model's FindResource.
				string newId;
				if ((this._resourceNewIDs[id] != null) || (this._model.FindResource(id) != null)) {
					newId = this.GetNewResourceID(this._model, id);
				}
				else {
					newId = id;
				}
				IResource newResource = this.CreateResource(newId);
				this.AddResource(id, newResource);
				return newResource;
			}

			/// <summary>
			/// Gets a new resource ID.
			/// </summary>
			/// <param name="model">The model.</param>
			/// <param name="id">The ID of the new resource.</param>
			/// <returns>The resource ID.</returns>
			protected virtual string GetNewResourceID(IGanttModel model, string id) {
				// Same numbering as GetNewActivityID: with R and R(1) taken, the loop returns
				// R(2).
				string newID;
				int num = 0;
				do {
					num ++;
					newID = id + "(" + num.ToString() + ")";
				} while ((this._resourceNewIDs[newID] != null) || (model.FindResource(newID) != null));
				return newID;
			}

			/// <summary>
			/// Gets the resource from its ID.
			/// </summary>
			/// <param name="id">The ID of the resource.</param>
			/// <returns>The resource.</returns>
			public IResource GetResource(string id) {
				// Same lookup order as GetActivity: file IDs read in this pass first, then the
				// model, and null when neither has the ID.
				IResource resource = this._resourceIDs[id] as IResource;
				if (resource != null) {
					return resource;
				}
				return this._model.FindResource(id);
			}

			/// <summary>
			/// Builds, once per runtime type, the table of properties that are written and read as
			/// property elements. It takes the descriptors from GanttDescriptor, drops read-only
			/// ones and those named in the exclusion set for the item kind, and keys each by its
			/// XmlAttribute name when one is given. The cache is keyed by type, so all instances of
			/// a type share one table until it is invalidated.
			/// </summary>
			[ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
			private Hashtable GetSerializableProperties(object instance) {
				Hashtable hashtable = this._serializableProperties[instance.GetType()] as Hashtable;
				if (hashtable == null) {
					PropertyDescriptorCollection serializableProperties = GanttDescriptor.GetSerializableProperties(instance);
					hashtable = new Hashtable();
					Internal.Collections.HashSet excludedProperties = GanttModelXmlSerializer.GetExcludedProperties(instance);
					foreach (PropertyDescriptor descriptor in serializableProperties) {
						if (descriptor.IsReadOnly) {
							continue;
						}
						if ((excludedProperties != null) && excludedProperties.Contains(descriptor.Name)) {
							continue;
						}
						// An XmlAttributeAttribute renames the key, and property elements must
						// then use that name. A later descriptor with the same key replaces the
						// earlier one.
						XmlAttributeAttribute attribute = (XmlAttributeAttribute)descriptor.Attributes[typeof(XmlAttributeAttribute)];
						string str = (attribute != null) ? attribute.AttributeName : descriptor.Name;
						hashtable[str] = descriptor;
					}
					this._serializableProperties[instance.GetType()] = hashtable;
				}
				return hashtable;
			}

			/// <summary>
			/// Affects only this context's cache; another context builds its own table.
			/// </summary>
			private void InvalidateSerializableProperties(Type type) {
				this._serializableProperties.Remove(type);
			}
			
			/// <summary>
			/// Appends one property child for each cached property whose ShouldSerializeValue is
			/// true, with a name attribute and the converted value as text. Values with no string
			/// form are skipped. Element order follows the Hashtable's enumeration, which is not
			/// defined. When a serializer is passed, it raises XmlElementSerialized once per
			/// element.
			/// </summary>
			[ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
			internal void SerializeXmlProperties(XmlElement element, object instance, GanttModelXmlSerializer serializer) {
				foreach (DictionaryEntry entry in this.GetSerializableProperties(instance)) {
					string key = entry.Key as string;
					PropertyDescriptor pd = entry.Value as PropertyDescriptor;
					if (pd.ShouldSerializeValue(instance)) {
						string str2 = this.ConvertToString(instance, pd);
						if (str2 != null) {
							XmlElement newChild = element.OwnerDocument.CreateElement("property");
							newChild.SetAttribute("name", key);
							newChild.InnerText = str2;
							element.AppendChild(newChild);
							if (serializer != null) {
								this.Args.SetValues(newChild, instance, this);
								serializer.OnXmlElementSerialized(this.Args);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Declares every cached property, not only those with values: its name, the type name
			/// from ConvertToXmlType, and a defaultValue attribute when a default is known. Custom
			/// descriptors supply their own default, and other descriptors use a
			/// DefaultValueAttribute if they have one. DeserializeXmlPropertyDescriptors reads this
			/// list back, so the types must round-trip through ConvertToXmlType and
			/// ConvertFromXmlType.
			/// </summary>
			[ReflectionPermission(SecurityAction.Assert, Unrestricted=true)]
			internal void SerializeXmlPropertyDescriptors(XmlElement element, object instance) {
				foreach (DictionaryEntry entry in this.GetSerializableProperties(instance)) {
					object defaultValue;
					string str = entry.Key as string;
					PropertyDescriptor pd = entry.Value as PropertyDescriptor;
					XmlElement newChild = element.OwnerDocument.CreateElement("property");
					newChild.SetAttribute("name", str);
					newChild.SetAttribute("type", this.ConvertToXmlType(pd.PropertyType));
					if (pd is CustomPropertyDescriptor) {
						defaultValue = ((CustomPropertyDescriptor)pd).DefaultValue;
					}
					else {
						DefaultValueAttribute attribute = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];
						defaultValue = (attribute != null) ? attribute.Value : null;
					}
					if (defaultValue != null) {
						string str2 = this.ConvertToString(instance, defaultValue, pd);
						if (str2 != null) {
							newChild.SetAttribute("defaultValue", str2);
						}
					}
					element.AppendChild(newChild);
				}
			}

			/// <summary>
			/// Section-level form that describes the properties of a placeholder item; nothing is
			/// written when no placeholder can be made.
			/// </summary>
			internal void SerializeXmlPropertyDescriptors(XmlElement element, Type type) {
				object obj = this.CreateFakeObject(type);
				if (obj != null) {
					this.SerializeXmlPropertyDescriptors(element, obj);
				}
			}
			
			#endregion

			#region Properties

			/// <summary>
			/// Callers set its values immediately before each raise and may not rely on them
			/// afterwards.
			/// </summary>
			internal XmlElementSerializedEventArgs Args {
				get {
					return this._event;
				}
			}

			/// <summary>
			/// Indicates whether activities with a zero duration should be interpreted as milestones.
			/// </summary>
			public bool AutoMilestone {
				// DeserializeActivity reads this to flag zero-duration activities as milestones.
				// SerializeActivity reads it to write a milestone's start time as its end.
				get {
					return this._autoMilestone;
				}
				set {
					this._autoMilestone = value;
				}
			}
			
			/// <summary>
			/// The date format to apply withing the serialized data.
			/// </summary>
			public string DateFormat {
				// Reading an activities element's dateFormat attribute replaces this value. The
				// new pattern then applies to every DateTime parsed later in this context,
				// including values in property elements of constraints and reservations.
				get {
					return this._dateFormat;
				}
				set {
					this._dateFormat = value;
				}
			}

			/// <summary>
			/// The model of the context.
			/// </summary>
			public IGanttModel GanttModel {
				get {
					return this._model;
				}
			}
			
			#endregion

			#region Inner class InternalDescriptorContext
		
			/// <summary>
			/// Minimal descriptor context handed to TypeConverter calls. It exposes only the
			/// instance and the property, offers no services and no container, and answers false to
			/// OnComponentChanging. Its values are set before each call and cleared after it.
			/// </summary>
			internal class InternalDescriptorContext : ITypeDescriptorContext, IServiceProvider {
				
				#region Fields
				
				private object _instance;
				private PropertyDescriptor _pd;

				#endregion
				
				#region Constructors

				public InternalDescriptorContext() {
				}

				public InternalDescriptorContext(object instance, PropertyDescriptor pd) {
					this._instance = instance;
					this._pd = pd;
				}

				#endregion
			
				#region Methods

				/// <summary>
				/// No services are available, so a converter that asks for one gets null.
				/// </summary>
				public object GetService(Type serviceType) {
					return null;
				}
				
				public void OnComponentChanged() {
				}
				
				public bool OnComponentChanging() {
					return false;
				}
				
				/// <summary>
				/// Clears both references so the shared context does not keep the last instance
				/// reachable.
				/// </summary>
				public void ResetValues() {
					this._instance = null;
					this._pd = null;
				}
				
				public void SetValues(object instance, PropertyDescriptor pd) {
					this._instance = instance;
					this._pd = pd;
				}
				
				#endregion
				
				#region Properties

				public IContainer Container {
					get {
						return null;
					}
				}
				
				public object Instance {
					get {
						return this._instance;
					}
				}
				
				public PropertyDescriptor PropertyDescriptor {
					get {
						return this._pd;
					}
				}
				
				#endregion

			}
			#endregion
			
		}
		#endregion

		#region Inner class SDXLGenericEditor
	
		/// <summary>
		/// Design-time editor for the FileName extender property. It opens a modal file dialog
		/// filtered to .sdxl files.
		/// </summary>
		internal class SDXLGenericEditor : UITypeEditor {
		
			#region Fields
			
			private UITypeEditor _filenameEditor = new SDXLFileNameEditor();
			private UITypeEditor _urlEditor = new SDXLUrlEditor();

			#endregion
			
			#region Inner class SDXLFileNameEditor
		
			internal class SDXLFileNameEditor : System.Windows.Forms.Design.FileNameEditor {
				
				#region Methods

				/// <summary>
				/// Sets the filter and title before the standard open-file dialog is shown.
				/// </summary>
				protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog) {
					openFileDialog.Filter = "SDXL Files(*.sdxl)|*.sdxl";
					openFileDialog.Title = "Select SDXL File";
				}
				
				#endregion

			}
			
			#endregion	
			
			#region Inner class SDXLUrlEditor
		
			/// <summary>
			/// A URL picker with the same .sdxl filter and its own caption.
			/// </summary>
			internal class SDXLUrlEditor : System.Web.UI.Design.ImageUrlEditor {
				
				#region Properties

				protected override string Caption {
					get {
						return "Select SDXL URL";
					}
				}
				
				protected override string Filter {
					get {
						return "SDXL Files(*.sdxl)|*.sdxl";
					}
				}
				
				#endregion

			}
			
			#endregion	
				
			#region Methods
			
			/// <summary>
			/// The edited object must be a component, otherwise it throws before any dialog opens.
			/// The file name editor returns the chosen path, or the old value when the dialog is
			/// cancelled.
			/// </summary>
			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
				if (!(context.Instance is IComponent)) {
					throw new NullReferenceException("SDXL Editor not connected !");
				}
				return this._filenameEditor.EditValue(context, provider, value);
			}
			
			/// <summary>
			/// Modal makes the property grid show an ellipsis button that opens the dialog.
			/// </summary>
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
				return UITypeEditorEditStyle.Modal;
			}

			/// <summary>
			/// Returns true when any component in the same designer container is a web Control. It
			/// returns false when the component has no site or its site has no container.
			/// </summary>
			public bool IsInAWebForm(IComponent component) {
				ISite site = component.Site;
				if (site != null) {
					IContainer parent = site.Container;
					if (parent == null) {
						return false;
					}
					foreach (object child in parent.Components) {
						if (child as System.Web.UI.Control != null) {
							return true;
						}
					}
				}
				return false;
			}
			
			#endregion
		}
		#endregion

		#region Inner class SDXLResolver
		
		/// <summary>
		/// Resolves external entities met during loading. The DTD and the schema are served from
		/// resources embedded in this assembly, and any other URI resolves to an empty stream
		/// instead of being opened.
		/// </summary>
		internal class SDXLResolver : System.Xml.XmlUrlResolver {
		
			#region Fields
		
			/// <summary>
			/// Each resource name is built from this class's namespace, a dot, and one of these
			/// file names.
			/// </summary>
			public static readonly string DTD = "sdxl.dtd";
			public static readonly string DTDPublicId = "-/QUAVANIA/JViews/SDXL";
			/// <summary>
			/// Shared instance that GetXmlUrlResolver returns for every load.
			/// </summary>
			public static readonly SDXLResolver Instance = new SDXLResolver();
			public static readonly string SCHEMA = "sdxl.xsd";

			#endregion
		
			#region Methods
			
			[WebPermission(SecurityAction.Assert, Unrestricted=true)]
			public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn) {
				// The DTD is recognised by the identifier appearing anywhere in the absolute URI,
				// and the schema only by the URI's ending.
				if (absoluteUri.AbsoluteUri.IndexOf(DTDPublicId) != -1) {
					return typeof(SDXLResolver).Assembly.GetManifestResourceStream(typeof(SDXLResolver).Namespace + "." + DTD);
				}
				if (absoluteUri.AbsoluteUri.EndsWith(SCHEMA)) {
					return typeof(SDXLResolver).Assembly.GetManifestResourceStream(typeof(SDXLResolver).Namespace + "." + SCHEMA);
				}
				// An empty stream gives any other external reference no content, so parsing
				// continues without it.
				return new MemoryStream(new byte[0]);
			}
		
			#endregion
		}
		#endregion

		#region Fields
	
		private bool _autoMilestone;
		private string _dateFormat = DefaultDateFormat;
		private string _description = DefaultDescription;
		/// <summary>
		/// Holds each model with a non-empty file name set through SetFileName. EndInit loads each
		/// entry, and Dispose clears the table.
		/// </summary>
		private Hashtable _fileNames = new Hashtable();
		/// <summary>
		/// True between BeginInit and EndInit. While it is true, SetFileName only records the name
		/// and EndInit does the loading.
		/// </summary>
		private bool _initializing;
		private string _title = DefaultTitle;
		private string _version = DefaultVersion;
	
		#endregion
	
		#region Methods

		#region Static methods

		/// <summary>
		/// Clears the set, then adds the name of every property that TypeDescriptor reports for the
		/// interface type.
		/// </summary>
		private static void InitBaseProperties(Internal.Collections.HashSet hashSet, Type type) {
			hashSet.Clear();
			foreach (PropertyDescriptor desc in TypeDescriptor.GetProperties(type)) {
				hashSet.Add(desc.Name);
			}
		}
		
		#endregion

		#region Private/Protected methods
	
		/// <summary>
		/// Rewrites references in loaded XML from oldId to id: the from and to attributes of
		/// constraints and the activity attribute of reservations. Only direct children of the
		/// root's constraints and reservations sections are touched.
		/// </summary>
		private void ActivityIDChanged(XmlDocument document, string id, string oldId) {
			XmlElement constraints = document.DocumentElement["constraints"];
			if (constraints != null) {
				this.ChangeConstraintsActivityIDs(constraints, id, oldId);
			}
			XmlElement reservations = document.DocumentElement["reservations"];
			if (reservations != null) {
				this.ChangeReservationsActivityIDs(reservations, id, oldId);
			}
		}

		/// <summary>
		/// This method is called when the deserialization of the whole document ends.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="context">The context.</param>
		protected virtual void AfterDeserializing(XmlDocument document, Context context) {
		}

		/// <summary>
		/// This method is called when the serialization of the whole document ends.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="context">The context.</param>
		protected virtual void AfterSerializing(XmlDocument document, Context context) {
		}
		
		/// <summary>
		/// This method is called when the deserialization of the whole document starts.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="context">The context.</param>
		protected virtual void BeforeDeserializing(XmlDocument document, Context context) {
		}

		/// <summary>
		/// This method is called when the serialization of the whole document starts.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="context">The context.</param>
		protected virtual void BeforeSerializing(XmlDocument document, Context context) {
		}

		/// <summary>
		/// Prepares the serializer for use.
		/// </summary>
		public void BeginInit() {
			// Defers file loading from SetFileName until EndInit, so a designer can set properties
			// in any order.
			this._initializing = true;
		}

		/// <summary>
		/// Compares the whole attribute text, so only exact matches change. One constraint may have
		/// both of its ends rewritten.
		/// </summary>
		private void ChangeConstraintsActivityIDs(XmlElement constraints, string id, string oldId) {
			foreach (XmlNode child in constraints.ChildNodes) {
				if (child as XmlElement != null) {
					XmlAttribute fromAttr = child.Attributes["from"];
					if ((fromAttr != null) && (fromAttr.InnerText == oldId)) {
						fromAttr.InnerText = id;
					}
					XmlAttribute toAttr = child.Attributes["to"];
					if ((toAttr != null) && (toAttr.InnerText == oldId)) {
						toAttr.InnerText = id;
					}
				}
			}
		}

		/// <summary>
		/// Same exact-match rewrite for the activity attribute of each reservation.
		/// </summary>
		private void ChangeReservationsActivityIDs(XmlElement reservations, string id, string oldId) {
			foreach (XmlNode child in reservations.ChildNodes) {
				if (child as XmlElement != null) {
					XmlAttribute actAttr = child.Attributes["activity"];
					if ((actAttr != null) && (actAttr.InnerText == oldId)) {
						actAttr.InnerText = id;
					}
				}
			}
		}

		/// <summary>
		/// Same exact-match rewrite for the resource attribute of each reservation.
		/// </summary>
		private void ChangeReservationsResourceIDs(XmlElement reservations, string id, string oldId) {
			foreach (XmlNode child in reservations.ChildNodes) {
				if (child as XmlElement != null) {
					XmlAttribute resAttr = child.Attributes["resource"];
					if ((resAttr != null) && (resAttr.InnerText == oldId)) {
						resAttr.InnerText = id;
					}
				}
			}
		}
		
		/// <summary>
		/// Creates a new instance of Context.
		/// </summary>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The context.</returns>
		protected virtual Context CreateContext(IGanttModel model) {
			// Every entry point gets its context here. Overriding it lets a subclass supply a
			// Context with, for example, its own GetNewActivityID naming.
			return new Context(this, model);
		}

		/// <summary>
		/// Creates a new instance of XmlDocument.
		/// </summary>
		/// <returns>The created XmlDocument object.</returns>
		protected virtual XmlDocument CreateXmlDocument() {
			// Every read and every write creates its document through this factory.
			return new XmlDocument();
		}
		
		/// <summary>
		/// A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute out of
		/// the declaration. Output is indented by two spaces.
		/// </summary>
		private XmlWriter CreateXmlWriter(Stream stream) {
			return new XmlTextWriter(stream, null) {
				Formatting = Formatting.Indented,
				Indentation = 2
			};
		}

		/// <summary>
		/// The text writer fixes the encoding, and output is indented by two spaces.
		/// </summary>
		private XmlWriter CreateXmlWriter(TextWriter writer) {
			return new XmlTextWriter(writer) {
				Formatting = Formatting.Indented,
				Indentation = 2
			};
		}

		/// <summary>
		/// Deserializes the model from the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		public void Deserialize(Stream stream, IGanttModel model) {
			// Wraps the stream in an XmlTextReader and does not close it, so the caller keeps
			// ownership of the stream.
			this.Deserialize(new XmlTextReader(stream), model);
		}

		/// <summary>
		/// Deserializes the model from the provided text reader.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		public void Deserialize(TextReader reader, IGanttModel model) {
			this.Deserialize(new XmlTextReader(reader), model);
		}

		/// <summary>
		/// Deserializes the model from the provided XML reader.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		public virtual void Deserialize(XmlReader reader, IGanttModel model) {
			// The model is required because every item is created through it and added to it at
			// the end.
			if (model == null) {
				throw new ArgumentNullException("model", "When deserializing, the model cannot be null");
			}
			// The whole input is loaded into memory first, so the sections are read in a fixed
			// order whatever their order in the file.
			XmlDocument document = this.CreateXmlDocument();
			this.LoadDocument(document, reader);
			Context context = this.CreateContext(model);
			this.BeforeDeserializing(document, context);
			// Model-level property elements are direct children of the root.
			this.DeserializeModelProperties(document.DocumentElement, context);
			// Resources come before activities, and both before constraints and reservations,
			// because those two look up items by file ID in the context.
			IResource[] resourceArray = this.DeserializeResources(document.DocumentElement, context);
			IActivity[] activityArray = this.DeserializeActivities(document.DocumentElement, context);
			IConstraint[] constraintArray = this.DeserializeConstraints(document.DocumentElement, context);
			IReservation[] reservationArray = this.DeserializeReservations(document.DocumentElement, context);
			// The collections are filled only after every section has parsed, so an exception
			// earlier skips these calls, while model properties read earlier stay set. Only
			// top-level items are added; nested ones are reached through their parents.
			model.Resources.AddRange(resourceArray);
			model.Activities.AddRange(activityArray);
			model.Constraints.AddRange(constraintArray);
			model.Reservations.AddRange(reservationArray);
			this.AfterDeserializing(document, context);
		}

		/// <summary>
		/// Reads the activities section. An optional dateFormat attribute replaces the context's
		/// pattern, the properties section registers custom properties, and then each direct
		/// activity child is read. It raises one event per item and one for the section with the
		/// final array. A missing section gives an empty array and raises no event.
		/// </summary>
		private IActivity[] DeserializeActivities(XmlElement document, Context context) {
			XmlElement element = document["activities"];
			if (element == null) {
				return new IActivity[0];
			}
			// Taken from the file so that dates written with another pattern still parse; it stays
			// in force for the rest of this context.
			if (element.Attributes["dateFormat"] != null) {
				context.DateFormat = element.Attributes["dateFormat"].InnerText;
			}
			this.DeserializeActivityPropertyDescriptors(element, context);
			ArrayList list = new ArrayList();
			foreach (XmlNode node in element.ChildNodes) {
				if ((node as XmlElement != null) && (node.Name == "activity")) {
					IActivity activity = this.DeserializeActivity((node as XmlElement), context);
					if (activity != null) {
						list.Add(activity);
						XmlElementSerializedEventArgs args = context.Args;
						args.SetValues((node as XmlElement), activity, context);
						this.OnXmlElementDeserialized(args);
					}
				}
			}
			// Only direct activity children are collected here; nested activities are attached to
			// their parents inside DeserializeActivity.
			IActivity[] array = (IActivity[])list.ToArray(typeof(IActivity));
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(element, array, context);
			this.OnXmlElementDeserialized(e);
			return array;
		}
		
		/// <summary>
		/// Deserializes the activities from the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <param name="constraints">The constraints involved in the activities as an output parameter.</param>
		/// <returns>The deserialized activities.</returns>
		public IActivity[] DeserializeActivities(Stream stream, IGanttModel model, out IConstraint[] constraints) {
			// Wraps the stream in an XmlTextReader that is not closed here.
			return this.DeserializeActivities(new XmlTextReader(stream), model, out constraints);
		}

		/// <summary>
		/// Deserializes the activities from the provided TextReader.
		/// </summary>
		/// <param name="reader">The text reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <param name="constraints">The constraints involved in the activities as an output parameter.</param>
		/// <returns>The deserialized activities.</returns>
		public IActivity[] DeserializeActivities(TextReader reader, IGanttModel model, out IConstraint[] constraints) {
			// Wraps the text reader the same way.
			return this.DeserializeActivities(new XmlTextReader(reader), model, out constraints);
		}

		/// <summary>
		/// Deserializes the activities from the provided XML reader.
		/// </summary>
		/// <param name="reader">The XML data reader.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <param name="constraints">The constraints involved in the activities as an output parameter.</param>
		/// <returns>The deserialized activities.</returns>
		public IActivity[] DeserializeActivities(XmlReader reader, IGanttModel model, out IConstraint[] constraints) {
			// Reads only the activities and constraints sections, creating items through the given
			// model. It returns them, and the constraints through the out parameter, without
			// adding anything to the model's collections.
			XmlDocument document = this.CreateXmlDocument();
			this.LoadDocument(document, reader);
			Context context = this.CreateContext(model);
			this.BeforeDeserializing(document, context);
			IActivity[] activities = this.DeserializeActivities(document.DocumentElement, context);
			constraints = this.DeserializeConstraints(document.DocumentElement, context);
			this.AfterDeserializing(document, context);
			return activities;
		}

		/// <summary>
		/// Deserializes the activity from an XML element.
		/// </summary>
		/// <param name="activity">The XML element containing the activity data.</param>
		/// <param name="context">The context used by the serializer.</param>
		/// <returns>The IActivity instance deserialized.</returns>
		protected virtual IActivity DeserializeActivity(XmlElement activity, Context context) {
			// Creates the activity through GetNewActivity, which may rename it. It then applies
			// every attribute except id, then the child elements, so nested activities are read
			// recursively. A missing id throws XmlException.
			XmlAttribute attribute = activity.Attributes["id"];
			if (attribute == null) {
				throw new XmlException("Missing 'id' attribute for an activity");
			}
			IActivity newActivity = context.GetNewActivity(attribute.InnerText);
			this.DeserializeActivityAttributes(activity.Attributes, newActivity, context);
			this.DeserializeActivityElements(activity.ChildNodes, newActivity, context);
			// Checked after all attributes and elements are applied, so the result does not depend
			// on attribute order. An activity already marked as a milestone is left as it is.
			if (context.AutoMilestone && !newActivity.Milestone && (newActivity.Duration == TimeSpan.Zero)) {
				newActivity.Milestone = true;
			}
			return newActivity;
		}

		/// <summary>
		/// Deserializes an attribute of the activity element.
		/// </summary>
		/// <param name="attribute">The attributes of the activity.</param>
		/// <param name="activity">The activity.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeActivityAttribute(XmlAttribute attribute, IActivity activity, Context context) {
			// Maps the known attribute names to activity members and ignores unknown names. Dates
			// use the context's current pattern. complete is read as a double and narrowed to
			// float, and milestone uses XML boolean text.
			string name = attribute.Name;
			if (name != null) {
				if (name == "name") {
					activity.Name = attribute.InnerText;
					return;
				}
				if (name == "start") {
					activity.StartTime = XmlConvert.ToDateTime(attribute.InnerText, context.DateFormat);
					return;
				}
				if (name == "end") {
					activity.EndTime = XmlConvert.ToDateTime(attribute.InnerText, context.DateFormat);
					return;
				}
				if (name == "complete") {
					activity.WorkComplete = (float)XmlConvert.ToDouble(attribute.InnerText);
					return;
				}
				if (name == "info") {
					activity.Info = attribute.InnerText;
					return;
				}
				if (name == "milestone") {
					activity.Milestone = XmlConvert.ToBoolean(attribute.InnerText);
				}
			}
		}

		/// <summary>
		/// The id was already used by GetNewActivity, so it is skipped here.
		/// </summary>
		private void DeserializeActivityAttributes(XmlAttributeCollection attributes, IActivity activity, Context context) {
			foreach (XmlAttribute attribute in attributes) {
				if (attribute.Name != "id") {
					this.DeserializeActivityAttribute(attribute, activity, context);
				}
			}
		}

		/// <summary>
		/// Deserializes a child element of the activity element.
		/// </summary>
		/// <param name="element">The XML element containing a subsection of an activity XML.</param>
		/// <param name="activity">The activity.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeActivityElement(XmlElement element, IActivity activity, Context context) {
			// A nested activity element is read recursively and added to this activity's children,
			// and a property element sets a custom property. Other element names are ignored.
			// Nested children are not added to the array returned for the section.
			string name = element.Name;
			if (name != null) {
				if (!(name == "activity")) {
					if (!(name == "property")) {
						return;
					}
				}
				else {
					IActivity childActivity = this.DeserializeActivity(element, context);
					activity.ChildActivities.Add(childActivity);
					return;
				}
				context.DeserializeXmlProperty(element, activity);
			}
		}

		/// <summary>
		/// Raises XmlElementDeserialized for every element child, including ones the element reader
		/// ignored. The owning activity is passed as the item.
		/// </summary>
		private void DeserializeActivityElements(XmlNodeList elements, IActivity activity, Context context) {
			foreach (XmlNode node in elements) {
				if (node as XmlElement != null) {
					this.DeserializeActivityElement((node as XmlElement), activity, context);
					XmlElementSerializedEventArgs e = context.Args;
					e.SetValues((node as XmlElement), activity, context);
					this.OnXmlElementDeserialized(e);
				}
			}
		}
		
		/// <summary>
		/// Declarations must be read before the items so that property elements inside them find
		/// their descriptors.
		/// </summary>
		private void DeserializeActivityPropertyDescriptors(XmlElement element, Context context) {
			XmlElement properties = element["properties"];
			if (properties != null) {
				context.DeserializeXmlPropertyDescriptors(properties, typeof(IActivity));
			}
		}
		
		/// <summary>
		/// Deserializes the constraint from an XML element.
		/// </summary>
		/// <param name="constraint">The XML element containing the constraint data.</param>
		/// <param name="context">The context used by the serializer.</param>
		/// <returns>The IConstraint instance deserialized.</returns>
		protected virtual IConstraint DeserializeConstraint(XmlElement constraint, Context context) {
			// Requires from, to and type attributes, and resolves each endpoint by file ID first
			// and then in the model. An endpoint found nowhere is null and is passed to
			// CreateConstraint unchanged. The type text goes through ConvertFromString, so
			// unrecognised text becomes StartToStart.
			XmlAttribute fromAttr = constraint.Attributes["from"];
			XmlAttribute toAttr = constraint.Attributes["to"];
			XmlAttribute typeAttr = constraint.Attributes["type"];
			if ((fromAttr == null) || (toAttr == null) || (typeAttr == null)) {
				throw new XmlException("Missing attribute for a constraint");
			}
			IActivity fromActivity = context.GetActivity(fromAttr.InnerText);
			IActivity toActivity = context.GetActivity(toAttr.InnerText);
			ConstraintType type = (ConstraintType)context.ConvertFromString(typeAttr.InnerText, typeof(ConstraintType));
			IConstraint newConstraint = context.CreateConstraint(fromActivity, toActivity, type);
			this.DeserializeConstraintAttributes(constraint.Attributes, newConstraint, context);
			this.DeserializeConstraintElements(constraint.ChildNodes, newConstraint, context);
			return newConstraint;
		}

		/// <summary>
		/// Deserializes an attribute of the constraint element.
		/// </summary>
		/// <param name="attribute">The attributes of the constraint.</param>
		/// <param name="constraint">The constraint.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeConstraintAttribute(XmlAttribute attribute, IConstraint constraint, Context context) {
			// Only info is read; any other remaining attribute is ignored.
			if (attribute.Name == "info") {
				constraint.Info = attribute.InnerText;
			}
		}

		/// <summary>
		/// from, to and type were already used to build the constraint, so they are skipped here.
		/// </summary>
		private void DeserializeConstraintAttributes(XmlAttributeCollection attributes, IConstraint constraint, Context context) {
			foreach (XmlAttribute attribute in attributes) {
				if (((attribute.Name != "from") && (attribute.Name != "to")) && (attribute.Name != "type")) {
					this.DeserializeConstraintAttribute(attribute, constraint, context);
				}
			}
		}

		/// <summary>
		/// Deserializes a child element of the constraint element.
		/// </summary>
		/// <param name="element">The XML element containing a subsection of a constraint XML.</param>
		/// <param name="constraint">The constraint.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeConstraintElement(XmlElement element, IConstraint constraint, Context context) {
			// Only property children carry data; every other element is ignored, though an event
			// is still raised for it.
			if (element.Name == "property") {
				context.DeserializeXmlProperty(element, constraint);
			}
		}

		/// <summary>
		/// Raises one XmlElementDeserialized per element child, with the constraint as the item.
		/// </summary>
		private void DeserializeConstraintElements(XmlNodeList elements, IConstraint constraint, Context context) {
			foreach (XmlNode node in elements) {
				if (node as XmlElement != null) {
					this.DeserializeConstraintElement((node as XmlElement), constraint, context);
					XmlElementSerializedEventArgs e = context.Args;
					e.SetValues((node as XmlElement), constraint, context);
					this.OnXmlElementDeserialized(e);
				}
			}
		}
		
		/// <summary>
		/// Declarations for constraint properties are read before any constraint, for the same
		/// reason as for activities.
		/// </summary>
		private void DeserializeConstraintPropertyDescriptors(XmlElement element, Context context) {
			XmlElement properties = element["properties"];
			if (properties != null) {
				context.DeserializeXmlPropertyDescriptors(properties, typeof(IConstraint));
			}
		}
		
		/// <summary>
		/// Deserializes the constraints from the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized constraints.</returns>
		public IConstraint[] DeserializeConstraints(Stream stream, IGanttModel model) {
			// Wraps the stream in an XmlTextReader that is not closed here.
			return this.DeserializeConstraints(new XmlTextReader(stream), model);
		}

		/// <summary>
		/// Deserializes the constraints from the provided text reader.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized constraints.</returns>
		public IConstraint[] DeserializeConstraints(TextReader reader, IGanttModel model) {
			return this.DeserializeConstraints(new XmlTextReader(reader), model);
		}

		/// <summary>
		/// Same shape as the activities section reader, without a dateFormat attribute. A missing
		/// section gives an empty array and raises no event.
		/// </summary>
		private IConstraint[] DeserializeConstraints(XmlElement document, Context context) {
			XmlElement element = document["constraints"];
			if (element == null) {
				return new IConstraint[0];
			}
			this.DeserializeConstraintPropertyDescriptors(element, context);
			ArrayList list = new ArrayList();
			foreach (XmlNode node in element.ChildNodes) {
				if ((node as XmlElement != null) && (node.Name == "constraint")) {
					IConstraint constraint = this.DeserializeConstraint((node as XmlElement), context);
					if (constraint != null) {
						list.Add(constraint);
						XmlElementSerializedEventArgs args = context.Args;
						args.SetValues((node as XmlElement), constraint, context);
						this.OnXmlElementDeserialized(args);
					}
				}
			}
			IConstraint[] array = (IConstraint[])list.ToArray(typeof(IConstraint));
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(element, array, context);
			this.OnXmlElementDeserialized(e);
			return array;
		}

		/// <summary>
		/// Deserializes the constraints from the provided XML.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized constraints.</returns>
		public IConstraint[] DeserializeConstraints(XmlReader reader, IGanttModel model) {
			// Reads only the constraints section. With no activities read in this pass, every
			// endpoint is looked up in the model.
			XmlDocument document = this.CreateXmlDocument();
			this.LoadDocument(document, reader);
			Context context = this.CreateContext(model);
			this.BeforeDeserializing(document, context);
			IConstraint[] constraints = this.DeserializeConstraints(document.DocumentElement, context);
			this.AfterDeserializing(document, context);
			return constraints;
		}

		/// <summary>
		/// Applies each property element directly under the root to the model itself. It raises an
		/// event per element, including elements that matched no property.
		/// </summary>
		private void DeserializeModelProperties(XmlElement element, Context context) {
			foreach (XmlNode node in element.ChildNodes) {
				XmlElement propertyElement = node as XmlElement;
				if ((propertyElement != null) && (propertyElement.Name == "property")) {
					context.DeserializeXmlProperty(propertyElement, context.GanttModel);
					XmlElementSerializedEventArgs args = context.Args;
					args.SetValues(propertyElement, context.GanttModel, context);
					this.OnXmlElementDeserialized(args);
				}
			}
		}
		
		/// <summary>
		/// Deserializes the reservation from an XML element.
		/// </summary>
		/// <param name="reservation">The XML element containing the reservation data.</param>
		/// <param name="context">The context used by the serializer.</param>
		/// <returns>The IReservation instance deserialized.</returns>
		protected virtual IReservation DeserializeReservation(XmlElement reservation, Context context) {
			// Resolves resource and activity by file ID first, then in the model, and creates the
			// reservation through the model. Then it applies the remaining attributes and the
			// property children.
			XmlAttribute activityAttr = reservation.Attributes["activity"];
			XmlAttribute resourceAttr = reservation.Attributes["resource"];
			if ((activityAttr == null) || (resourceAttr == null)) {
				throw new XmlException("Missing attribute for a reservation");
			}
			IResource resource = context.GetResource(resourceAttr.InnerText);
			IActivity activity = context.GetActivity(activityAttr.InnerText);
			IReservation newReservation = context.CreateReservation(activity, resource);
			this.DeserializeReservationAttributes(reservation.Attributes, newReservation, context);
			this.DeserializeReservationElements(reservation.ChildNodes, newReservation, context);
			return newReservation;
		}

		/// <summary>
		/// Deserializes an attribute of the reservation element.
		/// </summary>
		/// <param name="attribute">The attributes of the reservation.</param>
		/// <param name="reservation">The reservation.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeReservationAttribute(XmlAttribute attribute, IReservation reservation, Context context) {
			// units is read as a double and narrowed to float, and info is copied as text. Other
			// attributes are ignored.
			if (attribute.Name == "units") {
				reservation.Units = (float)XmlConvert.ToDouble(attribute.InnerText);
			}
			else if (attribute.Name == "info") {
				reservation.Info = attribute.InnerText;
			}
		}

		/// <summary>
		/// activity and resource were already used to build the reservation, so they are skipped
		/// here.
		/// </summary>
		private void DeserializeReservationAttributes(XmlAttributeCollection attributes, IReservation reservation, Context context) {
			foreach (XmlAttribute attribute in attributes) {
				if ((attribute.Name != "activity") && (attribute.Name != "resource")) {
					this.DeserializeReservationAttribute(attribute, reservation, context);
				}
			}
		}

		/// <summary>
		/// Deserializes a child element of the reservation element.
		/// </summary>
		/// <param name="element">The XML element containing a subsection of a reservation XML.</param>
		/// <param name="reservation">The reservation.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeReservationElement(XmlElement element, IReservation reservation, Context context) {
			if (element.Name == "property") {
				context.DeserializeXmlProperty(element, reservation);
			}
		}

		/// <summary>
		/// Raises one XmlElementDeserialized per element child, with the reservation as the item.
		/// </summary>
		private void DeserializeReservationElements(XmlNodeList elements, IReservation reservation, Context context) {
			foreach (XmlNode node in elements) {
				if (node as XmlElement != null) {
					this.DeserializeReservationElement((node as XmlElement), reservation, context);
					XmlElementSerializedEventArgs e = context.Args;
					e.SetValues((node as XmlElement), reservation, context);
					this.OnXmlElementDeserialized(e);
				}
			}
		}
		
		private void DeserializeReservationPropertyDescriptors(XmlElement element, Context context) {
			XmlElement properties = element["properties"];
			if (properties != null) {
				context.DeserializeXmlPropertyDescriptors(properties, typeof(IReservation));
			}
		}
		
		/// <summary>
		/// Deserializes the reservations from the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized reservations.</returns>
		public IReservation[] DeserializeReservations(Stream stream, IGanttModel model) {
			return this.DeserializeReservations(new XmlTextReader(stream), model);
		}

		/// <summary>
		/// Deserializes the reservations from the provided text reader.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized reservations.</returns>
		public IReservation[] DeserializeReservations(TextReader reader, IGanttModel model) {
			return this.DeserializeReservations(new XmlTextReader(reader), model);
		}

		/// <summary>
		/// Same shape as the constraints section reader, for reservation elements.
		/// </summary>
		private IReservation[] DeserializeReservations(XmlElement document, Context context) {
			XmlElement element = document["reservations"];
			if (element == null) {
				return new IReservation[0];
			}
			this.DeserializeReservationPropertyDescriptors(element, context);
			ArrayList list = new ArrayList();
			foreach (XmlNode node in element.ChildNodes) {
				if ((node as XmlElement != null) && (node.Name == "reservation")) {
					IReservation reservation = this.DeserializeReservation((node as XmlElement), context);
					if (reservation != null) {
						list.Add(reservation);
						XmlElementSerializedEventArgs args = context.Args;
						args.SetValues((node as XmlElement), reservation, context);
						this.OnXmlElementDeserialized(args);
					}
				}
			}
			IReservation[] array = (IReservation[])list.ToArray(typeof(IReservation));
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(element, array, context);
			this.OnXmlElementDeserialized(e);
			return array;
		}

		/// <summary>
		/// Deserializes the reservations from the provided XML.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized reservation.</returns>
		public IReservation[] DeserializeReservations(XmlReader reader, IGanttModel model) {
			// Reads only the reservations section, so every activity and resource reference is
			// looked up in the model.
			XmlDocument document = this.CreateXmlDocument();
			this.LoadDocument(document, reader);
			Context context = this.CreateContext(model);
			this.BeforeDeserializing(document, context);
			IReservation[] reservations = this.DeserializeReservations(document.DocumentElement, context);
			this.AfterDeserializing(document, context);
			return reservations;
		}

		/// <summary>
		/// Deserializes the resource from an XML element.
		/// </summary>
		/// <param name="resource">The XML element containing the resource data.</param>
		/// <param name="context">The context used by the serializer.</param>
		/// <returns>The IResource instance deserialized.</returns>
		protected virtual IResource DeserializeResource(XmlElement resource, Context context) {
			// Works like DeserializeActivity: the resource is created through GetNewResource,
			// which may rename it, then attributes except id are applied, then child elements,
			// with nested resources read recursively. A missing id throws XmlException.
			XmlAttribute attribute = resource.Attributes["id"];
			if (attribute == null) {
				throw new XmlException("Missing 'id' attribute for a resource");
			}
			IResource newResource = context.GetNewResource(attribute.InnerText);
			this.DeserializeResourceAttributes(resource.Attributes, newResource, context);
			this.DeserializeResourceElements(resource.ChildNodes, newResource, context);
			return newResource;
		}

		/// <summary>
		/// Deserializes an attribute of the resource element.
		/// </summary>
		/// <param name="attribute">The attributes of the resource.</param>
		/// <param name="resource">The resource.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeResourceAttribute(XmlAttribute attribute, IResource resource, Context context) {
			string name = attribute.Name;
			if (name != null) {
				if (name == "name") {
					resource.Name = attribute.InnerText;
					return;
				}
				// quantity carries MaxUnits, read as a double and narrowed to float.
				if (name == "quantity") {
					resource.MaxUnits = (float)XmlConvert.ToDouble(attribute.InnerText);
					return;
				}
				if (name == "info") {
					resource.Info = attribute.InnerText;
				}
			}
		}

		private void DeserializeResourceAttributes(XmlAttributeCollection attributes, IResource resource, Context context) {
			foreach (XmlAttribute attribute in attributes) {
				if (attribute.Name != "id") {
					this.DeserializeResourceAttribute(attribute, resource, context);
				}
			}
		}

		/// <summary>
		/// Deserializes a child element of the resource element.
		/// </summary>
		/// <param name="element">The XML element containing a subsection of a resource XML.</param>
		/// <param name="resource">The resource.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void DeserializeResourceElement(XmlElement element, IResource resource, Context context) {
			// A nested resource is read recursively and added to this resource's children, and a
			// property element sets a custom property. Other names are ignored. Nested children
			// are not part of the section's returned array.
			string name = element.Name;
			if (name != null) {
				if (!(name == "resource")) {
					if (!(name == "property")) {
						return;
					}
				}
				else {
					IResource childResource = this.DeserializeResource(element, context);
					resource.ChildResources.Add(childResource);
					return;
				}
				context.DeserializeXmlProperty(element, resource);
			}
		}

		/// <summary>
		/// Raises one XmlElementDeserialized per element child, with the owning resource as the
		/// item.
		/// </summary>
		private void DeserializeResourceElements(XmlNodeList elements, IResource resource, Context context) {
			foreach (XmlNode node in elements) {
				if (node as XmlElement != null) {
					this.DeserializeResourceElement((node as XmlElement), resource, context);
					XmlElementSerializedEventArgs e = context.Args;
					e.SetValues((node as XmlElement), resource, context);
					this.OnXmlElementDeserialized(e);
				}
			}
		}
		
		private void DeserializeResourcePropertyDescriptors(XmlElement element, Context context) {
			XmlElement properties = element["properties"];
			if (properties != null) {
				context.DeserializeXmlPropertyDescriptors(properties, typeof(IResource));
			}
		}
		
		/// <summary>
		/// Deserializes the resources from the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized resources.</returns>
		public IResource[] DeserializeResources(Stream stream, IGanttModel model) {
			return this.DeserializeResources(new XmlTextReader(stream), model);
		}

		/// <summary>
		/// Deserializes the resources from the provided text reader.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized resources.</returns>
		public IResource[] DeserializeResources(TextReader reader, IGanttModel model) {
			return this.DeserializeResources(new XmlTextReader(reader), model);
		}

		/// <summary>
		/// Same shape as the activities section reader, without a dateFormat attribute.
		/// </summary>
		private IResource[] DeserializeResources(XmlElement document, Context context) {
			XmlElement element = document["resources"];
			if (element == null) {
				return new IResource[0];
			}
			this.DeserializeResourcePropertyDescriptors(element, context);
			ArrayList list = new ArrayList();
			foreach (XmlNode node in element.ChildNodes) {
				if ((node as XmlElement != null) && (node.Name == "resource")) {
					IResource resource = this.DeserializeResource((node as XmlElement), context);
					if (resource != null) {
						list.Add(resource);
						XmlElementSerializedEventArgs args = context.Args;
						args.SetValues((node as XmlElement), resource, context);
						this.OnXmlElementDeserialized(args);
					}
				}
			}
			IResource[] array = (IResource[])list.ToArray(typeof(IResource));
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(element, array, context);
			this.OnXmlElementDeserialized(e);
			return array;
		}

		/// <summary>
		/// Deserializes the resources from the provided XML.
		/// </summary>
		/// <param name="reader">The reader containing the XML data.</param>
		/// <param name="model">The model to deserialize.</param>
		/// <returns>The deserialized resources.</returns>
		public IResource[] DeserializeResources(XmlReader reader, IGanttModel model) {
			// Reads only the resources section and returns the resources without adding them to
			// the model's collections.
			XmlDocument document = this.CreateXmlDocument();
			this.LoadDocument(document, reader);
			Context context = this.CreateContext(model);
			this.BeforeDeserializing(document, context);
			IResource[] resources = this.DeserializeResources(document.DocumentElement, context);
			this.AfterDeserializing(document, context);
			return resources;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the System.ComponentModel.MarshalByValueComponent and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// In design mode, empties the activities and resources of every model that has a file
			// name, inside BeginUpdate and EndUpdate, so design-time data loaded from files is not
			// kept. In every mode the associations are then dropped.
			if (disposing) {
				if (this.DesignMode) {
					foreach (IGanttModel model in this._fileNames.Keys) {
						model.BeginUpdate();
						try {
							model.Activities.Clear();
							model.Resources.Clear();
						}
						finally {
							model.EndUpdate();
						}
					}
				}
				this._fileNames.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Signals the serializer that it has completed initialization.
		/// </summary>	
		public void EndInit() {
			// Ends the deferral set by BeginInit and loads every recorded file into its model, in
			// the table's enumeration order.
			this._initializing = false;
			foreach (DictionaryEntry entry in this._fileNames) {
				this.LoadFileIntoModel(entry.Key as IGanttModel, entry.Value as string);
			}
		}

		/// <summary>
		/// Picks the exclusion set by testing the instance against each interface in turn. An
		/// object implementing several interfaces gets the first match: activity before resource,
		/// constraint, reservation and model. Anything else gives null, and then nothing is
		/// excluded.
		/// </summary>
		internal static Internal.Collections.HashSet GetExcludedProperties(object instance) {
			if (instance as IActivity != null) {
				return _ActivityBaseAttributes;
			}
			if (instance as IResource != null) {
				return _ResourceBaseAttributes;
			}
			if (instance as IConstraint != null) {
				return _ConstraintBaseAttributes;
			}
			if (instance as IReservation != null) {
				return _ReservationBaseAttributes;
			}
			if (instance as IGanttModel != null) {
				return _ModelBaseAttributes;
			}
			return null;
		}

		/// <summary>
		/// Gets the SDXL file name associated with a model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>The path of the SDXL file.</returns>
		[	
		DefaultValue(""), 
		Editor(typeof(SDXLGenericEditor), typeof(UITypeEditor)), 
		Description("The SDXL file to load into the model."),
		Category("Data")
		]
		public string GetFileName(IGanttModel model) {
			// Extender getter that the designer shows as FileName on each model. A model with no
			// entry gets the empty string, which matches the DefaultValue attribute.
			string str = (string)this._fileNames[model];
			if (str != null) {
				return str;
			}
			return (str = string.Empty);
		}

		/// <summary>
		/// Gets a reference to the XML URL resolver.
		/// </summary>
		/// <returns>The XML URL resolver.</returns>
		protected virtual XmlUrlResolver GetXmlUrlResolver() {
			// LoadDocument uses this to resolve external entities while parsing.
			return SDXLResolver.Instance;
		}

		/// <summary>
		/// Initializes the XML document with its root, title and description.
		/// </summary>
		/// <param name="document">The XML document.</param>
		protected virtual void InitializeDocument(XmlDocument document) {
			// Creates the schedule root with the version attribute and title and desc children
			// from the current settings, then adds the schema location attributes. Both text
			// children come before any section the serializer appends later.
			XmlElement root = document.CreateElement("schedule");
			document.AppendChild(root);
			root.SetAttribute("version", _version);
			XmlElement title = document.CreateElement("title");
			title.InnerText = _title;
			root.AppendChild(title);
			XmlElement desc = document.CreateElement("desc");
			desc.InnerText = _description;
			root.AppendChild(desc);
			this.InitializeSchemaValidation(document);
		}

		/// <summary>
		/// Initializes the XML document schema.
		/// </summary>
		/// <param name="document">The XML document.</param>
		protected virtual void InitializeSchemaValidation(XmlDocument document) {
			// Declares the XML Schema instance namespace on the root and points
			// noNamespaceSchemaLocation at sdxl.xsd, the same name SDXLResolver serves from
			// embedded resources.
			XmlElement documentElement = document.DocumentElement;
			XmlAttribute node = document.CreateAttribute("xmlns:xsi");
			node.InnerText = "http://www.w3.org/2001/XMLSchema-instance";
			documentElement.Attributes.Append(node);
			// Created with the namespace URI so the xsi prefix binds to it. The explicit
			// declaration appended above puts that binding on the root element.
			XmlAttribute attribute2 = document.CreateAttribute("xsi:noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
			attribute2.InnerText = "sdxl.xsd";
			documentElement.Attributes.Append(attribute2);
		}

		/// <summary>
		/// Load an XML document.
		/// </summary>
		/// <param name="document">The XML document object.</param>
		/// <param name="reader">The source XML reader.</param>
		protected virtual void LoadDocument(XmlDocument document, XmlReader reader) {
			// Sets the resolver on the reader when it is an XmlTextReader or an
			// XmlValidatingReader, and otherwise on the document. It then loads the whole input.
			// The permission assert covers only the resolver assignment and is reverted in the
			// finally before parsing starts.
			new NamedPermissionSet("FullTrust").Assert();
			try {
				XmlResolver resolver = this.GetXmlUrlResolver();
				if (reader is XmlTextReader) {
					((XmlTextReader)reader).XmlResolver = resolver;
				}
				else if (reader is XmlValidatingReader) {
					((XmlValidatingReader)reader).XmlResolver = resolver;
				}
				else {
					document.XmlResolver = resolver;
				}
			}
			finally {
				CodeAccessPermission.RevertAssert();
			}
			document.Load(reader);
		}

		/// <summary>
		/// Empties the model's activities and resources, then reads the file or URL through
		/// Deserialize when the path is not empty. Everything happens inside BeginUpdate and
		/// EndUpdate, so the model sees one batch change.
		/// </summary>
		private void LoadFileIntoModel(IGanttModel model, string value) {
			model.BeginUpdate();
			try {
				model.Activities.Clear();
				model.Resources.Clear();
				// An empty value only clears the model, which is what SetFileName with null or an
				// empty string leads to.
				if (value.Length != 0) {
					
					PermissionSet permissions = new PermissionSet(null);
					permissions.AddPermission(new FileIOPermission(PermissionState.Unrestricted));
					permissions.AddPermission(new WebPermission(PermissionState.Unrestricted));
					permissions.Assert();
					
					XmlTextReader reader = null;
					// The inner finally closes the reader and reverts the assert even when parsing
					// throws, and the outer finally still calls EndUpdate.
					try {
						reader = new XmlTextReader(value);
						this.Deserialize(reader, model);
					}
					finally {
						if (reader != null) {
							reader.Close();
						}
						PermissionSet.RevertAssert();
					}
				}
			}
			finally {
				model.EndUpdate();
			}
		}

		/// <summary>
		/// Removes a disposed model's entry by setting an empty file name. Outside initialization
		/// this also runs LoadFileIntoModel, which clears that model's activities and resources.
		/// </summary>
		private void ModelDisposed(object source, EventArgs e) {
			IGanttModel model = (IGanttModel)source;
			this.SetFileName(model, null);
		}
		
		/// <summary>
		/// Raises the XmlElementDeserialized event.
		/// </summary>
		/// <param name="e">A XmlElementSerializedEventArgs that contains the event data.</param>
		protected internal virtual void OnXmlElementDeserialized(XmlElementSerializedEventArgs e) {
			// Handlers run synchronously, in the middle of reading, and receive the context's
			// shared args object.
			if (this.XmlElementDeserialized != null) {
				this.XmlElementDeserialized(this, e);
			}
		}

		/// <summary>
		/// Raises the XmlElementSerialized event.
		/// </summary>
		/// <param name="e">A XmlElementSerializedEventArgs that contains the event data.</param>
		protected internal virtual void OnXmlElementSerialized(XmlElementSerializedEventArgs e) {
			// Handlers run synchronously while the document is being built and may still change
			// the new element before it is saved.
			if (this.XmlElementSerialized != null) {
				this.XmlElementSerialized(this, e);
			}
		}
		
		/// <summary>
		/// Rewrites exact matches of oldId in reservation resource attributes, the resource
		/// counterpart of ActivityIDChanged.
		/// </summary>
		private void ResourceIDChanged(XmlDocument document, string id, string oldId) {
			XmlElement reservations = document.DocumentElement["reservations"];
			if (reservations != null) {
				this.ChangeReservationsResourceIDs(reservations, id, oldId);
			}
		}
		
		/// <summary>
		/// Serializes the provided model.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="model">The model to serialize.</param>
		public void Serialize(Stream stream, IGanttModel model) {
			// Writes through an indented XmlTextWriter over the caller's stream, which this method
			// does not close.
			this.Serialize(this.CreateXmlWriter(stream), model);
		}

		/// <summary>
		/// Serializes the provided model.
		/// </summary>
		/// <param name="writer">The writer containing the XML data.</param>
		/// <param name="model">The model to serialize.</param>
		public void Serialize(TextWriter writer, IGanttModel model) {
			this.Serialize(this.CreateXmlWriter(writer), model);
		}

		/// <summary>
		/// Serializes the provided model.
		/// </summary>
		/// <param name="writer">The XML data writer.</param>
		/// <param name="model">The model to serialize.</param>
		public virtual void Serialize(XmlWriter writer, IGanttModel model) {
			// Builds the whole document in memory, then writes model properties, resources,
			// activities, constraints and reservations in that order. It saves to the writer only
			// at the end, so nothing is written if a step throws.
			if (model == null) {
				throw new ArgumentNullException("model", "When serializing, the model cannot be null");
			}
			XmlDocument document = this.CreateXmlDocument();
			this.InitializeDocument(document);
			Context context = this.CreateContext(model);
			this.BeforeSerializing(document, context);
			this.SerializeModelProperties(document.DocumentElement, context);
			// Resources and activities are recorded in the context as they are written. The
			// constraints step needs the activity records to decide which constraints to keep.
			this.SerializeResourcesElement(document.DocumentElement, model.Resources, context);
			this.SerializeActivitiesElement(document.DocumentElement, model.Activities, context);
			this.SerializeConstraintsElement(document.DocumentElement, model.Constraints, context);
			// Reservations are written without checking that their activity and resource were
			// written.
			this.SerializeReservationsElement(document.DocumentElement, model.Reservations, context);
			this.AfterSerializing(document, context);
			document.Save(writer);
		}

		/// <summary>
		/// Serializes the activities to the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="activities">The activities to serialize.</param>
		public void SerializeActivities(Stream stream, IActivity[] activities) {
			this.SerializeActivities(this.CreateXmlWriter(stream), activities);
		}

		/// <summary>
		/// Serializes the activities to the provided writer.
		/// </summary>
		/// <param name="writer">The writer containing the XML data.</param>
		/// <param name="activities">The activities to serialize.</param>
		public void SerializeActivities(TextWriter writer, IActivity[] activities) {
			this.SerializeActivities(this.CreateXmlWriter(writer), activities);
		}

		/// <summary>
		/// Serializes the activities to the provided XML.
		/// </summary>
		/// <param name="writer">The XML data writer.</param>
		/// <param name="activities">The activities to serialize.</param>
		public void SerializeActivities(XmlWriter writer, IActivity[] activities) {
			// Writes nothing at all for an empty array, not even an empty document. The first
			// activity's model supplies the context. Constraints that GanttModelUtil gathers from
			// the activities are written only when both of their ends were written in this call.
			if (activities.Length != 0) {
				XmlDocument document = this.CreateXmlDocument();
				this.InitializeDocument(document);
				Context context = this.CreateContext(activities[0].GanttModel);
				this.BeforeSerializing(document, context);
				this.SerializeActivitiesElement(document.DocumentElement, activities, context);
				IConstraint[] constraints = GanttModelUtil.GetConstraints(activities);
				if (constraints.Length != 0) {
					this.SerializeConstraintsElement(document.DocumentElement, constraints, context);
				}
				this.AfterSerializing(document, context);
				document.Save(writer);
			}
		}

		/// <summary>
		/// Serializes the activity to a child element of an activities XML element.
		/// </summary>
		/// <param name="node">The parent XML element.</param>
		/// <param name="activities">The activities to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeActivities(XmlElement node, IActivity[] activities, Context context) {
			// Skips activities already written in this context, compared by ID. Each one is
			// recorded only after its element is complete, so its children are recorded before it.
			foreach (IActivity activity in activities) {
				if (!context.Contains(activity)) {
					this.SerializeActivityElement(node, activity, context);
					context.AddActivity(activity);
				}
			}
		}

		/// <summary>
		/// Copies the collection into an array so the array-based overload, which subclasses may
		/// override, handles nested activities too.
		/// </summary>
		private void SerializeActivities(XmlElement node, IActivityCollection activities, Context context) {
			IActivity[] array = new IActivity[activities.Count];
			activities.CopyTo(array, 0);
			this.SerializeActivities(node, array, context);
		}

		/// <summary>
		/// The dateFormat attribute records the pattern used for this document's dates, so a reader
		/// with a different setting still parses them. Declarations come first, then the items,
		/// then one event for the section with the array.
		/// </summary>
		private void SerializeActivitiesElement(XmlElement node, IActivity[] activities, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("activities");
			newChild.SetAttribute("dateFormat", context.DateFormat);
			node.AppendChild(newChild);
			this.SerializeActivityPropertyDescriptors(newChild, context);
			this.SerializeActivities(newChild, activities, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, activities, context);
			this.OnXmlElementSerialized(e);
		}

		private void SerializeActivitiesElement(XmlElement node, IActivityCollection activities, Context context) {
			IActivity[] array = new IActivity[activities.Count];
			activities.CopyTo(array, 0);
			this.SerializeActivitiesElement(node, array, context);
		}

		/// <summary>
		/// Serializes the activity to an activity XML element.
		/// </summary>
		/// <param name="element">The XML element containing the activity XML.</param>
		/// <param name="activity">The activity to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeActivity(XmlElement element, IActivity activity, Context context) {
			// Always writes id, start and end; name and info only when non-empty. Custom property
			// elements follow, then nested activity elements.
			element.SetAttribute("id", activity.ID);
			if ((activity.Name != null) && (activity.Name.Length != 0)) {
				element.SetAttribute("name", activity.Name);
			}
			element.SetAttribute("start", context.ConvertToString(activity.StartTime));
			// With AutoMilestone, a milestone's end is written equal to its start. That gives zero
			// duration, so a reader with AutoMilestone flags it as a milestone again.
			DateTime time = (context.AutoMilestone && activity.Milestone) ? activity.StartTime : activity.EndTime;
			element.SetAttribute("end", context.ConvertToString(time));
			if ((activity.Info != null) && (activity.Info.Length != 0)) {
				element.SetAttribute("info", activity.Info);
			}
			this.SerializeCustomActivityProperties(element, activity, context);
			if (activity.ChildActivities.Count != 0) {
				this.SerializeActivities(element, activity.ChildActivities, context);
			}
		}

		/// <summary>
		/// The element is appended before its content is written, so it is already in the tree
		/// while SerializeActivity and nested children run.
		/// </summary>
		private void SerializeActivityElement(XmlElement node, IActivity activity, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("activity");
			node.AppendChild(newChild);
			this.SerializeActivity(newChild, activity, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, activity, context);
			this.OnXmlElementSerialized(e);
		}
		
		/// <summary>
		/// The properties element is attached only when it received children, so no empty section
		/// appears.
		/// </summary>
		private void SerializeActivityPropertyDescriptors(XmlElement node, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("properties");
			context.SerializeXmlPropertyDescriptors(newChild, typeof(IActivity));
			if (newChild.HasChildNodes) {
				node.AppendChild(newChild);
			}
		}

		/// <summary>
		/// Serializes a constraint to a constraint XML element.
		/// </summary>
		/// <param name="element">The XML element containing the constraint XML.</param>
		/// <param name="constraint">The constraint to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeConstraint(XmlElement element, IConstraint constraint, Context context) {
			// Endpoints are written by activity ID. A reader maps them back through the file IDs
			// it read in the same pass, or through the model.
			element.SetAttribute("from", constraint.FromActivity.ID);
			element.SetAttribute("to", constraint.ToActivity.ID);
			element.SetAttribute("type", context.ConvertToString(constraint.Type));
			if ((constraint.Info != null) && (constraint.Info.Length != 0)) {
				element.SetAttribute("info", constraint.Info);
			}
			this.SerializeCustomConstraintProperties(element, constraint, context);
		}

		/// <summary>
		/// Appends the element first, fills it, then raises one event for it.
		/// </summary>
		private void SerializeConstraintElement(XmlElement node, IConstraint constraint, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("constraint");
			node.AppendChild(newChild);
			this.SerializeConstraint(newChild, constraint, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, constraint, context);
			this.OnXmlElementSerialized(e);
		}
		
		/// <summary>
		/// Attached only when there is at least one declaration.
		/// </summary>
		private void SerializeConstraintPropertyDescriptors(XmlElement node, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("properties");
			context.SerializeXmlPropertyDescriptors(newChild, typeof(IConstraint));
			if (newChild.HasChildNodes) {
				node.AppendChild(newChild);
			}
		}
		
		/// <summary>
		/// Serializes the constraints to the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="constraints">The constraints to serialize.</param>
		public void SerializeConstraints(Stream stream, IConstraint[] constraints) {
			// Writes through an indented XmlTextWriter over the caller's stream.
			this.SerializeConstraints(this.CreateXmlWriter(stream), constraints);
		}

		/// <summary>
		/// Serializes the constraints to the provided writer.
		/// </summary>
		/// <param name="writer">The writer containing the XML data.</param>
		/// <param name="constraints">The constraints to serialize.</param>
		public void SerializeConstraints(TextWriter writer, IConstraint[] constraints) {
			this.SerializeConstraints(this.CreateXmlWriter(writer), constraints);
		}

		/// <summary>
		/// Serializes the constraints to the provided XML.
		/// </summary>
		/// <param name="writer">The XML data writer.</param>
		/// <param name="constraints">The constraints to serialize.</param>
		public void SerializeConstraints(XmlWriter writer, IConstraint[] constraints) {
			// Marks both ends of every constraint as known before writing. The Contains filter in
			// the element writer then lets every constraint through even though no activity
			// elements are written. An empty array writes nothing.
			if (constraints.Length != 0) {
				XmlDocument document = this.CreateXmlDocument();
				this.InitializeDocument(document);
				Context context = this.CreateContext(constraints[0].GanttModel);
				foreach (IConstraint constraint in constraints) {
					context.AddActivity(constraint.FromActivity);
					context.AddActivity(constraint.ToActivity);
				}
				this.BeforeSerializing(document, context);
				this.SerializeConstraintsElement(document.DocumentElement, constraints, context);
				this.AfterSerializing(document, context);
				document.Save(writer);
			}
		}

		/// <summary>
		/// Serializes the constraint to a child element of a constraints XML element.
		/// </summary>
		/// <param name="node">The parent XML element.</param>
		/// <param name="constraints">The constraints to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeConstraints(XmlElement node, IConstraint[] constraints, Context context) {
			// A constraint is written only when both endpoint IDs are recorded in the context. In
			// a full Serialize, that means both activities were written earlier in the same
			// document.
			foreach (IConstraint constraint in constraints) {
				if (context.Contains(constraint.FromActivity) && context.Contains(constraint.ToActivity)) {
					this.SerializeConstraintElement(node, constraint, context);
				}
			}
		}

		/// <summary>
		/// Declarations first, then constraints, then one event for the section carrying the whole
		/// input array, including constraints that were filtered out.
		/// </summary>
		private void SerializeConstraintsElement(XmlElement node, IConstraint[] constraints, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("constraints");
			node.AppendChild(newChild);
			this.SerializeConstraintPropertyDescriptors(newChild, context);
			this.SerializeConstraints(newChild, constraints, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, constraints, context);
			this.OnXmlElementSerialized(e);
		}

		private void SerializeConstraintsElement(XmlElement node, IConstraintCollection constraints, Context context) {
			IConstraint[] array = new IConstraint[constraints.Count];
			constraints.CopyTo(array, 0);
			this.SerializeConstraintsElement(node, array, context);
		}

		/// <summary>
		/// Serializes the custom activity to an activity XML element.
		/// </summary>
		/// <param name="element">The XML element containing the constraint XML.</param>
		/// <param name="activity">The activity to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeCustomActivityProperties(XmlElement element, IActivity activity, Context context) {
			// Hook for subclasses. By default it writes every serializable extra property of the
			// activity as a property element and raises an event per element.
			context.SerializeXmlProperties(element, activity, this);
		}

		/// <summary>
		/// Serializes the custom constraint to a constraint XML element.
		/// </summary>
		/// <param name="element">The XML element containing the constraint XML.</param>
		/// <param name="constraint">The constraint to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeCustomConstraintProperties(XmlElement element, IConstraint constraint, Context context) {
			// Same default as for activities, for the constraint's extra properties.
			context.SerializeXmlProperties(element, constraint, this);
		}

		/// <summary>
		/// Serializes the custom reservation to a reservation XML element.
		/// </summary>
		/// <param name="element">The XML element containing the reservation XML.</param>
		/// <param name="reservation">The reservation to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeCustomReservationProperties(XmlElement element, IReservation reservation, Context context) {
			// Same default as for activities, for the reservation's extra properties, which
			// include Units.
			context.SerializeXmlProperties(element, reservation, this);
		}

		/// <summary>
		/// Serializes the custom resource to an resource XML element.
		/// </summary>
		/// <param name="element">The XML element containing the resource XML.</param>
		/// <param name="resource">The resource to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeCustomResourceProperties(XmlElement element, IResource resource, Context context) {
			// Same default as for activities, for the resource's extra properties.
			context.SerializeXmlProperties(element, resource, this);
		}

		/// <summary>
		/// Model-level properties are written as property elements directly under the root, before
		/// any section, which is where DeserializeModelProperties looks for them.
		/// </summary>
		private void SerializeModelProperties(XmlElement node, Context context) {
			context.SerializeXmlProperties(node, context.GanttModel, this);
		}

		/// <summary>
		/// Serializes the reservation to a reservation XML element.
		/// </summary>
		/// <param name="element">The XML element containing the reservation XML.</param>
		/// <param name="reservation">The reservation to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeReservation(XmlElement element, IReservation reservation, Context context) {
			// Resource and activity are written by ID; info is written only when non-empty.
			element.SetAttribute("resource", reservation.Resource.ID);
			element.SetAttribute("activity", reservation.Activity.ID);
			if ((reservation.Info != null) && (reservation.Info.Length != 0)) {
				element.SetAttribute("info", reservation.Info);
			}
			this.SerializeCustomReservationProperties(element, reservation, context);
		}

		/// <summary>
		/// Appends the element first, fills it, then raises one event for it.
		/// </summary>
		private void SerializeReservationElement(XmlElement node, IReservation reservation, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("reservation");
			node.AppendChild(newChild);
			this.SerializeReservation(newChild, reservation, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, reservation, context);
			this.OnXmlElementSerialized(e);
		}

		/// <summary>
		/// Attached only when there is at least one declaration.
		/// </summary>
		private void SerializeReservationPropertyDescriptors(XmlElement node, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("properties");
			context.SerializeXmlPropertyDescriptors(newChild, typeof(IReservation));
			if (newChild.HasChildNodes) {
				node.AppendChild(newChild);
			}
		}
		
		/// <summary>
		/// Serializes the reservations to the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="reservations">The reservations to serialize.</param>
		public void SerializeReservations(Stream stream, IReservation[] reservations) {
			// Writes through an indented XmlTextWriter over the caller's stream.
			this.SerializeReservations(this.CreateXmlWriter(stream), reservations);
		}

		/// <summary>
		/// Serializes the reservations to the provided writer.
		/// </summary>
		/// <param name="writer">The writer containing the XML data.</param>
		/// <param name="reservations">The reservations to serialize.</param>
		public void SerializeReservations(TextWriter writer, IReservation[] reservations) {
			this.SerializeReservations(this.CreateXmlWriter(writer), reservations);
		}

		/// <summary>
		/// Serializes the reservations to the provided XML.
		/// </summary>
		/// <param name="writer">The XML data writer.</param>
		/// <param name="reservations">The reservations to serialize.</param>
		public void SerializeReservations(XmlWriter writer, IReservation[] reservations) {
			// Writes nothing for an empty array. The first reservation's model supplies the
			// context, and no activity or resource elements are written with the reservations.
			if (reservations.Length != 0) {
				XmlDocument document = this.CreateXmlDocument();
				this.InitializeDocument(document);
				Context context = this.CreateContext(reservations[0].GanttModel);
				this.BeforeSerializing(document, context);
				this.SerializeReservationsElement(document.DocumentElement, reservations, context);
				this.AfterSerializing(document, context);
				document.Save(writer);
			}
		}

		/// <summary>
		/// Serializes the reservation to a child element of a reservations XML element.
		/// </summary>
		/// <param name="node">The parent XML element.</param>
		/// <param name="reservations">The reservations to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeReservations(XmlElement node, IReservation[] reservations, Context context) {
			// Has no duplicate check: every reservation in the array is written.
			foreach (IReservation reservation in reservations) {
				this.SerializeReservationElement(node, reservation, context);
			}
		}

		/// <summary>
		/// Copies the collection into an array for the array-based writer.
		/// </summary>
		private void SerializeReservationsElement(XmlElement node, IReservationCollection reservations, Context context) {
			IReservation[] array = new IReservation[reservations.Count];
			reservations.CopyTo(array, 0);
			this.SerializeReservationsElement(node, array, context);
		}

		/// <summary>
		/// Declarations first, then reservations, then one event for the section with the array.
		/// </summary>
		private void SerializeReservationsElement(XmlElement node, IReservation[] reservations, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("reservations");
			node.AppendChild(newChild);
			this.SerializeReservationPropertyDescriptors(newChild, context);
			this.SerializeReservations(newChild, reservations, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, reservations, context);
			this.OnXmlElementSerialized(e);
		}

		/// <summary>
		/// Serializes the resource to a resource XML element.
		/// </summary>
		/// <param name="element">The XML element containing the resource XML.</param>
		/// <param name="resource">The resource to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeResource(XmlElement element, IResource resource, Context context) {
			// Always writes id and quantity, where quantity is MaxUnits in XmlConvert float form.
			// Name and info are written only when non-empty. Custom properties follow, then nested
			// resources.
			element.SetAttribute("id", resource.ID);
			if ((resource.Name != null) && (resource.Name.Length != 0)) {
				element.SetAttribute("name", resource.Name);
			}
			element.SetAttribute("quantity", context.ConvertToString(resource.MaxUnits));
			if ((resource.Info != null) && (resource.Info.Length != 0)) {
				element.SetAttribute("info", resource.Info);
			}
			this.SerializeCustomResourceProperties(element, resource, context);
			if (resource.ChildResources.Count != 0) {
				this.SerializeResources(element, resource.ChildResources, context);
			}
		}

		/// <summary>
		/// Appends the element first, fills it, then raises one event for it.
		/// </summary>
		private void SerializeResourceElement(XmlElement node, IResource resource, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("resource");
			node.AppendChild(newChild);
			this.SerializeResource(newChild, resource, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, resource, context);
			this.OnXmlElementSerialized(e);
		}
		
		/// <summary>
		/// Attached only when there is at least one declaration.
		/// </summary>
		private void SerializeResourcePropertyDescriptors(XmlElement node, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("properties");
			context.SerializeXmlPropertyDescriptors(newChild, typeof(IResource));
			if (newChild.HasChildNodes) {
				node.AppendChild(newChild);
			}
		}
		
		/// <summary>
		/// Serializes the resources to the provided stream.
		/// </summary>
		/// <param name="stream">The stream containing the XML data.</param>
		/// <param name="resources">The resources to serialize.</param>
		public void SerializeResources(Stream stream, IResource[] resources) {
			// Writes through an indented XmlTextWriter over the caller's stream.
			this.SerializeResources(this.CreateXmlWriter(stream), resources);
		}

		/// <summary>
		/// Serializes the resources to the provided writer.
		/// </summary>
		/// <param name="writer">The writer containing the XML data.</param>
		/// <param name="resources">The resources to serialize.</param>
		public void SerializeResources(TextWriter writer, IResource[] resources) {
			this.SerializeResources(this.CreateXmlWriter(writer), resources);
		}

		/// <summary>
		/// Serializes the resources to the provided XML.
		/// </summary>
		/// <param name="writer">The XML data writer.</param>
		/// <param name="resources">The resources to serialize.</param>
		public void SerializeResources(XmlWriter writer, IResource[] resources) {
			// Writes nothing for an empty array. The first resource's model supplies the context.
			if (resources.Length != 0) {
				XmlDocument document = this.CreateXmlDocument();
				this.InitializeDocument(document);
				Context context = this.CreateContext(resources[0].GanttModel);
				this.BeforeSerializing(document, context);
				this.SerializeResourcesElement(document.DocumentElement, resources, context);
				this.AfterSerializing(document, context);
				document.Save(writer);
			}
		}
		/// <summary>
		/// Copies the child collection into an array so nested resources go through the overridable
		/// array writer.
		/// </summary>
		private void SerializeResources(XmlElement node, IResourceCollection resources, Context context) {
			IResource[] array = new IResource[resources.Count];
			resources.CopyTo(array, 0);
			this.SerializeResources(node, array, context);
		}
		/// <summary>
		/// Serializes the resource to a child element of an resources XML element.
		/// </summary>
		/// <param name="node">The parent XML element.</param>
		/// <param name="resources">The resources to serialize.</param>
		/// <param name="context">The context used by the serializer.</param>
		protected virtual void SerializeResources(XmlElement node, IResource[] resources, Context context) {
			// Skips resources already written in this context, compared by ID. Each is recorded
			// after its element and children are complete.
			foreach (IResource resource in resources) {
				if (!context.Contains(resource)) {
					this.SerializeResourceElement(node, resource, context);
					context.AddResource(resource);
				}
			}
		}

		/// <summary>
		/// Declarations first, then resources, then one event for the section with the array.
		/// </summary>
		private void SerializeResourcesElement(XmlElement node, IResource[] resources, Context context) {
			XmlElement newChild = node.OwnerDocument.CreateElement("resources");
			node.AppendChild(newChild);
			this.SerializeResourcePropertyDescriptors(newChild, context);
			this.SerializeResources(newChild, resources, context);
			XmlElementSerializedEventArgs e = context.Args;
			e.SetValues(newChild, resources, context);
			this.OnXmlElementSerialized(e);
		}

		/// <summary>
		/// Copies the collection into an array for the array-based section writer.
		/// </summary>
		private void SerializeResourcesElement(XmlElement node, IResourceCollection resources, Context context) {
			IResource[] array = new IResource[resources.Count];
			resources.CopyTo(array, 0);
			this.SerializeResourcesElement(node, array, context);
		}

		/// <summary>
		/// Sets the SDXL file name that a model will be associated with.
		/// </summary>
		/// <param name="model">The model to associate with.</param>
		/// <param name="value">The SDXL filename to associate with.</param>
		public void SetFileName(IGanttModel model, string value) {
			// A null model is ignored. Null and empty names both mean no file: the entry is
			// removed and its Disposed handler detached. A non-empty name is stored with a
			// Disposed handler attached. Unless initializing, the model is then reloaded, which
			// for an empty name only clears its activities and resources.
			if (model != null) {
				if (value == null) {
					value = string.Empty;
				}
				if (value.Length == 0) {
					if (this._fileNames.ContainsKey(model)) {
						if (model is IComponent) {
							((IComponent)model).Disposed -= new EventHandler(this.ModelDisposed);
						}
						this._fileNames.Remove(model);
					}
				}
				else {
					if (model is IComponent) {
						((IComponent)model).Disposed += new EventHandler(this.ModelDisposed);
					}
					this._fileNames[model] = value;
				}
				if (!this._initializing) {
					this.LoadFileIntoModel(model, value);
				}
			}
		}

		/// <summary>
		/// Makes the FileName extender property appear only on Gantt models.
		/// </summary>
		bool IExtenderProvider.CanExtend(object target) {
			return target is IGanttModel;
		}
		
		#endregion
		
		#endregion
	
		#region Properties
		
		/// <summary>
		/// Indicates whether activities with a zero duration should be interpreted as milestones.
		/// </summary>
		[
		DefaultValue(false), 
		Description("Indicates whether activities with a zero duration should be interpreted as milestones."),
		Category("Data")
		]
		public bool AutoMilestone {
			// Copied into each Context when it is created, so a change affects only operations
			// started later.
			get {
				return this._autoMilestone;
			}
			set {
				this._autoMilestone = value;
			}
		}
		
		/// <summary>
		/// The date format that will be used when serializing.
		/// </summary>
		[
		DefaultValue(DefaultDateFormat), 
		Description("The date format that will be used when serializing."),
		Category("Data")
		]
		public string DateFormat {
			// Also copied per context. When reading, an activities element's dateFormat attribute
			// overrides it for that pass only.
			get {
				return this._dateFormat;
			}
			set {
				this._dateFormat = value;
			}
		}

		/// <summary>
		/// The description of the XML document.
		/// </summary>
		[
		DefaultValue(DefaultDescription), 
		Description("The description of the XML document."),
		Category("Data")
		]
		public string Description {
			// InitializeDocument uses this when writing. Reading never looks at a file's desc,
			// title or version.
			get {
				return this._description;
			}
			set {
				this._description = value;
			}
		}
		
		/// <summary>
		/// The title of the XML document.
		/// </summary>
		[
		DefaultValue(DefaultTitle), 
		Description("The title of the XML document."),
		Category("Data")
		]
		public string Title {
			get {
				return this._title;
			}
			set {
				this._title = value;
			}
		}
		
		/// <summary>
		/// The version of the XML document.
		/// </summary>
		[
		DefaultValue(DefaultVersion), 
		Description("The version of the XML document."),
		Category("Data")
		]
		public string Version {
			get {
				return this._version;
			}
			set {
				this._version = value;
			}
		}

		#endregion
		
	}
	#endregion
}
