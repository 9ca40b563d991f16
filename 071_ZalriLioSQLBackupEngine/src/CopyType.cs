namespace ZalriLio.SQLBackup.Engine
{
    public enum CopyType
    {
        /// <summary>
        /// Normal copying beteen different drives or UNC filenames
        /// </summary>
        Copy,

        /// <summary>
        ///  send the file as an email 
        /// </summary>
        Mail
    }
}
