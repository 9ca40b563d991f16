using ZalriLio.SQLSourceControl.CommonUI.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>Bound by SscMainModule; nothing in the tree calls a member of it.</summary>
    internal sealed class LocalTimeConverter : ILocalTimeConverter
    {
    }
}
