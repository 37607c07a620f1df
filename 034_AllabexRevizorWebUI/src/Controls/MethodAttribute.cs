/*
 * Declares a parameterless marker attribute, allowed at most once per method.
 */
using System;

namespace Allabex.Revizor.Web.UI.Controls
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  sealed class MethodAttribute : Attribute
  {
    public MethodAttribute()
    {
    }
  }
}
