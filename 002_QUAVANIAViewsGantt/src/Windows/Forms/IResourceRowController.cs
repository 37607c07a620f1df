/*
 * Extends the Gantt row controller to fetch resources by row index, the current resource, and all
 * selected resources.
 */
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public interface IResourceRowController : IGanttRowController
    {
        IResource GetCurrentResource();
        IResource GetResourceAt( int rowIndex );
        IResource[] GetSelectedResources();
    }
}
