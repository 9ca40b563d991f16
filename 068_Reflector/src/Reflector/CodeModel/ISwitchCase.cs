namespace Reflector.CodeModel
{
    /// <summary>
    /// One case of a switch statement, with the block it runs.
    /// </summary>
    public interface ISwitchCase
    {
        IBlockStatement Body
        {
            get;
            set;
        }
    }
}
