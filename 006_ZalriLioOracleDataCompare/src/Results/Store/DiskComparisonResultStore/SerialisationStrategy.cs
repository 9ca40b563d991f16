using System.IO;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
  /// <summary>
  /// Base class for the serialisation of row comparison results
  /// </summary>
  public abstract class SerialisationStrategy
  {
    /// <summary>
    /// Kept for the one-argument Deserialise, which applies these options to every row read.
    /// </summary>
    protected readonly IComparisonOptions ComparisonOptions;

    /// <summary>
    /// Serialise the specified Comparison Result
    /// </summary>
    /// <param name="rowComparisonResult">The result to serialise</param>
    /// <param name="writer">A stream to write to</param>
    /// <param name="comparisonOptions">The options used for this comparison</param>
    /// <param name="staticData">Set to true when comparing static data snapshots</param>
    abstract public void Serialise(RowComparisonResult rowComparisonResult, BinaryWriter writer, IComparisonOptions comparisonOptions = null, bool staticData = false);

    /// <summary>
    /// Deserialise a Comparison Result
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="comparisonOptions"></param>
    abstract public RowComparisonResult Deserialise(BinaryReader reader, IComparisonOptions comparisonOptions);

    protected SerialisationStrategy(IComparisonOptions comparisonOptions)
    {
      ComparisonOptions = comparisonOptions;
    }

    /// <summary>
    /// Uses the options given at construction rather than options supplied per call.
    /// </summary>
    public RowComparisonResult Deserialise(BinaryReader reader)
    {
      return Deserialise(reader, ComparisonOptions);
    }
  }
}
