using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    /// <summary>
    /// A scripts-folder file that could not be read into the model: the file, its script and the
    /// failure, with a message formatted from the arguments.
    /// </summary>
    public class ScriptPopulationException : Exception
    {
        public ScriptPopulationException(string fileName, string script, string format, Exception innerException, params object[] args)
            : base(string.Format(format, args), innerException)
        {
            FileName = fileName;
            Script = script;
        }

        public string FileName { get; }

        public string Script { get; }
    }
}
