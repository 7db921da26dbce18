/*
 * Holds the single shared instance that ties the application together. It starts the REST server
 * and attaches to the main form once the form is shown. Every log message goes both to the daily
 * log file and to the form's text box. Exception handling logs the error and rethrows only in
 * debug mode. It also launches the elevated updater, prints a chosen PNG on every online printer,
 * closes processes by name and builds the build stamp shown in the UI.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Windows.Forms;
using LordeRix.Services;
using System.Linq;
using System.Globalization;
using LordeRix.Controllers;

namespace LordeRix
{
    public class ProgramCore
    {
        public const int PosPrinterSplicePngHeight = 2000;
        public const string NorraTorDisplayedName = "NorraTor";
        public const string NorraTorUpdaterExeName = "NorraTorUpdater";

        public frmFastControl frm;
        public RestApiServer restApiServer;

        public bool PrinterQueIsBusy = false;

        static string applicationExeDateStamp = null;
        /// <summary>
        /// Created once by the static initializer; the private constructor keeps it the only
        /// instance.
        /// </summary>
        static readonly ProgramCore instance = new ProgramCore();
        public static ProgramCore Instance
        {
            get
            {
                return instance;
            }
        }
        private ProgramCore()
        {
        }

        /// <summary>
        /// When true, HandleException rethrows after logging instead of swallowing the error.
        /// </summary>
        public bool isDebugMode = false;

        public void Start()
        {
            restApiServer = new RestApiServer();
            restApiServer.Start();
        }

        public void StartForm(frmFastControl frm)
        {
            this.frm = frm;
            this.frm.lblVersion.Text = $"Verze: {GetApplicationExeDateStamp()}";
            this.frm.lblProductName.Text = NorraTorDisplayedName;
            var con = new PrintLogController();
            // Fills the text box with today's log before SelfTest appends to it.
            this.frm.txtLog.Text = con.GetPrintLogResult(DateTime.Today.ToString("yyyy-MM-dd"));

            SelfTest();
        }

        public void SelfTest()
        {
            Log("SelfTest");
            Log("Available printers");
            var printers = RawPrinterHelper.DetectAvailablePrinters(null);
            foreach (var p in printers)
            {
                Log($"{p.name} isOffline: {p.isOffline} status: {p.status}");
            }
            var mem = Process.GetCurrentProcess().PrivateMemorySize64;

            // Integer division truncates: for example, 52,953,088 bytes gives 50 MB.
            Log($"Used memory: {mem / (1024 * 1024)} MB");
            Log("SelfTest OK");
        }

        public void Exit()
        {
            restApiServer.Exit();
            Application.Exit();
        }

        public void Update()
        {
            string updaterPath = Path.Combine(Application.StartupPath, NorraTorUpdaterExeName + ".exe");
            if (File.Exists(updaterPath))
            {
                ProcessStartInfo updaterInfo = new ProcessStartInfo(updaterPath);
                updaterInfo.UseShellExecute = true;
                // The runas verb asks Windows to start the updater with administrator rights,
                // which shows the elevation prompt; the verb is only honoured with
                // UseShellExecute.
                updaterInfo.Verb = "runas";
                try
                {
                    Process.Start(updaterInfo);
                }
                catch (Win32Exception ex)
                {
                    // 1223 is the error raised when the elevation prompt is declined. Only that
                    // case is answered with a message; any other failure propagates.
                    if (ex.NativeErrorCode == 1223) //VOS potvrzovací okno
                    {

                        MessageBox.Show("Updater je nutné spustit s oprávněním správce.");
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            else
            {
                MessageBox.Show("Updater není na tomto PC instalován.");
            }
        }

        public void Log(string message)
        {
            PrintLogger.Log(message);
            // Before StartForm sets frm, messages go only to the file.
            if (frm != null && frm.txtLog != null)
            {
                var timeStamp = DateTime.UtcNow.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                // Invoke runs the append on the form's UI thread and waits for it, so Log may be
                // called from server or worker threads.
                frm.txtLog.Invoke(new MethodInvoker(() =>
                {
                    frm.txtLog.AppendText(timeStamp + " " + message + Environment.NewLine);
                }));
            }
        }

        public void HandleException(Exception ex)
        {
            Log("Chyba" + Environment.NewLine + ex.ToString());
            if (isDebugMode)
            {
                throw ex;
            }
        }

        public void PrintPngFromFile() 
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "PNG (*.png)|*.png";
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            var printPngImage = File.ReadAllBytes(new FileInfo(dlg.FileName).FullName);

            var printers = RawPrinterHelper.DetectAvailablePrinters(null);
            // Each printer not reported offline gets the same image; if none is online, nothing is
            // printed.
            var availablePrinters = printers.Where(p => !p.isOffline).ToList();
            foreach (var printer in availablePrinters)
            {
                PrintController.PrintPngImage(printer.name, printPngImage, "Manual png print");
            }

        }

        public static void ShellExecute(string Path)
        {
            Process process = new Process();
            try
            {
                process.StartInfo.FileName = Path;
                // Shell execution lets Path be a document or URL that opens in its associated
                // program, not only an executable.
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show("Nastala chyba při spuštění programu. " + process.StartInfo.FileName);
            }
        }

        //////////////////////////////////////////////////
        //Zabiti procesu
        public static void ProcessClose(string ProcessName, bool Force, bool WaitForExit)
        {
            Process[] collection = Process.GetProcesses();
            foreach (Process current in collection)
            {
                // Names compare case-insensitively, and only the first matching process is
                // handled, because both branches break after it.
                if (current.ProcessName.ToLower().CompareTo(ProcessName.ToLower()) == 0)
                {
                    if (Force)
                    {
                        current.Kill();
                    }
                    else
                    {
                        current.CloseMainWindow();
                    }
                    // Without waiting, the close request is sent and the method returns at once;
                    // CloseMainWindow only asks the process to close.
                    if (!WaitForExit)
                    {
                        break;
                    }
                    try
                    {
                        current.WaitForExit();
                    }
                    catch
                    {

                    }
                    break;
                }
            }
        }

        public static string GetApplicationExeDateStamp()
        {
            // Computed on the first call and cached in the static field for later calls.
            if (applicationExeDateStamp == null)
            {
                var exeFileInfo = new FileInfo(Application.ExecutablePath);
                var currentDate = DateTime.Now;
                // This is the difference between local time and UTC right now, e.g. +02:00. Adding
                // it to the UTC write time gives local time, so a write at 08:15 UTC shows as
                // yyyy.MM.dd-10:15.
                var dateDiffByOffset = currentDate - currentDate.ToUniversalTime();
                applicationExeDateStamp = (exeFileInfo.LastWriteTimeUtc + dateDiffByOffset).ToString("yyyy.MM.dd-HH:mm");
            }
            return applicationExeDateStamp;
        }
    }
}
