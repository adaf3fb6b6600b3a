using System;
using System.Windows.Forms;


namespace Com.TeldeRen.WinRichCopy
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before the form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The file and folder dialogs need the STA thread set by STAThread.
            Application.Run(new WinRichCopy());
        }
    }
}
