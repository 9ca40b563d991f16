namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object read back from a snapshot that restores its links to other objects of the
    /// database (which a snapshot stores by name) once the whole database has been read.
    /// </summary>
    public interface IPatchUpAfterDeserialization
    {
        void PatchUpAfterDeserialization(Database database);
    }
}
