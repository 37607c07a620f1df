namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Объект дерева объектов комплекса (навигатор, главное меню, панели инструментов).
    /// </summary>
    public interface ILeaf : ILeafTree<ILeaf>
    {
        /// <summary>Ссылка объекта (objects.link)</summary>
        string Link { get; }
        /// <summary>Ссылка объекта, на который перенаправлен этот (objects.rel_id)</summary>
        string RelID { get; }
        /// <summary>Код родительского объекта</summary>
        string ParentCode { get; }
        /// <summary>Доступ пользователя</summary>
        int Access { get; }
        /// <summary>Доступ по умолчанию</summary>
        int AccessBase { get; }
        ViewMask Mask { get; }
        UINodeStyle NodeStyle { get; }
        string SelectedImage { get; }
        string HotKey { get; }
        string Link_Var { get; }
        string PluginName { get; }
        string PluginNameWeb { get; }
    }
}
