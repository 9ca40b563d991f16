using System;

namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// Factory for creating <see cref="System.Data.Common.DbDataReader"/> objects
  /// </summary>
  public interface IReaderFactory : IDisposable
  {
    /// <summary>
    /// The JSON and ensemble factories always return null here.
    /// </summary>
    string LastStatement { get; }
  }
}
