/*
 * Architecture tags keyed in the GAC lookup tables; unrecognised tags map to MSIL.
 */
namespace ZalriLio.Reflector.Tools
{
    public enum ProcessorArchitecture
    {
        None = 0,
        MSIL = 1,
        X86 = 2,
        IA64 = 3,
        Amd64 = 4
    }
}
