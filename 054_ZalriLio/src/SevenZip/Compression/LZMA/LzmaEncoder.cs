// Stands in for the LZMA SDK's encoder (SevenZip.Compression.LZMA.Encoder); written from the
// LZMA format. It parses greedily: at each byte the longer of a repeat of the last distance
// and the longest match found, else a literal. Its output is a plain LZMA stream that any
// LZMA decoder reads.
using System;
using System.IO;
using SevenZip.Compression.RangeCoder;

namespace SevenZip.Compression.LZMA
{
	public class Encoder : ICoder
	{
		class LenEncoder
		{
			BitEncoder _choice = new BitEncoder();
			BitEncoder _choice2 = new BitEncoder();
			BitTreeEncoder[] _lowCoder = new BitTreeEncoder[Base.kNumPosStatesMax];
			BitTreeEncoder[] _midCoder = new BitTreeEncoder[Base.kNumPosStatesMax];
			BitTreeEncoder _highCoder = new BitTreeEncoder(Base.kNumHighLenBits);

			public LenEncoder()
			{
				for (uint posState = 0; posState < Base.kNumPosStatesMax; posState++)
				{
					_lowCoder[posState] = new BitTreeEncoder(Base.kNumLowLenBits);
					_midCoder[posState] = new BitTreeEncoder(Base.kNumMidLenBits);
				}
			}

			public void Init(uint numPosStates)
			{
				_choice.Init();
				_choice2.Init();
				for (uint posState = 0; posState < numPosStates; posState++)
				{
					_lowCoder[posState].Init();
					_midCoder[posState].Init();
				}
				_highCoder.Init();
			}

			public void Encode(RangeCoder.Encoder rangeEncoder, uint symbol, uint posState)
			{
				if (symbol < Base.kNumLowLenSymbols)
				{
					_choice.Encode(rangeEncoder, 0);
					_lowCoder[posState].Encode(rangeEncoder, symbol);
					return;
				}
				symbol -= Base.kNumLowLenSymbols;
				_choice.Encode(rangeEncoder, 1);
				if (symbol < Base.kNumMidLenSymbols)
				{
					_choice2.Encode(rangeEncoder, 0);
					_midCoder[posState].Encode(rangeEncoder, symbol);
				}
				else
				{
					_choice2.Encode(rangeEncoder, 1);
					_highCoder.Encode(rangeEncoder, symbol - Base.kNumMidLenSymbols);
				}
			}
		}

		class LiteralEncoder
		{
			BitEncoder[][] _coders;
			int _numPrevBits;
			uint _posMask;

			public void Create(int numPosBits, int numPrevBits)
			{
				_numPrevBits = numPrevBits;
				_posMask = ((uint)1 << numPosBits) - 1;
				_coders = new BitEncoder[1 << (numPosBits + numPrevBits)][];
				for (int i = 0; i < _coders.Length; i++)
				{
					_coders[i] = new BitEncoder[0x300];
					for (int j = 0; j < 0x300; j++)
						_coders[i][j].Init();
				}
			}

			BitEncoder[] GetSubCoder(uint pos, byte prevByte)
			{
				return _coders[((pos & _posMask) << _numPrevBits) + (uint)(prevByte >> (8 - _numPrevBits))];
			}

			public void Encode(RangeCoder.Encoder rangeEncoder, uint pos, byte prevByte, byte symbol)
			{
				BitEncoder[] coders = GetSubCoder(pos, prevByte);
				uint context = 1;
				for (int i = 7; i >= 0; i--)
				{
					uint bit = (uint)((symbol >> i) & 1);
					coders[context].Encode(rangeEncoder, bit);
					context = (context << 1) | bit;
				}
			}

			public void EncodeMatched(RangeCoder.Encoder rangeEncoder, uint pos, byte prevByte, byte matchByte, byte symbol)
			{
				BitEncoder[] coders = GetSubCoder(pos, prevByte);
				uint context = 1;
				bool same = true;
				for (int i = 7; i >= 0; i--)
				{
					uint bit = (uint)((symbol >> i) & 1);
					uint state = context;
					if (same)
					{
						uint matchBit = (uint)((matchByte >> i) & 1);
						state += ((1 + matchBit) << 8);
						same = (matchBit == bit);
					}
					coders[state].Encode(rangeEncoder, bit);
					context = (context << 1) | bit;
				}
			}
		}

		static readonly string[] kMatchFinderIDs = { "BT2", "BT4", "HC4" };

		RangeCoder.Encoder _rangeEncoder = new RangeCoder.Encoder();
		BitEncoder[] _isMatch = new BitEncoder[Base.kNumStates << Base.kNumPosStatesBitsMax];
		BitEncoder[] _isRep = new BitEncoder[Base.kNumStates];
		BitEncoder[] _isRepG0 = new BitEncoder[Base.kNumStates];
		BitEncoder[] _isRep0Long = new BitEncoder[Base.kNumStates << Base.kNumPosStatesBitsMax];
		BitTreeEncoder[] _posSlotEncoder = new BitTreeEncoder[Base.kNumLenToPosStates];
		BitEncoder[] _posEncoders = new BitEncoder[Base.kNumFullDistances - Base.kEndPosModelIndex];
		BitTreeEncoder _posAlignEncoder = new BitTreeEncoder(Base.kNumAlignBits);
		LenEncoder _lenEncoder = new LenEncoder();
		LenEncoder _repMatchLenEncoder = new LenEncoder();
		LiteralEncoder _literalEncoder = new LiteralEncoder();

		uint _dictionarySize = (1 << 22);
		int _posStateBits = 2;
		int _numLiteralPosStateBits = 0;
		int _numLiteralContextBits = 3;
		uint _numFastBytes = 32;
		bool _writeEndMark = false;

		public Encoder()
		{
			for (int i = 0; i < Base.kNumLenToPosStates; i++)
				_posSlotEncoder[i] = new BitTreeEncoder(Base.kNumPosSlotBits);
		}

		public void SetCoderProperties(CoderPropID[] propIDs, object[] properties)
		{
			for (uint i = 0; i < properties.Length; i++)
			{
				object prop = properties[i];
				switch (propIDs[i])
				{
					case CoderPropID.NumFastBytes:
						int numFastBytes = RequireInt(prop);
						if (numFastBytes < 5 || numFastBytes > Base.kMatchMaxLen)
							throw new InvalidParamException();
						_numFastBytes = (uint)numFastBytes;
						break;
					case CoderPropID.Algorithm:
						RequireInt(prop);
						break;
					case CoderPropID.MatchFinder:
						string id = prop as string;
						if (id == null || Array.IndexOf(kMatchFinderIDs, id.ToUpperInvariant()) < 0)
							throw new InvalidParamException();
						break;
					case CoderPropID.DictionarySize:
						int dictionarySize = RequireInt(prop);
						if (dictionarySize < 1 || dictionarySize > (1 << 30))
							throw new InvalidParamException();
						_dictionarySize = (uint)dictionarySize;
						break;
					case CoderPropID.PosStateBits:
						int pb = RequireInt(prop);
						if (pb < 0 || pb > Base.kNumPosStatesBitsEncodingMax)
							throw new InvalidParamException();
						_posStateBits = pb;
						break;
					case CoderPropID.LitPosBits:
						int lp = RequireInt(prop);
						if (lp < 0 || lp > 4)
							throw new InvalidParamException();
						_numLiteralPosStateBits = lp;
						break;
					case CoderPropID.LitContextBits:
						int lc = RequireInt(prop);
						if (lc < 0 || lc > 8)
							throw new InvalidParamException();
						_numLiteralContextBits = lc;
						break;
					case CoderPropID.EndMarker:
						if (!(prop is Boolean))
							throw new InvalidParamException();
						_writeEndMark = (Boolean)prop;
						break;
					default:
						throw new InvalidParamException();
				}
			}
		}

		static int RequireInt(object prop)
		{
			if (!(prop is Int32))
				throw new InvalidParamException();
			return (Int32)prop;
		}

		/// <summary>
		/// Writes the 5 property bytes the decoder takes.
		/// </summary>
		public void WriteCoderProperties(Stream outStream)
		{
			outStream.WriteByte((byte)((_posStateBits * 5 + _numLiteralPosStateBits) * 9 + _numLiteralContextBits));
			for (int i = 0; i < 4; i++)
				outStream.WriteByte((byte)((_dictionarySize >> (8 * i)) & 0xFF));
		}

		static uint GetPosSlot(uint distance)
		{
			if (distance < Base.kStartPosModelIndex)
				return distance;
			int n = 31;
			while ((distance >> n) == 0)
				n--;
			return (uint)((n << 1) | (int)((distance >> (n - 1)) & 1));
		}

		void Init()
		{
			_rangeEncoder.Init();
			for (int i = 0; i < _isMatch.Length; i++)
			{
				_isMatch[i].Init();
				_isRep0Long[i].Init();
			}
			for (int i = 0; i < Base.kNumStates; i++)
			{
				_isRep[i].Init();
				_isRepG0[i].Init();
			}
			for (int i = 0; i < _posEncoders.Length; i++)
				_posEncoders[i].Init();
			for (int i = 0; i < Base.kNumLenToPosStates; i++)
				_posSlotEncoder[i].Init();
			_posAlignEncoder.Init();
			_lenEncoder.Init((uint)1 << _posStateBits);
			_repMatchLenEncoder.Init((uint)1 << _posStateBits);
			_literalEncoder.Create(_numLiteralPosStateBits, _numLiteralContextBits);
		}

		void EncodeDistance(uint distance, uint len)
		{
			uint posSlot = GetPosSlot(distance);
			_posSlotEncoder[Base.GetLenToPosState(len)].Encode(_rangeEncoder, posSlot);
			if (posSlot < Base.kStartPosModelIndex)
				return;
			int footerBits = (int)((posSlot >> 1) - 1);
			uint baseVal = ((2 | (posSlot & 1)) << footerBits);
			uint posReduced = distance - baseVal;
			if (posSlot < Base.kEndPosModelIndex)
				BitTreeEncoder.ReverseEncode(_posEncoders, baseVal - posSlot - 1, _rangeEncoder, footerBits, posReduced);
			else
			{
				_rangeEncoder.EncodeDirectBits(posReduced >> Base.kNumAlignBits, footerBits - Base.kNumAlignBits);
				_posAlignEncoder.ReverseEncode(_rangeEncoder, posReduced & Base.kAlignMask);
			}
		}

		/// <summary>
		/// Encodes all of inStream into outStream; the sizes are not needed (the caller writes
		/// the size itself, or asks for the end marker).
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			IMatchFinder matchFinder = new LZ.HashChainMatchFinder(16 + (_numFastBytes >> 1));
			matchFinder.Create(_dictionarySize, 0, Base.kMatchMaxLen, 0);
			matchFinder.SetStream(inStream);
			matchFinder.Init();
			_rangeEncoder.SetStream(outStream);
			Init();

			uint posStateMask = ((uint)1 << _posStateBits) - 1;
			Base.State state = new Base.State();
			state.Init();
			uint rep0 = 0, rep1 = 0, rep2 = 0, rep3 = 0;
			uint[] distances = new uint[Base.kMatchMaxLen * 2 + 2];
			uint nowPos = 0;

			while (matchFinder.GetNumAvailableBytes() > 0)
			{
				uint available = matchFinder.GetNumAvailableBytes();
				uint posState = nowPos & posStateMask;
				uint complexState = (state.Index << Base.kNumPosStatesBitsMax) + posState;
				uint numPairs = matchFinder.GetMatches(distances);
				// The finder has moved on: the byte being coded is at index -1.
				byte curByte = matchFinder.GetIndexByte(-1);
				byte prevByte = nowPos == 0 ? (byte)0 : matchFinder.GetIndexByte(-2);

				uint mainLen = numPairs > 0 ? distances[numPairs - 2] : 0;
				uint mainDist = numPairs > 0 ? distances[numPairs - 1] : 0;
				uint repLen = 0;
				if (nowPos > rep0)
					repLen = matchFinder.GetMatchLen(-1, rep0, Math.Min(available, Base.kMatchMaxLen));

				if (nowPos > 0 && repLen >= Base.kMatchMinLen && repLen + 1 >= mainLen)
				{
					_isMatch[complexState].Encode(_rangeEncoder, 1);
					_isRep[state.Index].Encode(_rangeEncoder, 1);
					_isRepG0[state.Index].Encode(_rangeEncoder, 0);
					_isRep0Long[complexState].Encode(_rangeEncoder, 1);
					_repMatchLenEncoder.Encode(_rangeEncoder, repLen - Base.kMatchMinLen, posState);
					state.UpdateRep();
					matchFinder.Skip(repLen - 1);
					nowPos += repLen;
				}
				else if (mainLen >= Base.kMatchMinLen)
				{
					_isMatch[complexState].Encode(_rangeEncoder, 1);
					_isRep[state.Index].Encode(_rangeEncoder, 0);
					_lenEncoder.Encode(_rangeEncoder, mainLen - Base.kMatchMinLen, posState);
					EncodeDistance(mainDist, mainLen);
					rep3 = rep2;
					rep2 = rep1;
					rep1 = rep0;
					rep0 = mainDist;
					state.UpdateMatch();
					matchFinder.Skip(mainLen - 1);
					nowPos += mainLen;
				}
				else if (nowPos > 0 && repLen == 1)
				{
					// One byte equal to the byte at the last distance: a short repeat.
					_isMatch[complexState].Encode(_rangeEncoder, 1);
					_isRep[state.Index].Encode(_rangeEncoder, 1);
					_isRepG0[state.Index].Encode(_rangeEncoder, 0);
					_isRep0Long[complexState].Encode(_rangeEncoder, 0);
					state.UpdateShortRep();
					nowPos++;
				}
				else
				{
					_isMatch[complexState].Encode(_rangeEncoder, 0);
					if (state.IsCharState())
						_literalEncoder.Encode(_rangeEncoder, nowPos, prevByte, curByte);
					else
						_literalEncoder.EncodeMatched(_rangeEncoder, nowPos, prevByte,
							matchFinder.GetIndexByte(-1 - (int)rep0 - 1), curByte);
					state.UpdateChar();
					nowPos++;
				}
				if (progress != null)
					progress.SetProgress(nowPos, -1);
			}

			if (_writeEndMark)
			{
				uint posState = nowPos & posStateMask;
				_isMatch[(state.Index << Base.kNumPosStatesBitsMax) + posState].Encode(_rangeEncoder, 1);
				_isRep[state.Index].Encode(_rangeEncoder, 0);
				_lenEncoder.Encode(_rangeEncoder, 0, posState);
				EncodeDistance(0xFFFFFFFF, Base.kMatchMinLen);
			}
			_rangeEncoder.FlushData();
			matchFinder.ReleaseStream();
		}
	}
}
