/*
 * Runs "!heap -s" through the debug engine and turns its text into a list of heap descriptors, one
 * for each heap header line. Each descriptor holds the segment ranges listed under its header and,
 * in detailed mode, the uncommitted ranges of segments marked as reserved. Parsing is a single
 * pass with two pieces of state: the current heap, and a flag that a "Reserved Memory" line sets
 * and that a committed-range line or a new heap clears. Callers enumerate the result as
 * HeapDescriptor objects.
 */
using ZalriLio.Memory.Engine;
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// Collects the native heaps of the attached process and the ranges they own.
/// </summary>
public class ProcessHeapUsage : HeapSnapshotBase, IEnumerable
{
  #region Public methods

  /// <summary>
  /// Enumerates the heaps found.
  /// </summary>
  public IEnumerator GetEnumerator()
  {
    // Yields HeapDescriptor objects in the order their header lines appeared; a second
    // ParseProcessHeaps call appends its heaps after the first call's.
    return myHeaps.GetEnumerator();
  } // GetEnumerator

  /// <summary>
  /// Dumps the process heaps through the debug engine and records them.
  /// </summary>
  public void ParseProcessHeaps(IDebuggerEngine engine, bool detailed)
  {
    // Setting the marker discards earlier recorded text. When the engine is not attached, Execute
    // outputs nothing, the string is empty and no heaps are added.
    engine.SetTextOutMarker();
    engine.Execute("!heap -s");
    string str = engine.ClearTextOutMarker();

    StringReader reader = new StringReader(str);
    string line;
    Match match = null;
    HeapDescriptor curHeap = null;
    bool segmentWithReservedMemory = false;

    Regex heapStartRegex = new Regex(@"^\s*Heap\s*Hndl");
    Regex segmentRegex = new Regex(@"^\s*0x(?<segbegin>[0-9a-f]+)\s*:\s*Seg\s*0x(?<start>[0-9a-f]+)\s*-\s*0x(?<end>[0-9a-f]+)");
    Regex reservedMemoryRegex = new Regex(@"Reserved Memory");
    Regex uncommittedRegex = new Regex(@"^\s*(?<adjID>[0-9a-f]+)\s*Uncommitted range :\s*0x(?<begin>[0-9a-f]+)\s*-\s*0x(?<end>[0-9a-f]+)");
    Regex commitedRegex = new Regex(@"^\s*(?<adjID>[0-9a-f]+)\s*Commited range :\s*0x(?<begin>[0-9a-f]+)\s*-\s*0x(?<end>[0-9a-f]+)");

    bool moreinput = false;
    do
    {
      line = reader.ReadLine();
      // The end of the text sets moreinput, which ends the loop.
      if (line == null)
        moreinput = true;
      else
      {
        match = heapStartRegex.Match(line);
        if (match.Success == true)
        {
          curHeap = new HeapDescriptor();
          myHeaps.Add(curHeap);
          segmentWithReservedMemory = false;
        }
        else
        {
          match = segmentRegex.Match(line);
          // Segment lines before the first heap header have no heap to join and are dropped. For
          // "0x00150000: Seg 0x00150000 - 0x00250000" the extent is 0x250000 - 0x150000 = 1048576
          // bytes, stored with isFree true.
          if ((match.Success == true) && (curHeap != null))
          {
            ulong start = ToUint64(match, "start");
            ulong end = ToUint64(match, "end");
            MemorySegment range = new MemorySegment(MemoryAddress.FromUInt64(start), (long)(end - start), true);
            curHeap.AddEntry(range);
          }
          else
          {
            match = reservedMemoryRegex.Match(line);
            if (match .Success == true)
              segmentWithReservedMemory = true;
            else
            {
              match = commitedRegex.Match(line);
              if (match.Success == true)
                segmentWithReservedMemory = false;
              else
              {
                // Uncommitted ranges are recorded only while the reserved flag is set and only in
                // detailed mode, and they are stored with isFree false.
                if ((segmentWithReservedMemory == true) && (curHeap != null))
                {
                  if (detailed == true)
                  {
                    match = uncommittedRegex.Match(line);
                    if (match.Success == true)
                    {
                      ulong start = ToUint64(match, "begin");
                      ulong end = ToUint64(match, "end");
                      MemorySegment range = new MemorySegment(MemoryAddress.FromUInt64(start), (long)(end - start), false);
                      curHeap.AddEntry(range);
                    }
                  }
                }
              }
            }
          }
        }
      }
    } while ((moreinput == false));
  } // ParseProcessHeaps 

  #endregion Public methods

  #region Private methods

  /// <summary>
  /// Returns 0 when the match failed, or when the group is not valid hex or overflows 64 bits.
  /// </summary>
  private static ulong ToUint64(Match regexMatch, string groupName)
  {
    if (regexMatch.Success)
    {
      try
      {
        return UInt64.Parse(regexMatch.Groups[groupName].Value, NumberStyles.AllowHexSpecifier | NumberStyles.HexNumber);
      }
      catch (Exception)
      {
        return 0;
      }
    }

    return 0;
  } // ToUint64

  #endregion Private methods

  #region Private data

  private ArrayList myHeaps = new ArrayList();

  #endregion Private data
} // ProcessHeapUsage
