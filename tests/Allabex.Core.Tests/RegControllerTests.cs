/*
 * Tests the login steps of RegController against the shared test database: the user type, the
 * complexes a user may choose, the registration of the session in reg, the licence check and the
 * password age. The constructor empties the license table and hooks
 * DatabaseController.CheckLicenseDate into RegController.AfterConnect, so each test writes only
 * the licence it needs and Connect checks it. Dispose removes the hook and clears the current
 * settings. Each test adds its own login, so reg rows can be counted per test.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.Exceptions;
using Allabex.Revizor.DomainControllers;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// The login of Login.aspx: user check, complexes, registration in reg, licence, password.
    /// </summary>
    public class RegControllerTests : IClassFixture<TestDatabase>, IDisposable
    {
        private readonly TestDatabase m_db;

        public RegControllerTests(TestDatabase db)
        {
            m_db = db;
            m_db.Execute("DELETE FROM license");
            // AfterConnect is static, so it applies to every RegController until Dispose clears
            // it.
            RegController.AfterConnect = DatabaseController.CheckLicenseDate;
        }

        public void Dispose()
        {
            RegController.AfterConnect = null;
            ConnectionSettings.Current = null;
        }

        private void WriteLicense(int daysFromToday)
        {
            // The licence date is relative to the database's current date: 30 is valid for a
            // month, 0 ends today and -1 ended yesterday.
            m_db.Execute("INSERT INTO license (license_date) VALUES (current_date + @days)", DataAccess.Param("days", daysFromToday));
        }

        private long RegRows(string login)
        {
            return (long)m_db.Scalar("SELECT count(*) FROM reg WHERE user_name = @login", DataAccess.Param("login", login));
        }

        [Fact]
        public void KnownUserGetsUserTypeAndComplexes()
        {
            var ctrl = new RegController(new ConnectionSettings { UserName = "admin", Password = "admin", ClientId = "PC1", AppName = "" });

            Assert.Equal(UserTypes.Administrator, ctrl.GetUserType());
            ctrl.TestCollation();
            Complex complex = ctrl.GetComplexList("web");
            Assert.Equal("Ревизор", complex.ComplexName);
            // The indexer gives the complex's bit number; 0 here becomes the mask 1 << 0 = 1, the
            // mask the other tests pass to SetComplex.
            Assert.Equal(0, complex[complex.ComplexName]);
        }

        [Fact]
        public void UserWithoutComplexesGetsNone()
        {
            var settings = m_db.AddUser("nocomplex", "secret");
            // With no bits in complex_mask, the user has no complex, so both listing and choosing
            // one fail.
            m_db.Execute("UPDATE users SET complex_mask = 0 WHERE login = 'nocomplex'");
            var ctrl = new RegController(settings);

            Assert.Throws<IncorrectSqlResultException>(() => ctrl.GetComplexList("web"));
            Assert.Throws<IncorrectSqlResultException>(() => ctrl.SetComplex(1, "Ревизор", "web"));
        }

        [Fact]
        public void SetComplexAndConnectRegisterTheSessionAndDisconnectRemovesIt()
        {
            WriteLicense(30);
            var settings = m_db.AddUser("reguser", "secret");
            var ctrl = new RegController(settings);
            var complex = ctrl.GetComplexList("web");

            ctrl.SetComplex(1 << complex[complex.ComplexName], complex.ComplexName, "web");
            ctrl.Connect();

            // Connect writes one reg row with the client id of the settings AddUser made, a
            // connected value and the chosen complex, and makes those same settings current.
            Assert.Equal(1L, (long)m_db.Scalar("SELECT count(*) FROM reg WHERE user_name = 'reguser' AND client_id = 'PC-reguser' AND connected IS NOT NULL AND complex_name = 'Ревизор'"));
            Assert.Same(settings, ConnectionSettings.Current);

            // Disconnect(true) removes the session's row from reg.
            ctrl.Disconnect(true);
            Assert.Equal(0L, RegRows("reguser"));
        }

        [Fact]
        public void ConnectWithoutChosenComplexIsRefused()
        {
            WriteLicense(30);
            var ctrl = new RegController(m_db.AddUser("nochoice", "secret"));

            // Without a prior SetComplex, Connect fails even with a valid licence.
            Assert.Throws<IncorrectSqlResultException>(() => ctrl.Connect());
        }

        [Theory]
        [InlineData(null)]
        [InlineData(-1)]
        public void ConnectIsRefusedWithoutACurrentLicence(int? licenseDays)
        {
            // Null leaves the table empty, as the constructor cleared it; -1 writes a licence that
            // ended yesterday. Both must be refused.
            if (licenseDays.HasValue)
            {
                WriteLicense(licenseDays.Value);
            }
            // Distinct logins keep the two cases from adding the same user to the shared database.
            var login = "nolicense" + (licenseDays.HasValue ? "past" : "none");
            var ctrl = new RegController(m_db.AddUser(login, "secret"));
            ctrl.SetComplex(1, "Ревизор", "web");

            var e = Assert.Throws<AuthorizationException>(() => ctrl.Connect());
            // "лицензи" is the stem shared by the forms of the Russian word for licence, so the
            // check holds whatever the ending.
            Assert.Contains("лицензи", e.Message);
            // The refusal leaves no reg row and no current settings, and it stores the same
            // message as the connect error of the "web" application.
            Assert.Equal(0L, RegRows(login));
            Assert.Null(ConnectionSettings.Current);
            Assert.Equal(e.Message, RegManager.Instance.GetErrorConnect("web"));
        }

        [Fact]
        public void ConnectGoesOnWithALicenceValidToday()
        {
            // A licence dated today still counts; with -1 refused above, the boundary lies between
            // yesterday and today.
            WriteLicense(0);
            var ctrl = new RegController(m_db.AddUser("licensed", "secret"));
            ctrl.SetComplex(1, "Ревизор", "web");

            ctrl.Connect();

            Assert.Equal(1L, RegRows("licensed"));
        }

        [Fact]
        public void CheckPswReportsAnExpiredPassword()
        {
            var settings = m_db.AddUser("expired", "secret");
            var ctrl = new RegController(settings);
            int expired;
            // For a fresh password, CheckPsw answers true and reports 0 days expired.
            Assert.True(ctrl.CheckPsw(out expired));
            Assert.Equal(0, expired);

            // Moving the expiry 3 days into the past makes CheckPsw answer false with 3 days
            // expired, and AdminController then asks for a change.
            m_db.Execute("UPDATE users SET psw_expires = current_date - 3 WHERE login = 'expired'");

            Assert.False(ctrl.CheckPsw(out expired));
            Assert.Equal(3, expired);
            int minLength = 0;
            Assert.True(new AdminController().PswCheckNeedChange("expired", ref minLength));
        }
    }
}
