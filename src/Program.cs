using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CableProwler
{
    static class Program
    {
        /// <summary>
        /// Opens a console for the F12 debug output. On Mono the exe's config maps it to libc.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern bool AllocConsole();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
