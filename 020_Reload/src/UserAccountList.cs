/*
 * A serializable wrapper around a list of UserAccount entries, plus the entry class itself. Each
 * entry holds a user name, password, domain, comment and an integer order. The three credential
 * strings start empty, while Comment starts null. The constructor creates the list empty, and the
 * List setter can replace it.
 */
using System;
using System.Collections.Generic;

namespace Reload
{
    [Serializable]
    public class UserAccountList
    {
        private List<UserAccount> m_list;

        public List<UserAccount> List
        {
            get { return m_list; }
            set { m_list = value; }
        }

        public UserAccountList()
        {
            try
            {
                m_list = new List<UserAccount>();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
    }

    public class UserAccount
    {
        private string m_userName = "";
        private string m_password = "";
        private string m_domain = "";
        /// <summary>
        /// Nothing in this class keeps Order unique or sorts entries by it.
        /// </summary>
        private int m_order;
        private string m_comment;

        public string UserName { get { return m_userName; } set { m_userName = value; } }

        public string Password { get { return m_password; } set { m_password = value; } }

        public string Domain { get { return m_domain; } set { m_domain = value; } }

        public string Comment { get { return m_comment; } set { m_comment = value; } }

        public int Order { get { return m_order; } set { m_order = value; } }
    }
}
