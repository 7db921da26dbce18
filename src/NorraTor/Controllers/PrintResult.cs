/*
 * Holds the outcome of one print: a success flag and the error message.
 */
namespace LordeRix.Controllers
{
    public class PrintResult
    {
        public bool isSuccessful;
        public string errors;
    }
}
