/*
 * Checks that ResourceHelper.LoadString finds strings by table name and key, and by key alone, and
 * that it returns null for a key the table lacks.
 */
using Allabex.Core.ResourcesHelper;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// The strings Navigator.aspx and the lists load by table and key.
    /// </summary>
    public class ResourceHelperTests
    {
        [Fact]
        public void StringsLoadFromTheirTables()
        {
            Assert.Equal("www.allabex.ru", ResourceHelper.LoadString("Allabex.Core.Views", "About_Web"));
            // The one-argument overload takes no table name and still finds this key.
            Assert.Equal("Содержит", ResourceHelper.LoadString("RowFilterDropDown_Operator_Contains"));
            Assert.StartsWith("Запись не может быть удалена", ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
            Assert.Null(ResourceHelper.LoadString("Allabex.Core.Views", "NoSuchKey"));
        }
    }
}
