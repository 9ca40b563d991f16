using System.IO;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    /// <summary>
    /// Writes where an object's script came from (file and character span) in the layout
    /// <see cref="ScriptSourceFromSnapshot"/> reads: a presence flag, then the file path and the
    /// two positions.
    /// </summary>
    internal static class ScriptSourceToSnapshot
    {
        public static void SerializeScriptSource(NullableBinaryWriter writer, ScriptSource scriptSource)
        {
            writer.Write(scriptSource != null);
            if (scriptSource == null)
                return;
            writer.Write(scriptSource.FileInfo?.FullName);
            writer.Write(scriptSource.LowerPosition);
            writer.Write(scriptSource.UpperPosition);
        }
    }

    internal static class ScriptSourceFromSnapshot
    {
        public static ScriptSource Deserialize(NullableBinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return null;
            var path = reader.ReadString();
            var lower = reader.ReadInt32();
            var upper = reader.ReadInt32();
            return new ScriptSource(path == null ? null : new FileInfo(path), lower, upper);
        }
    }
}
