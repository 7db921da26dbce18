/*
 * Runs the print server end to end against a temporary spool folder. The static constructor
 * creates one subfolder per printer, puts an offline file in Kuchyne, sets WINSPOOL_DIR to the
 * folder and starts ProgramCore once for all the tests. Tests post over HTTP to localhost:5000 or
 * call PrintController directly, then read each printed job back as a job-* file in its printer's
 * folder. They check the ESC/POS bytes and logs of a print, printing despite locked log files, the
 * print-log endpoint, CORS headers, slicing of tall images, failure messages and the status
 * window.
 */
using LordeRix;
using LordeRix.Controllers;
using LordeRix.Services;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace ReceiptPrintServerTest
{
    // One class, so that the tests run one at a time against the one server and the one ProgramCore.
    public class PrintServerTests
    {
        /// <summary>
        /// A new GUID on each run keeps job files from earlier runs out of the folders.
        /// </summary>
        static readonly string Spool = Path.Combine(Path.GetTempPath(), "norrator-spool-" + Guid.NewGuid());
        static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://localhost:5000/") };

        static PrintServerTests()
        {
            Directory.CreateDirectory(Path.Combine(Spool, "Pokladna"));
            Directory.CreateDirectory(Path.Combine(Spool, "Kuchyne"));
            File.WriteAllText(Path.Combine(Spool, "Kuchyne", "offline"), "");
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Spool);
            ProgramCore.Instance.Start();
        }

        /// <summary>
        /// Pixels that are not listed keep the new bitmap's ARGB 0, which PngToEscPos treats as
        /// white.
        /// </summary>
        static byte[] Png(int width, int height, params (int x, int y, Color color)[] pixels)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                foreach (var (x, y, color) in pixels)
                {
                    bitmap.SetPixel(x, y, color);
                }
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Jobs are listed before and after a print, so each test looks only at the file it caused.
        /// </summary>
        static string[] Jobs(string printer) => Directory.GetFiles(Path.Combine(Spool, printer), "job-*");

        [Fact]
        public async Task PostedPngIsPrintedAsEscPosAndLogged()
        {
            var before = Jobs("Pokladna");
            // Row 0 gets bit 0x80 from the black pixel, and grey 200 at (1,0) stays white. Grey
            // 100 at (9,1) sets 0x40 in the second byte of row 1, and row 2 stays blank.
            var png = Png(10, 3, (0, 0, Color.Black), (1, 0, Color.FromArgb(200, 200, 200)), (9, 1, Color.FromArgb(100, 100, 100)));
            var command = new PrintCommand { printerName = "Pokladna", printerId = "7", printRecordId = "rest-1", printPngImage = png };

            var response = await Client.PostAsync("print", new StringContent(JsonConvert.SerializeObject(command), Encoding.UTF8, "application/json"));
            var result = JsonConvert.DeserializeObject<PrintResult>(await response.Content.ReadAsStringAsync());

            Assert.True(result.isSuccessful, result.errors);
            var job = Assert.Single(Jobs("Pokladna").Except(before));
            // The expected bytes are ESC @, then GS v 0 for 2 bytes by 3 rows, then the data 80 00
            // / 00 40 / 00 00, then the cut.
            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1D, 0x76, 0x30, 0, 2, 0, 3, 0, 0x80, 0, 0, 0x40, 0, 0, 0x1D, 0x56, 66, 0 }, File.ReadAllBytes(job));
            var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            // The endpoint answers with a JSON string, so it is deserialized before the search.
            Assert.Contains("printRecordId: rest-1", JsonConvert.DeserializeObject<string>(await Client.GetStringAsync("printlog?date=" + today)));
            Assert.True(File.Exists(PrintLogger.LogPath + "\\" + today + " rest-1.esc"));

            // Log files that cannot be written, or a record id with a slash, stop neither the print nor its answer.
            command.printRecordId = "2026/rest-2";
            // FileShare.None keeps the day's text log and the second print's .esc file locked, so
            // those log writes cannot succeed.
            using (File.Open(Path.Combine(PrintLogger.LogPath, today + ".txt"), FileMode.Open, FileAccess.Read, FileShare.None))
            using (File.Open(PrintLogger.LogPath + "\\" + today + " rest-2.esc", FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
            {
                response = await Client.PostAsync("print", new StringContent(JsonConvert.SerializeObject(command), Encoding.UTF8, "application/json"));
                result = JsonConvert.DeserializeObject<PrintResult>(await response.Content.ReadAsStringAsync());
                Assert.True(result.isSuccessful, result.errors);
            }
            // The PNG log is named after the part of the record id that follows the slash.
            Assert.True(File.Exists(PrintLogger.LogPath + "\\" + today + " rest-2.png"));
        }

        [Fact]
        public async Task PrintLogOfADayWithoutLogOrOfAPathOutsideTheLogsIsEmpty()
        {
            // An empty string comes back as the JSON literal "".
            Assert.Equal("\"\"", await Client.GetStringAsync("printlog?date=1999-01-01"));

            var outside = Path.Combine(Path.GetTempPath(), "norrator-outside-" + Guid.NewGuid());
            File.WriteAllText(outside + ".txt", "not a log");
            // GetFileName reduces the escaped full path to a name inside LogPath, so the outside
            // file is not read.
            Assert.Equal("\"\"", await Client.GetStringAsync("printlog?date=" + Uri.EscapeDataString(outside)));
        }

        [Fact]
        public async Task AnotherOriginGetsCorsHeaders()
        {
            var preflight = new HttpRequestMessage(HttpMethod.Options, "print");
            preflight.Headers.Add("Origin", "http://shop.example");
            preflight.Headers.Add("Access-Control-Request-Method", "POST");
            var answer = await Client.SendAsync(preflight);
            // The preflight answer echoes the request's Origin, allows credentials and allows the
            // method that was asked for.
            Assert.Equal("http://shop.example", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("true", answer.Headers.GetValues("Access-Control-Allow-Credentials").Single());
            Assert.Equal("POST", answer.Headers.GetValues("Access-Control-Allow-Methods").Single());

            var get = new HttpRequestMessage(HttpMethod.Get, "printlog?date=1999-01-01");
            get.Headers.Add("Origin", "http://shop.example");
            answer = await Client.SendAsync(get);
            Assert.Equal("http://shop.example", answer.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Contains("x-markit-totalpages", answer.Headers.GetValues("Access-Control-Expose-Headers").Single());

            // The test's App.config allows only its own origins.
            get = new HttpRequestMessage(HttpMethod.Get, "printlog?date=1999-01-01");
            get.Headers.Add("Origin", "http://other.example");
            answer = await Client.SendAsync(get);
            Assert.False(answer.Headers.Contains("Access-Control-Allow-Origin"));
        }

        [Fact]
        public void TallPngIsPrintedInSlices()
        {
            var before = Jobs("Kuchyne");

            // The image is one row taller than a slice, and 8 pixels wide makes 1 byte per row.
            Assert.True(PrintController.PrintPngImage("Kuchyne", Png(8, ProgramCore.PosPrinterSplicePngHeight + 1), "tall").isSuccessful);

            var esc = File.ReadAllBytes(Assert.Single(Jobs("Kuchyne").Except(before)));
            // The first header asks for 0xD0 0x07 = 2000 rows, the slice height, and the second
            // header, after 2000 data bytes, asks for the leftover row.
            Assert.Equal(new byte[] { 0x1D, 0x76, 0x30, 0, 1, 0, 0xD0, 0x07 }, esc.Skip(2).Take(8));
            Assert.Equal(new byte[] { 0x1D, 0x76, 0x30, 0, 1, 0, 1, 0 }, esc.Skip(2 + 8 + 2000).Take(8));
            // The length adds up as 2 (ESC @) + 8 + 2000 + 8 + 1 + 4 (cut) = 2023 bytes.
            Assert.Equal(2 + 8 + 2000 + 8 + 1 + 4, esc.Length);
        }

        [Fact]
        public void FailedPrintsSayWhyAndSendNothing()
        {
            var png = Png(8, 1);
            var before = Jobs("Pokladna");
            var results = new[]
            {
                PrintController.PrintPngImage("Nikde", png, "unknown"),
                PrintController.PrintPngImage("Pokladna", null, "empty"),
                PrintController.PrintPngImage("Pokladna", Encoding.ASCII.GetBytes("GIF89a"), "gif"),
            };

            Assert.All(results, r => Assert.False(r.isSuccessful));
            Assert.Contains("OpenPrinter", results[0].errors);
            Assert.Equal(new[] { "No image to print.", "The image is not a PNG." }, results.Skip(1).Select(r => r.errors));
            // The image checks throw before OpenPrinter is called, and Nikde cannot be opened, so
            // no job file appears.
            Assert.Equal(before, Jobs("Pokladna"));
        }

        [Fact]
        public void StatusWindowShowsProductVersionAndSelfTest()
        {
            using (var frm = new frmFastControl())
            {
                try
                {
                    frm.ShowAfterhide();
                    Application.DoEvents();

                    Assert.Equal("NorraTor", frm.lblProductName.Text);
                    Assert.Equal("Verze: " + ProgramCore.GetApplicationExeDateStamp(), frm.lblVersion.Text);
                    // Kuchyne, the folder holding the offline file, is expected in the printer
                    // list as offline.
                    Assert.Contains("Kuchyne isOffline: True", frm.txtLog.Text);
                    Assert.Contains("SelfTest OK", frm.txtLog.Text);
                }
                finally
                {
                    // Runs even when an assertion fails: it clears ProgramCore's reference to the
                    // form and hides the form's tray icon.
                    ProgramCore.Instance.frm = null;
                    frm.Tray.Visible = false;
                }
            }
        }
    }
}
