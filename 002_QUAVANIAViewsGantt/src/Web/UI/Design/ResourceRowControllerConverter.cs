/*
 * A property-grid reference converter that gives IResourceRowController as the component type to
 * its base ObjectReferenceConverter.
 */
using System;
using System.Web.UI;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class ResourceRowControllerConverter : QUAVANIA.Views.Internal.ObjectReferenceConverter
    {
        protected override Type GetComponentType()
        {
            return typeof(QUAVANIA.Views.Gantt.Windows.Forms.IResourceRowController);
        }
    }
}
