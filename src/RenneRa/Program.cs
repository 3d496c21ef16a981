using System;
using System.Windows.Forms;

namespace RenneRa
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
            // Application.Run returns when this form closes, which ends the program.
            Application.Run(new formRenneRa());
        }
    }
}
