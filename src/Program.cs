using System;
using System.Windows.Forms;

namespace LordsMonitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // This blocks until StatusForm closes. WinForms needs the STA thread.
            Application.Run(new StatusForm());
        }
    }
}
