using ZalriLio.Memory.Engine;
using System;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// Reads the garbage collected heap and large object heap segments of the
/// attached process.
/// </summary>
public class HeapSegmentReader
{
  #region Public methods

  /// <summary>
  /// Dumps the heap segments through the debug engine and adds them to the given usage.
  /// </summary>
  public static void ReadHeapSegments(IClrMemoryUsage usage, IDebuggerEngine engine)
  {
    // The cast throws InvalidCastException unless the usage object also implements
    // IClrHeapBuilder.
    IClrHeapBuilder heapBuilder = (IClrHeapBuilder)usage;

    // Setting the marker discards any text recorded earlier, so heapDump holds only this command's
    // output, or is empty when not attached.
    engine.SetTextOutMarker();
    engine.Execute("!eeheap -gc");
    string heapDump = engine.ClearTextOutMarker();

    // Find the address of a line containing "Size:  0xf34078"
    Regex sizeOfGCHeapRegex = new Regex(@"Size:\s*0[xX](?<total>[0-9a-zA-Z]+)\s*(?<decimal>\([^)]*\))?", RegexOptions.Multiline);

    // Find the size of the GC heap from a line containing
    // "Small object heap (0 to 165464 bytes) -- 15dfb0"
    Regex gcAddrRegex = new Regex(@"Small object heap \s*\(\s*(?<small>[0-9a-zA-Z]+)\s*to\s*(?<large>[0-9a-zA-Z]+)\s*bytes\)\s*--\s*(?<decimal>[0-9a-zA-Z]+)", RegexOptions.Multiline);

    // Find the size of the large object heap from a line containing
    // "Large object heap (0 to 165464 bytes) -- 15dfb0"
    Regex LOHAddrRegex = new Regex(@"Large object heap \s*\(\s*(?<small>[0-9a-zA-Z]+)\s*to\s*(?<large>[0-9a-zA-Z]+)\s*bytes\)\s*--\s*(?<decimal>[0-9a-zA-Z]+)", RegexOptions.Multiline);

    // Find the header line of a segment table:
    // "segment     begin      allocated     size"
    Regex segmentHeaderRegex = new Regex(@"segment\s+begin\s+allocated\s+size");

    // Find the start and end of a heap segment in a line containing
    // "02e20000  02e22e4c  02f21ff0 0x000ff1a4(1044388)"
    Regex ephAddrRegex = new Regex(@"(?<segbegin>[0-9a-zA-Z]+)\s*(?<beg>[0-9a-zA-Z]+)\s*(?<end>[0-9a-zA-Z]+)\s*(?:Size:\s*)?0[xX](?<total>[0-9a-fA-F]+)\s*(?<decimal>\([^)]*\))", RegexOptions.Multiline);

    ulong totalSize = 0;
    ulong smallHeapSize = 0;
    ulong largeHeapSize = 0;

    StringReader reader = new StringReader(heapDump);
    string line;
    // Reads summary lines up to and including the first segment table header, so the next loop
    // starts on the first segment row.
    do
    {
      line = reader.ReadLine();
      if (line == null)
        break;

      if (sizeOfGCHeapRegex.IsMatch(line))
        totalSize = ParseRegExResult(line, sizeOfGCHeapRegex, "total");

      if (gcAddrRegex.IsMatch(line))
        smallHeapSize = ParseRegExResult(line, gcAddrRegex, "large");

      if (LOHAddrRegex.IsMatch(line))
        largeHeapSize = ParseRegExResult(line, LOHAddrRegex, "large");
    }
    while ((line != null) && (!segmentHeaderRegex.IsMatch(line)));

    // Now parse the Eph segments of the Small object heap: units in bytes.
    Match couplet;
    ulong segmentBase;
    ulong begin;
    ulong end;

    // Stops at the first line that is not a segment row; that line is consumed and lost.
    do
    {
      line = reader.ReadLine();
      if (line == null)
        break;

      couplet = ephAddrRegex.Match(line);
      if (couplet.Success)
      {
        segmentBase = ParseRegExResult(couplet, "segbegin");
        begin = ParseRegExResult(couplet, "beg");
        end = ParseRegExResult(couplet, "end");

        // The extent is allocated minus begin, not the size column: begin 02e22e4c and allocated
        // 02f21ff0 give 0xff1a4 bytes. If end is below begin the unsigned difference wraps before
        // the cast.
        heapBuilder.AddGarbageCollectedHeapSegment(
            MemoryAddress.FromUInt64(segmentBase), (long)(end - begin));
      }
    }
    while ((line != null) && couplet.Success);

    // Move past the Large object heap starting point
    do
    {
      // Skips lines up to and including the large object heap's table header.
      line = reader.ReadLine();
      if (line == null)
        break;
    }
    while ((line != null) && (!segmentHeaderRegex.IsMatch(line)));

    // Now parse the Eph segments of the Large object heap: units in bytes.
    do
    {
      line = reader.ReadLine();
      if (line == null)
        break;

      couplet = ephAddrRegex.Match(line);
      if (couplet.Success)
      {
        segmentBase = ParseRegExResult(couplet, "segbegin");
        begin = ParseRegExResult(couplet, "beg");
        end = ParseRegExResult(couplet, "end");

        heapBuilder.AddLargeObjectHeapSegment(
            MemoryAddress.FromUInt64(segmentBase), (long)(end - begin));
      }
    }
    while ((line != null) && couplet.Success);
    // Any lines after the second table are left unread.
    reader.Close();
  } // ReadHeapSegments

  /// <summary>
  /// Runs the regex a second time to get the Match for the named group.
  /// </summary>
  private static ulong ParseRegExResult(string str, Regex regex, string capture)
  {
    return ParseRegExResult(regex.Match(str), capture);
  } // ParseRegExResult

  /// <summary>
  /// Returns 0 both for a failed match and for a group that does not parse as hex, so callers
  /// cannot tell zero from failure. The patterns admit letters past f, which end up here as 0.
  /// </summary>
  private static ulong ParseRegExResult(Match match, string capture)
  {
    if (match.Success)
    {
      try
      {
        return UInt64.Parse(match.Groups[capture].Value,
            System.Globalization.NumberStyles.AllowHexSpecifier |
            System.Globalization.NumberStyles.HexNumber);
      }
      catch (Exception)
      {
        // something when very wrong
        return 0;
      }
    }
    
    // failed to find an eech heap size
    return 0;
  } // ParseRegExResult

  #endregion Public methods
} // HeapSegmentReader
