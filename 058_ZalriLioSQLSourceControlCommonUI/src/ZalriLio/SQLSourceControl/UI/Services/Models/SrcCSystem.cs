namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// The kind of source control a database is linked to (File is the working folder under the
    /// name the compare link uses).
    /// </summary>
    public enum SrcCSystem
    {
        WorkingFolder,
        SubVersion,
        TeamFoundationServer,
        EvaluationRepository,
        File = WorkingFolder
    }
}
