using System;
using System.Windows.Forms;

namespace WelroTro
{
    static class Program
    {
        /// <summary>
        /// Starts the main window on the Access database given as the first argument.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Demar(args[0]));
        }
    }
}
