using System;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Ранее введенные значения поля Column таблицы Table (таблица previous_value): последние
    /// MaxTop разных значений, новые сверху. Group - второе число свойства "Previously" поля.
    /// </summary>
    [Serializable]
    public class PreviousListController
    {
        public PreviousListController()
        {
            MaxTop = 10;
        }

        public string Table { get; set; }

        public string Column { get; set; }

        public int MaxTop { get; set; }

        public int Group { get; set; }

        /// <summary>
        /// Значения (столбец Column)
        /// </summary>
        public DataTable DataTable { get; private set; }

        public void GetData()
        {
            var table = DataAccess.Fill(
                "SELECT val FROM (SELECT val, max(dt) AS dt FROM previous_value WHERE tbl = @tbl AND col = @col GROUP BY val) v " +
                "ORDER BY dt DESC LIMIT @top",
                DataAccess.Param("tbl", Table), DataAccess.Param("col", Column), DataAccess.Param("top", MaxTop > 0 ? MaxTop : 10));
            table.Columns["val"].ColumnName = Column;
            DataTable = table;
        }

        /// <summary>
        /// Запоминает введенное значение (пустое не запоминается)
        /// </summary>
        public void Add(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            DataAccess.ExecuteNonQuery("INSERT INTO previous_value (tbl, col, val) VALUES (@tbl, @col, @val)",
                DataAccess.Param("tbl", Table), DataAccess.Param("col", Column), DataAccess.Param("val", value));
            GetData();
        }
    }
}
