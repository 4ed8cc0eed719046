
/*
 * Declares one synchronous lookup of the station code for this computer.
 */
namespace Services.SAESTAService
{
    public interface ISAESTAService
    {
        string GetCurrentCodEsta();
    }
}
