/*
 * Wraps the path of a SQL script file on disk and works on that file directly. GetExecutionBlock
 * hands the path to a new BlockLoader on each call. CopyFrom fills this file from a string script
 * or another file script. CopyTo copies this file elsewhere. ContentEquals compares the file's
 * bytes with the other script's bytes. Both branches of ContentEquals open their streams and then
 * pass them to StreamsEqual, which takes ownership and disposes them.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.IO;
using System.Text;
using ZalriLio.DalbeBex.Engine.Sources;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  public class FileScript : IScript
  {
    private readonly string m_ScriptPath;
    public FileScript(string scriptPath)
    {
      m_ScriptPath = scriptPath;
    }
    /// <summary>
    /// Nothing is cached here: each call builds a fresh BlockLoader from the stored path.
    /// </summary>
    public IExecutionBlock GetExecutionBlock()
    {
      var loader = new BlockLoader(m_ScriptPath);
      return loader.Load();
    }

    public string ScriptPath
    {
      get { return m_ScriptPath; }
    }

    /// <summary>
    /// Only StringScript and FileScript sources are handled. Any other IScript, and also null (for
    /// which both type tests fail), ends in NotSupportedException. File.WriteAllText replaces any
    /// existing file and writes UTF-8 without a byte order mark, the same encoding ContentEquals
    /// uses for string scripts.
    /// </summary>
    public void CopyFrom(IScript sourceScript)
    {
      if (sourceScript is StringScript)
      {
        File.WriteAllText(m_ScriptPath, ((StringScript)sourceScript).Script);
      }
      else if (sourceScript is FileScript)
      {
        FileUtils.CopyAndThenSetDestinationReadWrite(((FileScript)sourceScript).ScriptPath, m_ScriptPath);
      }
      else
      {
        throw new NotSupportedException();
      }
    }

    public void CopyTo(string targetPath)
    {
      FileUtils.CopyAndThenSetDestinationReadWrite(m_ScriptPath, targetPath);
    }

    /// <summary>
    /// A null or unrecognised other script falls through both type tests to NotSupportedException.
    /// The comparison is byte for byte, so two files with the same text in different encodings or
    /// line endings count as different.
    /// </summary>
    public bool ContentEquals(IScript other)
    {
      if (other is StringScript)
      {
        // The string side is encoded as UTF-8 without a byte order mark, so it matches only a file
        // whose bytes are that same UTF-8 encoding of the text.
        var streamOne = File.OpenRead(m_ScriptPath);
        var streamTwo = new MemoryStream(Encoding.UTF8.GetBytes(((StringScript)other).Script));

        return StreamsEqual(streamOne, streamTwo);
      }
      else if (other is FileScript)
      {
        var streamOne = File.OpenRead(m_ScriptPath);
        Stream streamTwo;
        // If the second file cannot be opened, the first stream is disposed before the exception
        // is rethrown, because StreamsEqual, which would otherwise dispose it, is never reached.
        try
        {
          streamTwo = File.OpenRead(((FileScript)other).m_ScriptPath);
        }
        catch
        {
          streamOne.Dispose();
          throw;
        }

        return StreamsEqual(streamOne, streamTwo);
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// The nested using blocks dispose both streams on every exit, including the early false
    /// returns. Lengths are checked first, so the loop reads exactly Length bytes from each stream
    /// and never reads past the end of either one. Bytes are read one at a time from the current
    /// positions, which are at the start for the freshly opened streams passed in here.
    /// </summary>
    private bool StreamsEqual(Stream stream1, Stream stream2)
    {
      using (stream1)
      {
        using (stream2)
        {
          if (stream1.Length != stream2.Length)
          {
            return false;
          }
          for (long i = 0; i < stream1.Length; i++)
          {
            if (stream1.ReadByte() != stream2.ReadByte())
            {
              return false;
            }
          }
        }
      }
      return true;
    }
  }
}
