/*
 * Declares an empty print service type with no members or behaviour.
 */
namespace LordeRix.Services
{
    public class PrintService
    {
    }
}
