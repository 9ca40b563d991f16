// Stands in for the LZMA SDK's match finder (SevenZip.Compression.LZ); written for the
// IMatchFinder interface of this part. Keeps the whole input in memory and chains positions
// by a hash of their next three bytes. GetMatches and Skip move on one byte per call.
using System;
using System.IO;

namespace SevenZip.Compression.LZ
{
	internal class HashChainMatchFinder : IMatchFinder
	{
		const int kHashBits = 16;
		const int kMinMatch = 3;

		byte[] _buffer;
		int _length;
		int _pos;
		int[] _head;
		int[] _prev;
		uint _historySize;
		uint _matchMaxLen;
		uint _cutValue;
		Stream _stream;

		public HashChainMatchFinder(uint cutValue)
		{
			_cutValue = cutValue;
		}

		public void Create(UInt32 historySize, UInt32 keepAddBufferBefore,
				UInt32 matchMaxLen, UInt32 keepAddBufferAfter)
		{
			_historySize = historySize;
			_matchMaxLen = matchMaxLen;
		}

		public void SetStream(Stream inStream)
		{
			_stream = inStream;
		}

		public void Init()
		{
			MemoryStream copy = new MemoryStream();
			_stream.CopyTo(copy);
			_buffer = copy.GetBuffer();
			_length = (int)copy.Length;
			_pos = 0;
			_head = new int[1 << kHashBits];
			for (int i = 0; i < _head.Length; i++)
				_head[i] = -1;
			_prev = new int[Math.Max(_length, 1)];
		}

		public void ReleaseStream()
		{
			_stream = null;
		}

		public Byte GetIndexByte(Int32 index)
		{
			return _buffer[_pos + index];
		}

		public UInt32 GetMatchLen(Int32 index, UInt32 distance, UInt32 limit)
		{
			int pos = _pos + index;
			int back = pos - (int)distance - 1;
			uint i = 0;
			while (i < limit && pos + i < _length && _buffer[pos + i] == _buffer[back + i])
				i++;
			return i;
		}

		public UInt32 GetNumAvailableBytes()
		{
			return (uint)(_length - _pos);
		}

		int Hash(int pos)
		{
			uint v = (uint)(_buffer[pos] | (_buffer[pos + 1] << 8) | (_buffer[pos + 2] << 16));
			return (int)((v * 2654435761u) >> (32 - kHashBits));
		}

		void Insert(int hash)
		{
			_prev[_pos] = _head[hash];
			_head[hash] = _pos;
		}

		/// <summary>
		/// Writes (length, distance - 1) pairs of ever longer matches at the current byte and
		/// returns how many numbers it wrote.
		/// </summary>
		public UInt32 GetMatches(UInt32[] distances)
		{
			uint available = GetNumAvailableBytes();
			if (available < kMinMatch)
			{
				_pos++;
				return 0;
			}
			uint limit = Math.Min(available, _matchMaxLen);
			int hash = Hash(_pos);
			uint count = 0;
			uint maxLen = kMinMatch - 1;
			int candidate = _head[hash];
			for (uint depth = _cutValue; candidate >= 0 && depth > 0; depth--)
			{
				uint distance = (uint)(_pos - candidate - 1);
				if (distance >= _historySize)
					break;
				uint len = 0;
				while (len < limit && _buffer[candidate + len] == _buffer[_pos + len])
					len++;
				if (len > maxLen)
				{
					distances[count++] = len;
					distances[count++] = distance;
					maxLen = len;
					if (len == limit)
						break;
				}
				candidate = _prev[candidate];
			}
			Insert(hash);
			_pos++;
			return count;
		}

		public void Skip(UInt32 num)
		{
			for (; num > 0; num--)
			{
				if (GetNumAvailableBytes() >= kMinMatch)
					Insert(Hash(_pos));
				_pos++;
			}
		}
	}
}
