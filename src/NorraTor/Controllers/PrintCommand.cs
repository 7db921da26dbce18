/*
 * Carries one print request: the printer, a record id and the PNG bytes.
 */
namespace LordeRix.Controllers
{
    public class PrintCommand
    {
        public string printRecordId;
        public string printerId;
        public string printerName;
        public byte[] printPngImage;
    }
}
