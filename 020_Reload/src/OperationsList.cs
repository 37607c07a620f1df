/*
 * A serializable wrapper around a list of Operations. The constructor creates the list empty, and
 * the List setter can replace it, even with null.
 */
using System;
using System.Collections.Generic;

namespace Reload
{
    [Serializable]
    public class OperationsList
    {
        private List<Operations> m_list;

        public List<Operations> List
        {
            get { return m_list; }
            set { m_list = value; }
        }

        public OperationsList()
        {
            try
            {
                m_list = new List<Operations>();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
