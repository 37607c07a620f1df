/*
 * Declares an assembly-level attribute that can be repeated, once per resource, pairing an
 * embedded resource name with a content type and a substitution flag. The two-argument constructor
 * leaves PerformSubstitution at its default of false.
 */
using System;

namespace Allabex.Core.WebResources
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class WebResourceAttribute : Attribute
    {

        #region  Constructors & Destructors 

        public WebResourceAttribute(string resourceName, string contentType)
        {
            WebResource = resourceName;
            ContentType = contentType;
        }

        public WebResourceAttribute(string resourceName, string contentType, bool substitute)
        {
            WebResource = resourceName;
            ContentType = contentType;
            PerformSubstitution = substitute;
        }

        #endregion

        #region Public Properties

        public bool PerformSubstitution { get; set; }

        public string WebResource { get; set; }

        public string ContentType { get; set; }

        #endregion
    }
}
