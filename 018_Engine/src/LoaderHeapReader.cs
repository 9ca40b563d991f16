using ZalriLio.Memory.Engine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// Reads the loader heap segments of the attached process.
/// </summary>
public class LoaderHeapReader
{
  /// <summary>
  /// Private so it can only be thrown and caught in this class; it is the only normal way out of
  /// the read loop.
  /// </summary>
  private class EndOfInputException : ApplicationException {} // EndOfInputException

  /// <summary>
  /// Dumps the loader heaps through the debug engine and adds them to the given usage.
  /// </summary>
  public static void ReadLoaderHeapSegments(IClrMemoryUsage usage, IDebuggerEngine engine)
  {
    // The cast throws InvalidCastException unless the usage object also implements
    // IClrHeapBuilder.
    IClrHeapBuilder heapBuilder = (IClrHeapBuilder)usage;

    // The marker discards earlier recorded text, so heapDump holds only the loader heap dump.
    engine.SetTextOutMarker();
    engine.Execute("!eeheap -loaderheap");
    string heapDump = engine.ClearTextOutMarker();

    // domainRegex, assemblyRegex, emptyRegex, matchRegex are all nasty regular
    // expressions for parsing eeheap -loaderheap output.  We derived them empirically.
    Regex domainRegex = new Regex(@"--------------------------------------\s*Loader Heap for Domain 0[xX](?<domainID>[0-9a-fA-F]+)(\s*and Shared Domain)?\s*--------------------------------------", RegexOptions.Multiline);
    Regex assemblyRegex = new Regex(@"--------------------------------------\s*Module 0[xX](?<assyID>[0-9a-fA-F]+)\s*(\s*(?<name>.*?))?\s*--------------------------------------");
    Regex emptyRegex = new Regex(@"\s*(?<foo>0[xX]([0-9a-fA-F]+)(\s+\([a-zA-Z]+\))?)\s*(?<bar>[0-9a-fA-F]+)");
    Regex matchRegex = new Regex(@"\s*0[xX](?<basePtr>[0-9a-fA-F]+)\s*(?<allocatedPtr>0[xX][0-9a-fA-F]+)\s*\((?<bytes>[0-9]+)\s*bytes\)");

    StringReader reader = new StringReader(heapDump);
    string line;
    Match matchDomainName = null;
    string curDomainSection = null;
    string curModuleSection = null;
    long totalExtent = 0;

    try
    {
      // Ends only through EndOfInputException; any other exception escapes to the caller.
      while (true)
      {
        line = reader.ReadLine();
        if (line == null)
          throw new EndOfInputException();

        matchDomainName = domainRegex.Match(line);
        if (matchDomainName.Success)
        {
          curDomainSection = matchDomainName.Groups["domainID"].Value;
          if (curDomainSection == null)
            curDomainSection = String.Empty;

          curDomainSection += matchDomainName.Groups[" and Shared"].Value;
          Console.WriteLine("CurDomainSection " + curDomainSection);
        }
        else
        {
          bool readHeaps = false;

          // A module header changes the module but keeps the current domain.
          matchDomainName = assemblyRegex.Match(line);
          if (matchDomainName.Success)
          {
            readHeaps = true;

            // Single-module domain
            curModuleSection = matchDomainName.Groups["assyID"].Value;
            Console.WriteLine("CurModuleSection " + curModuleSection);
          }
          else if (emptyRegex.IsMatch(line))
          {
            readHeaps = true;
            // Shared domain which doesn't have a name
            // curModuleSection remains unchanged
          }

          if (readHeaps)
          {
            // One line may hold several base and allocated pairs; each becomes its own segment.
            MatchCollection heaps = matchRegex.Matches(line);
            foreach (Match heap in heaps)
            {
              MemoryAddress baseAddress = MemoryAddress.FromUInt64(ToUint64(heap, "basePtr"));
              long extent = long.Parse(heap.Groups["bytes"].Value);

              // Segments are recorded only once both a domain and a module header have been seen;
              // earlier heaps still count toward the printed total.
              if ((curDomainSection != null) && (curModuleSection != null)
                   && (curDomainSection.Length > 0) && (curModuleSection.Length > 0))
                heapBuilder.AddLoaderHeapSegment(baseAddress, extent, curDomainSection, curModuleSection);
              Console.WriteLine( "{0}, {1} bytes", baseAddress, extent);
              totalExtent += extent;
            }
          }
        }
      }
    }
    catch (EndOfInputException)
    {
      // Reached at the end of every dump, including an empty one when not attached.
      Console.WriteLine("OutTextException");

      Console.WriteLine("Total loaderheap extent {0} bytes", totalExtent);
    }
  } // ReadLoaderHeapSegments

  private string ReadLine(StringReader sr)
  {
    string str = sr.ReadLine(); if (str == null)
      throw new EndOfInputException();
    return str;
  } // ReadLine

  /// <summary>
  /// Returns 0 for a failed match or for a value that does not parse as hex.
  /// </summary>
  private static ulong ToUint64(System.Text.RegularExpressions.Match regexMatch,
    string groupName)
  {
    if (regexMatch.Success)
    {
      try
      {
        return UInt64.Parse(regexMatch.Groups[groupName].Value, NumberStyles.AllowHexSpecifier |NumberStyles.HexNumber);
      }
      catch (Exception)
      {
        // something when very wrong
        return 0;
      }
    }

    // failed to find an eech heap size
    return 0;
  } // ToUint64
} // LoaderHeapReader
