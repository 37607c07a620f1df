/*
 * Carries one child script descriptor (hash key, type, name, id and properties) as five string
 * slots of ObjectBase, indexes 0 to 4, which PropCount of 5 matches. ContainerGridBot adds these
 * after the expand and collapse buttons when saving client objects. Unset values read as empty
 * strings.
 */
using System;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
    internal class DescriptorObject : ObjectBase
    {
        public DescriptorObject(string hashKey, string type, string id, string name, string props)
        {
            HashKey = hashKey;
            Type = type;
            Name = name;
            Id = id;
            Props = props;
        }

        public string HashKey
        {
            get { return GetValue(0, string.Empty); }
            set { this.SetValue(0, value); }
        }
        public string Type
        {
            get { return GetValue(1, string.Empty); }
            set { this.SetValue(1, value); }
        }
        public string Name
        {
            get { return GetValue(2, string.Empty); }
            set { this.SetValue(2, value); }
        }
        public string Id
        {
            get { return GetValue(3, string.Empty); }
            set { this.SetValue(3, value); }
        }
        public string Props
        {
            get { return GetValue(4, string.Empty); }
            set { this.SetValue(4, value); }
        }
        protected override int PropCount
        {
            get { return 5; }
        }
    }
}
