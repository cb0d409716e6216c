/*
 * Attaches to the parent process's console when there is one, enables visual styles, then runs
 * MainForm with the command-line arguments until the form closes.
 */
using System;
using System.Windows.Forms;
using GARLATIX;
using System.Runtime.InteropServices;

namespace GARLATIX
{
    static class Program
    {
        [DllImport("kernel32.dll")]
        public static extern bool AttachConsole(int dwProcessID);
        private const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            AttachConsole(ATTACH_PARENT_PROCESS); 
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));
        }
    }
}
