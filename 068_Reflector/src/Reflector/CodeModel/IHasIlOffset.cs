namespace Reflector.CodeModel
{
    /// <summary>
    /// The IL position tag for code model nodes: a settable IlOffset and a read-only StartIlOffset.
    /// </summary>
    public interface IHasIlOffset
    {
        int IlOffset
        {
            get;
            set;
        }
        int StartIlOffset
        {
            get;
        }
    }
}
