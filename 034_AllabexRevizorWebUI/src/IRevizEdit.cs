using Allabex.Core.DomainObjects;
using Allabex.Revizor.DomainControllers;

/// <summary>
/// Интерфейс для формы, которая используется на нескольких страницах
/// </summary>
interface IRevizEdit
{
    /// <summary>
    /// Link and PageId are strings; the data for the form comes through the UpdController.
    /// </summary>
    string Link
    {
        get;
        set;
    }

    string PageId
    {
        get;
        set;
    }

    UpdController UpdController
    {
        get;
        set;
    }
    /// <summary>
    /// Получить параметры для последующего применения в UpdController для поиска в базе данных информации для заполнения формы. 
    /// </summary>
    void GetData();
}
