using System.Runtime.InteropServices;

/// <summary>
/// The engine's limits that the data type helper reads (in no file: written from SqlDataTypeHelper):
/// the most bytes of a large value read from the log.
/// </summary>
internal class EngineSettings
{
	internal int maximumLOBSize = int.MaxValue;
}

/// <summary>
/// The pointer a row keeps to a large value stored out of row in SQL Server 2005's format (in no
/// file: written from SqlDataTypeHelper, which reads it from a row and hands it to the engine's LOB
/// readers): the value's timestamp and its root record.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct LobLocator
{
	internal ulong Timestamp;
	internal RecordLocator Root;
}
