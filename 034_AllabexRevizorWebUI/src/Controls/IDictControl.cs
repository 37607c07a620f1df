namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Marks a control that picks values of a dictionary (DictionaryControl).
    /// </summary>
    public interface IDictControl
    {
    }
}
