/*
 * Numbers the compression kinds that a backup's data may use.
 */
namespace ZalriLio.BackupReader.SqbReader {
	enum CompressionType
	{
		None = 0,
		RGLZ = 1,
		Zlib = 2,
		LZMA = 3
	};
}
