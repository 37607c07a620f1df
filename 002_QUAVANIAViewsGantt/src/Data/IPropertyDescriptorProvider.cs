/*
 * Declares a contract that returns a PropertyDescriptorCollection for a type, given a base type
 * and an attribute array.
 */
using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
    public interface IPropertyDescriptorProvider
    {
        PropertyDescriptorCollection GetProperties(Type baseType, Type type, Attribute[] attrs);
    }
}
