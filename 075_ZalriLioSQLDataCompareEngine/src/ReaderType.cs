namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Kind of data source being read; Unknown is the default value before a source is set.
	/// </summary>
	public enum ReaderType //We can't use the sql compare one because it isn't there for the purpose Unkown.
	{
		Unknown,   
		Live,
		Backup,
        Script
    }
}
