/*
 * Calls the Windows print spooler through the ANSI entry points of winspool.drv.
 * SendBytesToPrinter opens a printer by name, writes the bytes as one RAW document of one page and
 * closes the handle in every case. It turns any failed spooler call into a Win32Exception carrying
 * the last Win32 error. DetectAvailablePrinters enumerates local and connected printers at level 2
 * and reports each one's name, status and offline state. SendBytesToPrinter logs that list when a
 * printer name cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace LordeRix.Services
{
    public static class RawPrinterHelper
    {
        const uint PRINTER_ENUM_LOCAL = 2;
        const uint PRINTER_ENUM_CONNECTIONS = 4;
        /// <summary>
        /// A printer counts as offline when either this attribute flag or the status bit below is
        /// set.
        /// </summary>
        const uint PRINTER_ATTRIBUTE_WORK_OFFLINE = 0x400;
        const uint PRINTER_STATUS_OFFLINE = 0x80;

        /// <summary>
        /// The field order mirrors the spooler's level-2 record, so PtrToStructure can read entries
        /// straight from the enumeration buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        struct PRINTER_INFO_2
        {
            public string pServerName, pPrinterName, pShareName, pPortName, pDriverName, pComment, pLocation;
            public IntPtr pDevMode;
            public string pSepFile, pPrintProcessor, pDatatype, pParameters;
            public IntPtr pSecurityDescriptor;
            public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
        }

        /// <summary>
        /// It is declared as a class, so it is marshalled as a pointer to the record
        /// StartDocPrinter takes, and the RAW datatype passes the bytes to the printer unchanged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class DOC_INFO_1
        {
            public string pDocName, pOutputFile, pDatatype;
        }

        [DllImport("winspool.drv", EntryPoint = "EnumPrintersA", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool EnumPrinters(uint flags, string name, uint level, IntPtr printerEnum, uint size, out uint needed, out uint returned);
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool ClosePrinter(IntPtr printer);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int StartDocPrinter(IntPtr printer, int level, [In] DOC_INFO_1 docInfo);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr printer);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool StartPagePrinter(IntPtr printer);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool EndPagePrinter(IntPtr printer);
        [DllImport("winspool.drv", SetLastError = true)]
        static extern bool WritePrinter(IntPtr printer, byte[] bytes, int count, out int written);

        public class Printer
        {
            public string name;
            public bool isOffline;
            public uint status;
        }

        public class Printers : List<Printer>
        {
            /// <summary>
            /// Writes one line per printer, such as "Pokladna isOffline: False status: 0".
            /// </summary>
            public string LogPrinters()
            {
                return string.Join(Environment.NewLine, this.Select(p => $"{p.name} isOffline: {p.isOffline} status: {p.status}"));
            }
        }

        /// <summary>Printers known to the spooler; null lists all of them, a name only that one.</summary>
        public static Printers DetectAvailablePrinters(string printerName)
        {
            var printers = new Printers();
            // This is the sizing call: with no buffer it fails by design and only reports the
            // bytes needed, so its result is not checked.
            EnumPrinters(PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, null, 2, IntPtr.Zero, 0, out uint needed, out uint returned);
            var buffer = Marshal.AllocHGlobal((int)needed);
            try
            {
                Check(EnumPrinters(PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS, null, 2, buffer, needed, out needed, out returned), "EnumPrinters");
                for (int i = 0; i < returned; i++)
                {
                    // The entries sit back to back at the start of the buffer, and their strings
                    // are copied to managed strings here, before the buffer is freed.
                    var info = Marshal.PtrToStructure<PRINTER_INFO_2>(buffer + i * Marshal.SizeOf<PRINTER_INFO_2>());
                    // Plain == makes the name match exact and case-sensitive.
                    if (printerName == null || info.pPrinterName == printerName)
                    {
                        printers.Add(new Printer
                        {
                            name = info.pPrinterName,
                            isOffline = (info.Attributes & PRINTER_ATTRIBUTE_WORK_OFFLINE) != 0 || (info.Status & PRINTER_STATUS_OFFLINE) != 0,
                            status = info.Status
                        });
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return printers;
        }

        /// <summary>Sends the bytes to the printer as one RAW document; throws Win32Exception when a spooler call fails.</summary>
        public static void SendBytesToPrinter(string printerName, byte[] bytes, string documentName)
        {
            if (!OpenPrinter(printerName, out IntPtr printer, IntPtr.Zero))
            {
                // The error is read at once, before DetectAvailablePrinters makes spooler calls
                // that would replace the last error.
                var error = Marshal.GetLastWin32Error();
                PrintLogger.LogPrinters(DetectAvailablePrinters(null));
                throw new Win32Exception(error, $"OpenPrinter({printerName}) failed, Win32 error {error}");
            }
            try
            {
                // StartDocPrinter returns a job id, or zero on failure.
                Check(StartDocPrinter(printer, 1, new DOC_INFO_1 { pDocName = documentName, pDatatype = "RAW" }) != 0, "StartDocPrinter");
                Check(StartPagePrinter(printer), "StartPagePrinter");
                // A partial write counts as a failure too.
                Check(WritePrinter(printer, bytes, bytes.Length, out int written) && written == bytes.Length, "WritePrinter");
                Check(EndPagePrinter(printer), "EndPagePrinter");
                Check(EndDocPrinter(printer), "EndDocPrinter");
            }
            finally
            {
                ClosePrinter(printer);
            }
        }

        /// <summary>
        /// Reads the error right after the failing call, which the imports allow by setting
        /// SetLastError.
        /// </summary>
        static void Check(bool succeeded, string call)
        {
            if (!succeeded)
            {
                var error = Marshal.GetLastWin32Error();
                throw new Win32Exception(error, $"{call} failed, Win32 error {error}");
            }
        }
    }
}
