/*
 * Lists the modes a selection list or reference book can be opened in. Only the first member has
 * an explicit value (0), so every later member's number is its position. Inserting, removing or
 * reordering members therefore renumbers all the members after that point.
 */
namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Режим, в котором открыт список (справочник): выбор одной или нескольких записей, просмотр, редактирование.
    /// </summary>
    public enum SelectListAction
    {
        Select = 0,
        SingleSelect,
        Multiselect,
        MultiSelect,
        DirectSelect,
        Dictionary,
        Add,
        UpdateList,
        ShowSelectedFirst,
        Multi,
        STASKList2,
        NoSelect,
        MultipleWithClear,
        SelectAll,
        SelectAfterAll,
        SELECT,
        Open,
        OnSelect,
        Empty,
        Virtual,
        ViewOnly,
        UpdInfo,
        Structure,
        Single,
        ShowListAndSelect,
        Selecter,
        SPERSONList,
        Picker,
        Organization,
        OneSelect,
        OnReferenceSelect,
        NotInActions,
        Filter,
        Edit,
        Assigned,
        Append,
        All
    }
}
