/*
 * Starts the tray application. It ends any other process with the same name, starts the local REST
 * server through ProgramCore, and then runs the main form's message loop. The form stays hidden
 * unless the first argument is one of the settings switches.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace LordeRix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // This runs first so that an older instance no longer holds the server's listening
            // address when Start binds it.
            KillAllOtherInstances();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The server starts before the form exists, so a startup error here is written only to
            // the log file.
            ProgramCore.Instance.Start();
            var frm = new frmFastControl();

            #region Render options
            if (args.Length > 0)
            {
                string arg = args[0];
                if (arg == "/settings" || arg == "settings" || arg == "/s" || arg == "-s")
                {
                    frm.ShowAfterhide();
                }
            }
            #endregion
            // Removes the tray icon once the message loop ends.
            Application.ApplicationExit += (sender, e) => frm.Tray.Dispose();
            Application.Run(frm);
        }

        private static void KillAllOtherInstances()
        {
            try
            {
                Process thisProcess = Process.GetCurrentProcess();
                Process[] allOtherInstances = Process.GetProcessesByName(thisProcess.ProcessName);
                foreach (Process process in allOtherInstances)
                {
                    if (process.Id != thisProcess.Id)
                    {
                        process.Kill();
                    }
                }
            }
            catch   {      
            }
        }
    }
}
