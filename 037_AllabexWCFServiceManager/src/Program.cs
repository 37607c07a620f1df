/*
 * Calls ServiceHostWarmUp.Run, then runs the Windows Forms message loop on an STA thread until
 * MainForm closes.
 */
using System;
using System.Windows.Forms;
using Allabex.WCF.ServiceManager.Forms;
using Allabex.WCF.Services;

namespace Allabex.WCF.ServiceManager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ServiceHostWarmUp.Run();
            Application.Run(new MainForm());
        }
    }
}
