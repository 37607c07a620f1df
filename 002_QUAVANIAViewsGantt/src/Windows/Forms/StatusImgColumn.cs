/*
 * Supplies the status icons for an image table column. GetImages reads the row's value and passes
 * it to GetActivityImages only when it is an IActivity, and GetActivityImages maps the activity's
 * Status text to one image resource key. Subclasses can override GetActivityImages to change that
 * mapping.
 */
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;
using System.Collections;
using System.Drawing;
using Allabex.Core;
using Allabex.Core.ResourceProvider;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Статус "На доработку" -- красный
    /// Статус "На согласование" -- желтый
    /// Статус "Отклонено" -- серая
    /// Статус "Предложение" -- фиолетовый
    /// Статус "Проект" -- синяя
    /// Статус "Согласовано" -- светло-синяя
    /// Статус "Утверждено" -- зеленая
    /// </summary>
    public class StatusImgColumn : ImageTableColumn
    {
        protected override Image[] GetImages(int rowIndex)
        {
            // Rows whose value is not an activity, including a null value, get null rather than an
            // empty array.
            object value = Table.GetValueAt(rowIndex);
            if (value is IActivity)
            {
                return GetActivityImages(value as IActivity);
            }
            return null;
        }

        protected virtual Image[] GetActivityImages(IActivity activity)
        {

            ArrayList images = new ArrayList();
            // Statuses are matched by exact, case-sensitive string equality, and at most one image
            // is added. A null status, or one matching none of the seven, leaves the list empty,
            // so the method returns a zero-length array.
            if (activity.Status == "На доработку")
            {
                images.Add(ResourceProvider.LoadImage("status_red", null));
            }
            else if (activity.Status == "На согласование")
            {
                images.Add(ResourceProvider.LoadImage("status_yellow", null));
            }
            else if (activity.Status == "Отклонено")
            {
                images.Add(ResourceProvider.LoadImage("status_gray", null));
            }
            else if (activity.Status == "Предложение")
            {
                images.Add(ResourceProvider.LoadImage("status_pink", null));
            }
            else if (activity.Status == "Проект")
            {
                images.Add(ResourceProvider.LoadImage("status_blue", null));
            }
            else if (activity.Status == "Согласовано")
            {
                images.Add(ResourceProvider.LoadImage("status_light_blue", null));
            }
            else if (activity.Status == "Утверждено")
            {
                images.Add(ResourceProvider.LoadImage("status_green", null));
            }
            return (Image[])images.ToArray(typeof(Image));
        }
    }
}
