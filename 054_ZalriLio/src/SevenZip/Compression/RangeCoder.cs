// Stands in for the LZMA SDK's range coder (SevenZip.Compression.RangeCoder), which the
// archive's LZMA encoder and decoder use; written from the LZMA format.
using System;
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
	class Encoder
	{
		public const uint kTopValue = (1 << 24);

		Stream Stream;
		public UInt64 Low;
		public uint Range;
		uint _cacheSize;
		byte _cache;

		public void SetStream(Stream stream) { Stream = stream; }

		public void Init()
		{
			Low = 0;
			Range = 0xFFFFFFFF;
			_cacheSize = 1;
			_cache = 0;
		}

		public void FlushData()
		{
			for (int i = 0; i < 5; i++)
				ShiftLow();
		}

		public void ShiftLow()
		{
			if ((uint)Low < 0xFF000000 || (uint)(Low >> 32) == 1)
			{
				byte temp = _cache;
				do
				{
					Stream.WriteByte((byte)(temp + (Low >> 32)));
					temp = 0xFF;
				}
				while (--_cacheSize != 0);
				_cache = (byte)(((uint)Low) >> 24);
			}
			_cacheSize++;
			Low = ((uint)Low) << 8;
		}

		public void EncodeDirectBits(uint v, int numTotalBits)
		{
			for (int i = numTotalBits - 1; i >= 0; i--)
			{
				Range >>= 1;
				if (((v >> i) & 1) == 1)
					Low += Range;
				if (Range < kTopValue)
				{
					Range <<= 8;
					ShiftLow();
				}
			}
		}
	}

	class Decoder
	{
		public const uint kTopValue = (1 << 24);
		public uint Range;
		public uint Code;
		Stream Stream;

		public void Init(Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			for (int i = 0; i < 5; i++)
				Code = (Code << 8) | ReadByte();
		}

		public uint ReadByte()
		{
			int b = Stream.ReadByte();
			if (b < 0)
				throw new DataErrorException();
			return (uint)b;
		}

		public void Normalize()
		{
			while (Range < kTopValue)
			{
				Code = (Code << 8) | ReadByte();
				Range <<= 8;
			}
		}

		public uint DecodeDirectBits(int numTotalBits)
		{
			uint result = 0;
			for (int i = numTotalBits; i > 0; i--)
			{
				Range >>= 1;
				uint t = (Code - Range) >> 31;
				Code -= Range & (t - 1);
				result = (result << 1) | (1 - t);
				Normalize();
			}
			return result;
		}
	}

	struct BitEncoder
	{
		public const int kNumBitModelTotalBits = 11;
		public const uint kBitModelTotal = (1 << kNumBitModelTotalBits);
		const int kNumMoveBits = 5;

		uint Prob;

		public void Init() { Prob = kBitModelTotal >> 1; }

		public void Encode(Encoder encoder, uint symbol)
		{
			uint newBound = (encoder.Range >> kNumBitModelTotalBits) * Prob;
			if (symbol == 0)
			{
				encoder.Range = newBound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
			}
			else
			{
				encoder.Low += newBound;
				encoder.Range -= newBound;
				Prob -= (Prob) >> kNumMoveBits;
			}
			while (encoder.Range < Encoder.kTopValue)
			{
				encoder.Range <<= 8;
				encoder.ShiftLow();
			}
		}
	}

	struct BitDecoder
	{
		public const int kNumBitModelTotalBits = 11;
		public const uint kBitModelTotal = (1 << kNumBitModelTotalBits);
		const int kNumMoveBits = 5;

		uint Prob;

		public void Init() { Prob = kBitModelTotal >> 1; }

		public uint Decode(Decoder rangeDecoder)
		{
			uint newBound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
			uint bit;
			if (rangeDecoder.Code < newBound)
			{
				rangeDecoder.Range = newBound;
				Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
				bit = 0;
			}
			else
			{
				rangeDecoder.Range -= newBound;
				rangeDecoder.Code -= newBound;
				Prob -= (Prob) >> kNumMoveBits;
				bit = 1;
			}
			rangeDecoder.Normalize();
			return bit;
		}
	}

	struct BitTreeEncoder
	{
		BitEncoder[] Models;
		int NumBitLevels;

		public BitTreeEncoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			Models = new BitEncoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (uint i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		public void Encode(Encoder rangeEncoder, uint symbol)
		{
			uint m = 1;
			for (int bitIndex = NumBitLevels; bitIndex > 0; )
			{
				bitIndex--;
				uint bit = (symbol >> bitIndex) & 1;
				Models[m].Encode(rangeEncoder, bit);
				m = (m << 1) | bit;
			}
		}

		public void ReverseEncode(Encoder rangeEncoder, uint symbol)
		{
			ReverseEncode(Models, 0, rangeEncoder, NumBitLevels, symbol);
		}

		public static void ReverseEncode(BitEncoder[] Models, uint startIndex,
			Encoder rangeEncoder, int NumBitLevels, uint symbol)
		{
			uint m = 1;
			for (int i = 0; i < NumBitLevels; i++)
			{
				uint bit = symbol & 1;
				Models[startIndex + m].Encode(rangeEncoder, bit);
				m = (m << 1) | bit;
				symbol >>= 1;
			}
		}
	}

	struct BitTreeDecoder
	{
		BitDecoder[] Models;
		int NumBitLevels;

		public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (uint i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		public uint Decode(Decoder rangeDecoder)
		{
			uint m = 1;
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			return m - ((uint)1 << NumBitLevels);
		}

		public uint ReverseDecode(Decoder rangeDecoder)
		{
			return ReverseDecode(Models, 0, rangeDecoder, NumBitLevels);
		}

		public static uint ReverseDecode(BitDecoder[] Models, uint startIndex,
			Decoder rangeDecoder, int NumBitLevels)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[startIndex + m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}
	}
}

namespace SevenZip
{
	/// <summary>
	/// The compressed data is broken or ends too soon.
	/// </summary>
	class DataErrorException : System.ApplicationException
	{
		public DataErrorException() : base("Data Error") { }
	}

	/// <summary>
	/// A coder property has a value the coder does not take.
	/// </summary>
	class InvalidParamException : System.ApplicationException
	{
		public InvalidParamException() : base("Invalid Parameter") { }
	}
}
