using System;
using System.Windows.Forms;
using Allabex.WCF.ServiceManager.Forms;

namespace Allabex.WCF.ServiceManager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
