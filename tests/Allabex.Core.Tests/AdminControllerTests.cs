/*
 * Checks the password change of the connected user against the shared test database. Each test
 * adds its own login and makes it current through the static ConnectionSettings.Current, which
 * AdminController reads. The stored credentials are then proven by connecting a RegController with
 * them: GetUserType throws IncorrectSqlResultException when the login and password no longer
 * match.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core.Exceptions;
using Xunit;

namespace Allabex.Core.Tests
{
    /// <summary>
    /// ChangePassword.aspx: the rights and rules of the password change of the current user.
    /// </summary>
    public class AdminControllerTests : IClassFixture<TestDatabase>, IDisposable
    {
        private readonly TestDatabase m_db;

        public AdminControllerTests(TestDatabase db)
        {
            m_db = db;
        }

        /// <summary>
        /// xUnit disposes the class after each test, so clearing the static settings keeps one
        /// test's user out of the next.
        /// </summary>
        public void Dispose()
        {
            ConnectionSettings.Current = null;
        }

        [Fact]
        public void ChangePasswordChangesIt()
        {
            var settings = m_db.AddUser("changer", "secret");
            m_db.Execute("UPDATE users SET psw_need_change = true WHERE login = 'changer'");
            // With a maximum age of 30, the change below must set psw_expires to today plus 30,
            // which the last assertion checks.
            m_db.Execute("UPDATE settings SET value = '30' WHERE name = 'PSW_MAX_AGE'");
            ConnectionSettings.Current = settings;
            var ctrl = new AdminController();
            int minLength = 0;
            // The ref argument comes back as the minimum password length, 5 in this database.
            Assert.True(ctrl.PswCheckNeedChange("changer", ref minLength));
            Assert.Equal(5, minLength);

            ctrl.ChangePassword("secret", "newsecret");
            ctrl.PswResetNeedChange();

            Assert.False(ctrl.PswCheckNeedChange("changer", ref minLength));
            // The old password no longer connects, while the new one connects without throwing.
            Assert.Throws<IncorrectSqlResultException>(() => new RegController(settings).GetUserType());
            new RegController(new ConnectionSettings { UserName = "changer", Password = "newsecret" }).GetUserType();
            Assert.Equal(1L, (long)m_db.Scalar("SELECT count(*) FROM users WHERE login = 'changer' AND psw_expires = current_date + 30"));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongOldOrAShortNewPassword()
        {
            ConnectionSettings.Current = m_db.AddUser("refused", "secret");
            var ctrl = new AdminController();

            // A wrong old password fails with IncorrectSqlResultException, and "abc" is 3
            // characters against the minimum of 5, so it fails with ArgumentException; the connect
            // with "secret" below shows that neither attempt changed the stored password.
            Assert.Throws<IncorrectSqlResultException>(() => ctrl.ChangePassword("wrong", "newsecret"));
            Assert.Throws<ArgumentException>(() => ctrl.ChangePassword("secret", "abc"));
            new RegController(new ConnectionSettings { UserName = "refused", Password = "secret" }).GetUserType();
        }

        [Fact]
        public void RightToChangeFollowsTheUser()
        {
            ConnectionSettings.Current = m_db.AddUser("locked", "secret");
            m_db.Execute("UPDATE users SET psw_can_change = false WHERE login = 'locked'");
            int minLength = 0;

            // Without the right to change, the check answers false but still fills in the minimum
            // length.
            Assert.False(new AdminController().PswCheckRightToChange(ref minLength));
            Assert.Equal(5, minLength);
        }
    }
}
