/*
 * Wraps a parse failure with the file name, which is stored in the exception's Data and read back
 * by the FileName property.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal class ScriptFileParseFailedException : DalbeBexException
	{
		public ScriptFileParseFailedException(string fileName, System.Exception inner)
			: base("Failed to parse file " + fileName, inner)
		{
			Data["FileName"] = fileName;
		}

		public string FileName
		{
			get { return (string)Data["FileName"]; }
		}
	}
}
