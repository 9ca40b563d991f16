/*
 * Declares command-line switch kinds and the stream coder contracts that the LZMA encoder and
 * decoder implement, including the property identifiers CompressedArchive passes when configuring
 * the encoder.
 */
namespace SevenZip.CommandLineParser
{
	public enum SwitchType
	{
		Simple = 0,
		PostMinus,
		LimitedPostString,
		UnLimitedPostString,
		PostChar
	}
}
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }

    /// <summary>
    /// CompressedArchive passes -1 for both sizes when encoding, and the remaining archive length
    /// and stored size when decoding.
    /// </summary>
    public interface ICoder
    {
        void Code(System.IO.Stream inStream, System.IO.Stream outStream,
                  long inSize, long outSize, ICodeProgress progress);
    };

    public interface ISetDecoderProperties
    {
        void SetDecoderProperties(byte[] properties);
    }

    public interface IWriteCoderProperties
    {
        void WriteCoderProperties(System.IO.Stream outStream);
    }

    public interface ISetCoderProperties
    {
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    }

    /// <summary>
    /// Identifiers after an explicit value count up from it: UsedMemorySize is 0x401, LitPosBits
    /// 0x442, MatchFinder 0x451.
    /// </summary>
    public enum CoderPropID
    {
        DictionarySize = 0x400,
        UsedMemorySize,
        Order,
        PosStateBits = 0x440,
        LitContextBits,
        LitPosBits,
        NumFastBytes = 0x450,
        MatchFinder,
        NumPasses = 0x460,
        Algorithm = 0x470,
        MultiThread = 0x480,
        EndMarker = 0x490,
    }
}
