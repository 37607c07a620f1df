namespace Allabex.Core.WebViews.Utils
{
    /// <summary>
    /// Как CodeGenerate задает значение атрибута: тип значения (typeof) или редактор ссылки.
    /// </summary>
    public enum AttributeType
    {
        Type,
        ReferEditor
    }
}
