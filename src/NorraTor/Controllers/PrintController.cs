/*
 * Turns a posted PNG into an ESC/POS byte stream and sends it raw to the named Windows printer,
 * then logs the command and its outcome. PrintPngImage catches any exception from conversion,
 * sending or detail logging and returns it as a failed PrintResult holding the exception's
 * message. PngToEscPos thresholds every pixel to black or white and packs each row eight pixels to
 * a byte.
 */
using LordeRix.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.Http;

namespace LordeRix.Controllers
{
    public class PrintController : ApiController
    {
        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        // POST print
        public PrintResult Post(PrintCommand command)
        {
            var result = PrintPngImage(command.printerName, command.printPngImage, command.printRecordId);
            PrintLogger.LogPrint(command, result);
            return result;
        }

        public static PrintResult PrintPngImage(string printerName, byte[] printPngImage, string printRecordId)
        {
            try
            {
                // Conversion comes first, so an empty or non-PNG upload fails before the printer
                // is opened and nothing is spooled.
                var escByteArr = PngToEscPos(printPngImage);
                RawPrinterHelper.SendBytesToPrinter(printerName, escByteArr, printRecordId);
                PrintLogger.LogPrintDetail(printPngImage, escByteArr, printRecordId);
                return new PrintResult { isSuccessful = true, errors = "" };
            }
            catch (Exception ex)
            {
                return new PrintResult { isSuccessful = false, errors = ex.Message };
            }
        }

        /// <summary>ESC @, the image as GS v 0 raster blocks of at most PosPrinterSplicePngHeight rows, then feed and cut.</summary>
        static byte[] PngToEscPos(byte[] printPngImage)
        {
            if (printPngImage == null || printPngImage.Length == 0)
            {
                throw new ArgumentException("No image to print.");
            }
            // An upload shorter than eight bytes yields fewer bytes here, so it never matches the
            // signature.
            if (!printPngImage.Take(PngSignature.Length).SequenceEqual(PngSignature))
            {
                throw new ArgumentException("The image is not a PNG.");
            }
            using (var bitmap = new Bitmap(new MemoryStream(printPngImage)))
            {
                // Rounds up: an image 10 pixels wide gives 2 bytes per row, and the last six bits
                // stay blank.
                var bytesPerRow = (bitmap.Width + 7) / 8;
                var esc = new List<byte> { 0x1B, 0x40 };
                for (int top = 0; top < bitmap.Height; top += ProgramCore.PosPrinterSplicePngHeight)
                {
                    var rows = Math.Min(ProgramCore.PosPrinterSplicePngHeight, bitmap.Height - top);
                    // The counts follow as little-endian bytes, so 2 bytes per row and 3 rows give
                    // 2, 0, 3, 0.
                    esc.AddRange(new byte[] { 0x1D, 0x76, 0x30, 0x00, (byte)bytesPerRow, (byte)(bytesPerRow >> 8), (byte)rows, (byte)(rows >> 8) });
                    for (int y = top; y < top + rows; y++)
                    {
                        var row = new byte[bytesPerRow];
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            var pixel = bitmap.GetPixel(x, y);
                            // Transparent pixels stay white, and the others print black when their
                            // luma is under 128, so grey 100 prints and grey 200 does not.
                            if (pixel.A != 0 && 0.299 * pixel.R + 0.587 * pixel.G + 0.114 * pixel.B < 128)
                            {
                                // The leftmost pixel is the high bit, so x = 9 sets 0x40 in byte
                                // 1.
                                row[x / 8] |= (byte)(0x80 >> (x % 8));
                            }
                        }
                        esc.AddRange(row);
                    }
                }
                esc.AddRange(new byte[] { 0x1D, 0x56, 66, 0 });
                return esc.ToArray();
            }
        }
    }
}
