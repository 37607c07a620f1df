/*
 * The general row-controller reference converter, which gives IGanttRowController as the component
 * type to its base ObjectReferenceConverter.
 */
using System;
using System.Web.UI.Design;
namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
    internal class RowControllerConverter : QUAVANIA.Views.Internal.ObjectReferenceConverter
    {
        protected override Type GetComponentType()
        {
            return typeof(QUAVANIA.Views.Gantt.Windows.Forms.IGanttRowController);
        }
    }
}
