using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// Issue 14, job 6: the map of regions with its indicators (the seeded regions and organisations).
    /// </summary>
    public class MapControllerTests : IDisposable
    {
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        private void Audit(int org, decimal violation, decimal removed)
        {
            var upd = new RevizUpdController();
            upd.AddOrEdit(0, 0);
            upd.Row["DT1"] = new DateTime(2024, 3, 1);
            upd.Row["DT2"] = new DateTime(2024, 3, 31);
            upd.DeleteAdd(null, new List<int> { org }, "T_REVIZ_SORG", "S_ORGC");
            upd.Row.GetChildRows("T_REVIZ_SORG")[0]["S_ORGP"] = 1;
            var nar = upd.DSEdit.Tables["FACTNAR"].NewRow();
            nar["REVIZ"] = upd.Row["LINK"];
            nar["S_ORGC"] = org;
            nar["SUMMA"] = violation;
            upd.DSEdit.Tables["FACTNAR"].Rows.Add(nar);
            if (removed > 0)
            {
                var rem = upd.DSEdit.Tables["FACTNARREM"].NewRow();
                rem["FACTNAR"] = nar["LINK"];
                rem["SUMMA"] = violation + removed;   // the former sum, as FormRowFactNarRem writes it
                upd.DSEdit.Tables["FACTNARREM"].Rows.Add(rem);
            }
            Assert.True(upd.Apply(), upd.ErrorMessage);
        }

        [Fact]
        public void Regions_WithIndicators_AndTheirDistricts()
        {
            Audit(3, 1000m, 400m);
            Audit(4, 500m, 0m);
            var map = new MapListController();
            map.PrepareArgs(null, null, new DateTime(2000, 1, 1), new DateTime(2099, 1, 1), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), null, null, "00", 0);
            map.GetData(true);

            Assert.Equal(new[] { "11000000000", "45000000000" }, map.Data.DataSet.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => (string)r["OKATO"]));
            var centre = map.GetRegionData("45000000000");
            Assert.Equal(new[] { "Количество ревизий", "2", "2" }, centre[0]);
            Assert.Equal(new[] { "Сумма нарушений", "1500.00", "2" }, centre[1]);
            Assert.Equal(new[] { "Сумма устраненных нарушений", "400.00", "1" }, centre[2]);
            Assert.Equal("1500.00", centre[3][1]);
            Assert.Equal("0", map.GetRegionData("11000000000")[0][1]);
            Assert.Equal("Центральный регион", map.GetRegionFullName("45000000000"));
            Assert.Equal("Контрольно-ревизионное управление", map.GetRevizOrgFullName("45000000000"));
            Assert.Equal(4, map.DefaultIndicators.Length);
            Assert.True(map.IndicatorsShown.All(s => s));

            var colors = map.GetGradientDict("Сумма нарушений", null);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), colors["45000000000"].ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), colors["11000000000"].ToArgb());

            // The districts of the region: only the school's audit is there.
            map.PrepareArgs(null, null, map.DBeginMoney, map.DEndMoney, map.DBegin, map.DEnd, null, null, "45000000000", 0);
            map.GetData(true);
            Assert.Equal("1000.00", map.GetRegionData("45286000000")[1][1]);
        }
    }
}
