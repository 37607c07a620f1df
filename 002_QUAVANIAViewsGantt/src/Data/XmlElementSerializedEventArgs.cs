/*
 * Event data describing one serialized XML element: the element, the object it was written from
 * and the serializer context.
 */
using System;
using System.Xml;

namespace QUAVANIA.Views.Gantt.Data
{
	public class XmlElementSerializedEventArgs : EventArgs
	{
		private GanttModelXmlSerializer.Context _context;
		private XmlElement _element;
		private object _obj;

		/// <summary>
		/// Values are not set by the constructor but afterwards through SetValues, so every
		/// property returns null until that call.
		/// </summary>
		internal XmlElementSerializedEventArgs()
		{
		}

		internal void SetValues(XmlElement element, object obj, GanttModelXmlSerializer.Context context)
		{
			_element = element;
			_obj = obj;
			_context = context;
		}

		public GanttModelXmlSerializer.Context Context
		{
			get { return _context; }
		}

		public object Object
		{
			get { return _obj; }
		}

		public XmlElement XmlElement
		{
			get { return _element; }
		}
	}
}
