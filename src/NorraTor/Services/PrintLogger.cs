/*
 * Writes log lines into one text file per UTC day under the user's application-data folder, and
 * stores each print's PNG image and ESC data there as separate files. Print and printer summaries
 * go through ProgramCore.Log instead, which writes them here and also shows them in the form.
 */
using LordeRix.Controllers;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Text;

namespace LordeRix.Services
{
    public static class PrintLogger
    {
        public const string LOGS_FOLDER_NAME = "logs";
        [ThreadStatic]
        static bool handlingLogFailure;

        /// <summary>
        /// Resolves to NorraTor\logs inside the roaming application-data folder.
        /// </summary>
        public static string LogPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $"NorraTor\\{LOGS_FOLDER_NAME}");

        public static void Log(string line, bool addTimestamp = true)
        {
            // The file name and the timestamp both use UTC, so each day's file starts at midnight
            // UTC, not at local midnight.
            var logFileName = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var timeStamp = DateTime.UtcNow.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            var logPath = Path.Combine(LogPath, logFileName + ".txt");
            var printLogLine = (addTimestamp ? timeStamp + " " : "") + line + Environment.NewLine;
            // Created on demand; LogPrintDetail writes into this folder without creating it.
            if (!Directory.Exists(LogPath))
            {
                Directory.CreateDirectory(LogPath);
            }
            try
            {
                File.AppendAllText(logPath, printLogLine);
            }
            catch (Exception ex)
            {
                // HandleException logs through here again: report the failure once, not while it is reported.
                if (!handlingLogFailure)
                {
                    handlingLogFailure = true;
                    try
                    {
                        ProgramCore.Instance.HandleException(ex);
                    }
                    finally
                    {
                        handlingLogFailure = false;
                    }
                }
            }
        }

        public static void LogPrint(PrintCommand command, PrintResult res)
        {
            var sb = new StringBuilder();
            sb.AppendLine("PRINT");
            sb.AppendLine("  printRecordId: " + command.printRecordId);
            sb.AppendLine($"  isSuccessfulAddedToQue: {res?.isSuccessful}");
            // Null-conditional access lets res or its errors be null; a null result prints an
            // empty isSuccessfulAddedToQue value.
            if (res?.errors?.Length > 0)
            {
                sb.AppendLine("  errors: " + res?.errors?.ToString());
            }
            sb.AppendLine("  printerId: " + command.printerId + ", printerName: " + command.printerName);

            ProgramCore.Instance.Log(sb.ToString());
        }
        public static void LogPrintDetail(byte[] printPngImage, byte[] escByteArr, string printRecordId)
        {
            var logFileName = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            try
            {
                // Path.GetFileName keeps only the last segment of the record id, so an id
                // containing directory separators still lands in the log folder. Both files share
                // the same date-and-id prefix.
                File.WriteAllBytes(LogPath + "\\" + logFileName + " " + Path.GetFileName(printRecordId) + ".png", printPngImage);
                File.WriteAllBytes(LogPath + "\\" + logFileName + " " + Path.GetFileName(printRecordId) + ".esc", escByteArr);
            }
            catch (Exception ex)
            {
                ProgramCore.Instance.HandleException(ex);
            }
        }

        public static void LogPrinters(RawPrinterHelper.Printers printers)
        {
            // The heading and the printer list are logged as two separate entries through
            // ProgramCore.Log.
            var printerLogStr = printers.LogPrinters();
            ProgramCore.Instance.Log("Detected printers");
            ProgramCore.Instance.Log(printerLogStr);

        }

    }
}
