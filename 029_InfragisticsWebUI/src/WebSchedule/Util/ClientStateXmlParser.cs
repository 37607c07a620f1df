/*
 * Copies client-posted XML state onto a server-side object graph by matching XML names to property
 * names through TypeDescriptor. For an array, ProcessXmlData fills elements by index. Otherwise it
 * sets properties from the node's attributes and then recurses into child elements whose names
 * match properties, passing each property's current value as the new target. Properties carrying
 * LinkedEventAttribute are first offered to a method on the control, which may consume the value
 * instead of the plain property set.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;


using System.Web.UI.WebControls;
using System.Web;


//ignore C4635
#pragma warning disable 1591
namespace Infragistics.WebUI.WebSchedule.Util
{
	public class ClientStateXmlParser
	{
		public static void ProcessXmlData(WebControl control, XmlNode node, object currentObj)
		{
			ClientStateXmlParser.ProcessXmlData(control, node, currentObj, false);		
		}

		public static void ProcessXmlData(WebControl control, XmlNode node, object currentObj, bool ignoreCase)
		{
			if (node == null || currentObj == null)
				return;

			object value = null;

			if (currentObj is Array)
			{
				Array arr = (Array)currentObj;

				// Each child must carry both Index and Value attributes; other children are
				// skipped. A non-numeric Index throws from Convert.ToInt32, and an index outside
				// the array throws from SetValue, so the array must already be sized for the
				// posted data.
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child != null && child.Attributes != null && child.Attributes["Index"] != null && child.Attributes["Value"] != null)
					{
						int index = Convert.ToInt32(child.Attributes["Index"].Value);
						value = HttpUtility.UrlDecode(child.Attributes["Value"].Value);

						// Conversion uses the array's element type. If no string converter exists,
						// the decoded string itself is stored.
						TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(arr.GetType().GetElementType() );

						if (converter != null && converter.CanConvertFrom(typeof(String)))
						{
							value = converter.ConvertFromString((string)value);
						}

						arr.SetValue(value, index);
					}
				}
			}			
			else
			{
				foreach (XmlAttribute attr in node.Attributes)
				{
					System.ComponentModel.PropertyDescriptorCollection propDescs = System.ComponentModel.TypeDescriptor.GetProperties(currentObj);
					PropertyDescriptor propDesc = propDescs.Find(attr.Name, ignoreCase);
					if (propDesc != null)
					{
						// Values are saved url-encoded on the client, so decode them here.
						value = HttpUtility.UrlDecode(attr.Value);
						
                        // Properties whose converter cannot read a string, unless they are typed
                        // object, are left unchanged.
                        if (propDesc.Converter.CanConvertFrom(typeof(String)) || propDesc.PropertyType == typeof(object) )
						{
                            // Properties typed as object receive the raw string so that
                            // the owning object can process it itself.
                            if (propDesc.PropertyType != typeof(object))
                                value = propDesc.Converter.ConvertFromString((string)value);
							
							bool isItemProcessed = false;
							Attribute attribute = propDesc.Attributes[typeof(LinkedEventAttribute)];
							if(attribute != null)
							{
                                // The named method is looked up as a public instance method on the
                                // control's runtime type and invoked with the converted value. Its
                                // bool result decides whether the value was consumed.
                                MethodInfo info = control.GetType().GetMethod(((LinkedEventAttribute)attribute).EventName);

                                bool isItemProcessed2 =
                                            (bool)info.Invoke(
                                                control,
                                                new object[1] { value });

                                isItemProcessed = isItemProcessed2;
							}
							if(!isItemProcessed)
								propDesc.SetValue(currentObj, value);
						}
					}
				}

				// recursively walk the xml tree downward
				foreach (XmlNode child in node.ChildNodes)
				{
					// Only child elements named after a property are followed. The target is the
					// property's current value, so it must already exist; a null value ends that
					// branch at the guard at the top of ProcessXmlData.
					System.ComponentModel.PropertyDescriptorCollection propDescs = System.ComponentModel.TypeDescriptor.GetProperties(currentObj);
					PropertyDescriptor propDesc = propDescs.Find(child.Name, ignoreCase);
					if (propDesc != null)
					{
						ClientStateXmlParser.ProcessXmlData(control, child, propDesc.GetValue(currentObj));
					}
				}
			}			
		}
	}

	#region HelperClasses

	/// <summary>
	/// Links a property to a control method by name for ProcessXmlData.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=true , Inherited=false)]
	internal sealed class LinkedEventAttribute : Attribute
	{
		internal string eventName;

		internal LinkedEventAttribute( string eventName) 
		{ 
			this.eventName = eventName;
		}

		internal string EventName
		{
			get
			{
				return this.eventName;
			}
		}
	}
	#endregion // HelperClasses
}
