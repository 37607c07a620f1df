/*
 * Marks a method with an attribute that carries no data and can be applied at most once per
 * method.
 */
using System;

namespace Skinny
{
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
        internal sealed class MethodAttribute : Attribute
        {
                public MethodAttribute()
                        : base() { }
        }
}
