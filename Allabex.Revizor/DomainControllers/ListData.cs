using System.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Данные списка: набор по схеме контроллера, первая таблица - записи списка.
    /// </summary>
    public class ListData
    {
        public ListData(DataSet dataSet)
        {
            DataSet = dataSet;
        }

        public DataSet DataSet { get; private set; }
    }
}
