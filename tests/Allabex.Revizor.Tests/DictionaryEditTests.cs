/*
 * Exercises dictionary list and edit controllers that ListManager creates from a dictionary code,
 * each test against a fresh TestDatabase. The tests cover listing rows with column metadata,
 * refusing a save when a required field is blank, and refusing to delete a row that other data
 * references or a row inside the schema's restricted link range. Every test builds its own
 * controllers, so only the database connects the steps within a test. xUnit disposes that database
 * through Dispose when the test ends.
 */
using System;
using System.Data;
using System.Linq;
using Allabex.Core.Tests;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Revizor.Tests
{
    /// <summary>
    /// A dictionary lists its rows; an empty required field is refused; a row in use or a service row is not deleted.
    /// </summary>
    public class DictionaryEditTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from the seeded data
        /// rather than from what an earlier test wrote.
        /// </summary>
        private readonly TestDatabase m_db = new TestDatabase();

        public void Dispose()
        {
            m_db.Dispose();
        }

        [Fact]
        public void DictionaryListsItsRowsWithCaptions()
        {
            var list = (DictionaryListController)ListManager.Create("DICTIONARY_SWORK");
            list.GetData();

            var table = list.Data.DataSet.Tables[0];
            Assert.Equal("S_WORK", table.TableName);
            // Row order is part of the assertion: the seeded names must come back in exactly this
            // order.
            Assert.Equal(new[] { "Ревизия", "Проверка" }, table.Rows.Cast<DataRow>().Select(r => (string)r["NAME"]).ToArray());
            Assert.Equal("Виды работ", list.GetFormText(string.Empty));
            Assert.Equal("true", table.Columns["NAME"].ExtendedProperties["Visible"]);
            // DataRowCollection.Find throws when the table has no primary key, so this also checks
            // that GetData set one.
            Assert.NotNull(table.Rows.Find(1));
        }

        [Fact]
        public void EmptyRequiredFieldIsRefused()
        {
            var upd = ListManager.Create("DICTIONARY_SWORK").UpdController;
            Assert.True(upd.Add(0));
            upd.Row["CODE"] = "04";
            // A value of only spaces counts as empty, so the save is refused even though NAME is
            // not null.
            upd.Row["NAME"] = "  ";

            Assert.False(upd.Save());
            Assert.True(upd.HasErrors);
            Assert.Equal("Не заполнено обязательное поле \"Наименование\"", upd.ErrorMessage);
            // The count proves nothing reached the database, not just that Save returned false;
            // count(*) yields a 64-bit value, hence 0L.
            Assert.Equal(0L, m_db.Scalar("SELECT count(*) FROM s_work WHERE code = '04'"));
        }

        [Fact]
        public void RowInUseIsNotDeleted()
        {
            // the post "Руководитель" is held by seeded persons
            var upd = ListManager.Create("DICTIONARY_SDOLG").UpdController;

            Assert.False(upd.Delete(1));
            Assert.Equal("Запись используется в других данных", upd.ErrorMessage);
        }

        [Fact]
        public void ServiceRowIsNotDeleted()
        {
            // the organisation types 1-4 are the schema's RestrictedLinks
            var list = ListManager.Create("DICTIONARY_STYPEORG");
            // The array holds the two bounds of the range, not a list of links: 1 and 4 stand for
            // every link from 1 to 4.
            Assert.Equal(new[] { 1, 4 }, list.RestrictedLinks);
            var upd = list.UpdController;
            Assert.True(upd.Add(0));
            upd.Row["NAME"] = "Прочие";
            Assert.True(upd.Save(), upd.ErrorMessage);

            Assert.False(upd.Delete(4));
            Assert.Equal("Служебная запись не может быть удалена", upd.ErrorMessage);
            // The row added in this test lies outside the restricted range, so its delete
            // succeeds; the message is passed so that a refusal shows its reason.
            Assert.True(upd.Delete((int)upd.Row["LINK"]), upd.ErrorMessage);
        }
    }
}
