using System;
using System.IO;

/// <summary>
/// Contains some file meta data for the newly written
/// lob pages!
/// </summary>
internal class NamedStream
{
    private String filename;
    private Stream stream;
    /// <summary>
    /// Pairs a written file's name with its open stream; the stream is kept as given, not opened or
    /// closed here.
    /// </summary>
    internal NamedStream (String filename, Stream stream)
    {
        this.filename = filename;
        this.stream = stream;
    }
    internal String FILENAME
    { get { return this.filename; } }
    internal Stream STREAM
    {
        get { return this.stream; }
    }
}
