/*
 * Entry point: it sets up WinForms rendering, then lets Copy parse its parameters; when parsing
 * succeeds it shows FormUpdate modally, passing the Copy object, and the program ends when the
 * form closes.
 */
using System;
using System
.Collections.Generic;
using System.Windows
.Forms;
using System.
Net;

namespace Reload
{
    static class
    Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);



            Copy copy = new Copy();

            // When ParseParams returns false, the application exits without showing any form.
            if (!copy.ParseParams())
            {
                return;
            }
            
            FormUpdate f = new FormUpdate(copy);
            f.ShowDialog();


        }
    }
}
