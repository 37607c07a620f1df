/*
 * Gives a documents record controller its file controller lazily. The first read creates one and
 * fills it from this controller, and later reads return the same instance. Assigning null makes
 * the next read build and fill a new one.
 */
using System;

namespace Allabex.Revizor.DomainControllers
{
    public partial class DocumentsUpdController
    {
        private FilesUpdController m_fuc;

        /// <summary>
        /// Файл документа (колонка FILES)
        /// </summary>
        public FilesUpdController FUC
        {
            get
            {
                if (m_fuc == null)
                {
                    m_fuc = new FilesUpdController();
                    m_fuc.Fill(this);
                }
                return m_fuc;
            }
            set { m_fuc = value; }
        }
    }
}
