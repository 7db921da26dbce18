/*
 * Returns the text of one day's print log, or an empty string when there is none.
 */
using LordeRix.Services;
using System.IO;
using System.Web.Http;

namespace LordeRix.Controllers
{
    public class PrintLogController : ApiController
    {
        // GET printlog?date=yyyy-MM-dd
        public string GetPrintLogResult(string date)
        {
            // GetFileName strips any directories from date, which keeps the read inside LogPath.
            var logPath = Path.Combine(PrintLogger.LogPath, Path.GetFileName(date) + ".txt");
            return File.Exists(logPath) ? File.ReadAllText(logPath) : "";
        }
    }
}
