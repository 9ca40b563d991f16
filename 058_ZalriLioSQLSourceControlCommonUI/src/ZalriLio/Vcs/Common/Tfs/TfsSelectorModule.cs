// Stands in for the Team Foundation Server client's module (a host: no TFS library is here).
namespace ZalriLio.Vcs.Common.Tfs
{
    public sealed class TfsSelectorModule : IVcsModule
    {
    }
}
