/*
 * Describes a reference to another assembly by name, version, culture, key data and the module it
 * is declared in. Resolve loads the target through the assembly manager of that module's assembly,
 * looking in the module's directory. It caches the result only weakly, so a collected assembly is
 * loaded again on the next call. Setting PublicKey derives the matching eight-byte token with a
 * private SHA-1 implementation, while setting PublicKeyToken clears the key.
 */
using System;
using System.Reflection;
using System.Collections;
using System.IO;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class AssemblyReference : IAssemblyReference, IComparable
{
	/// <summary>
	/// Holds the resolved assembly without keeping it alive; null until the first Resolve.
	/// </summary>
	private WeakReference weakReference;
	
	private IModule context;
	private string name = String.Empty;
	private Version version;
	private string culture = String.Empty;
	private byte[] publicKey;
	private byte[] publicKeyToken;
	private byte[] hashValue;
	private bool retargetable;


	public IAssembly Resolve()
	{
		// A missing cache or a collected target both lead to a reload.
		IAssembly assembly = (this.weakReference == null) ? null : (IAssembly) this.weakReference.Target;
		if (assembly == null)
		{
			// Requires Context, its Assembly and that assembly's AssemblyManager to be set, since
			// Location supplies the directory to load from.
			IAssemblyManager assemblyManager = Context.Assembly.AssemblyManager;
			assembly = assemblyManager.Load(this, Path.GetDirectoryName(Context.Location));
			this.weakReference = new WeakReference(assembly);
		}

		// Null if the load returned null.
		return assembly;
	}

	public IModule Context 
	{
		get { return this.context; }
		set { this.context = value; }
	}

	public string Name 
	{
		get { return this.name; }
		set { this.name = value; }
	}

	public Version Version 
	{
		get { return this.version; }
		set { this.version = value; }
	}

	public string Culture 
	{
		get { return this.culture; }
		set { this.culture = value; }
	}

	public byte[] PublicKey 
	{
		get { return this.publicKey; }
		set 
		{ 
			this.publicKey = value; 
			// The token is reset first, so a null or empty key leaves an empty token instead of a
			// stale one.
			this.publicKeyToken = new byte[0]; 
			if ((value != null) && (value.Length != 0))
			{
				// Keys shorter than 16 bytes throw before anything is hashed, although the key
				// itself has already been stored.
				if (value.Length < 16) throw new InvalidOperationException("CodeModel.InvalidPublicKeyLength");
				byte[] buffer = new SecureHashAlgorithm(value).GetHashValue();
				this.publicKeyToken = new byte[8];
				// The token is the last eight bytes of the SHA-1 hash in reverse order: buffer[19]
				// becomes token[0] and buffer[12] becomes token[7].
				for(int i = 0; i < 8; i++) this.publicKeyToken[i] = buffer[buffer.Length - 1 - i];
			}
		}
	}

	public byte[] PublicKeyToken 
	{
		get { return this.publicKeyToken; }
		// A token set directly replaces any key with an empty array, since a token cannot be
		// turned back into a key.
		set { this.publicKey = new byte[0]; this.publicKeyToken = value; }
	}

	public byte[] HashValue 
	{
		get { return this.hashValue; }
		set { this.hashValue = value; }
	}

	public bool Retargetable 
	{
		get { return this.retargetable; }
		set { this.retargetable = value; }
	}

	public override bool Equals(object obj)
	{
		if (this == obj) return true;
		
		IAssemblyReference assemblyReference = obj as IAssemblyReference;
		if (assemblyReference != null)
		{
			// The comparer is looked up through Context, so an unset Context makes Equals throw.
			IAssemblyManager assemblyManager = Context.Assembly.AssemblyManager;

			if (assemblyManager.Comparer != null)
				return assemblyManager.Comparer.Equals(this, assemblyReference);
			
			return Equality.AssemblyReferenceEquals(this, assemblyReference);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return this.Name.GetHashCode();
	}
	
	public override string ToString()
	{
		return Equality.AssemblyReferenceToString(this);
	}
	
	public int CompareTo(object obj) 
	{
		IAssemblyReference assemblyReference = obj as IAssemblyReference;
		if (assemblyReference != null)
			return Equality.AssemblyReferenceCompareTo(this, assemblyReference);
		throw new ArgumentException("CodeModel.AssemblyNotExpected.", "obj");
	}
	
	/// <summary>
	/// Computes SHA-1 over one byte array in its constructor and returns the 20-byte digest. count
	/// tracks the total bytes fed, buffer collects a partial 64-byte block, and expandedBuffer
	/// holds the 80 message words for each block.
	/// </summary>
	private sealed class SecureHashAlgorithm
	{
		private long count;
		private byte[] buffer;
		private uint[] stateSHA1;
		private uint[] expandedBuffer;

		public SecureHashAlgorithm(byte[] buffer)
		{
			// The five state words start at the standard SHA-1 initial values.
			this.stateSHA1 = new uint[5];
			this.buffer = new byte[64];
			this.expandedBuffer = new uint[80];
			this.count = 0L;
			this.stateSHA1[0] = 0x67452301;
			this.stateSHA1[1] = 0xefcdab89;
			this.stateSHA1[2] = 0x98badcfe;
			this.stateSHA1[3] = 0x10325476;
			this.stateSHA1[4] = 0xc3d2e1f0;
			Array.Clear(this.buffer, 0, this.buffer.Length);
			Array.Clear(this.expandedBuffer, 0, this.expandedBuffer.Length);
			// The whole input is hashed once and the digest then replaces the block buffer, which
			// GetHashValue returns.
			HashData(buffer, 0, buffer.Length);
			this.buffer = HashFinal();
		}
		
		public byte[] GetHashValue()
		{
			return this.buffer;
		}
		
		byte[] HashFinal()
		{
			byte[] partOut = new byte[20];
			// The padding is sized so that the message plus padding ends on a 64-byte boundary
			// with eight bytes left for the length. After 20 bytes this gives 44, for 64 in all;
			// after 60 bytes it would give 4, which is too few for the length, so 64 is added,
			// giving 68 and 128 in all.
			int padLength = 0x40 - ((int) (this.count & 0x3fL));
			if (padLength <= 8) padLength += 0x40;
			byte[] partIn = new byte[padLength];
			// 0x80 is the single 1 bit that must follow the message; the rest is zero.
			partIn[0] = 0x80;
			long bitCount = this.count * 8L;
			// The message length in bits is stored big-endian as a 64-bit value in the last eight
			// bytes of the padding.
			partIn[padLength - 8] = (byte) ((bitCount >> 0x38) & 0xffL);
			partIn[padLength - 7] = (byte) ((bitCount >> 0x30) & 0xffL);
			partIn[padLength - 6] = (byte) ((bitCount >> 40) & 0xffL);
			partIn[padLength - 5] = (byte) ((bitCount >> 0x20) & 0xffL);
			partIn[padLength - 4] = (byte) ((bitCount >> 0x18) & 0xffL);
			partIn[padLength - 3] = (byte) ((bitCount >> 0x10) & 0xffL);
			partIn[padLength - 2] = (byte) ((bitCount >> 8) & 0xffL);
			partIn[padLength - 1] = (byte) (bitCount & 0xffL);
			HashData(partIn, 0, partIn.Length);
			DWORDToBigEndian(partOut, this.stateSHA1, 5);
			return partOut;
		}

		void HashData(byte[] partIn, int ibStart, int cbSize)
		{
			int bufferOffset;
			int remaining = cbSize;
			int dstOffset = ibStart;
			// bufferOffset is the count of bytes waiting in buffer from an earlier call, taken
			// from the total modulo 64.
			bufferOffset = (int) (this.count & 0x3fL);
			this.count += (long) remaining;
			// A pending partial block is filled and compressed first. With 160 input bytes, the
			// first call compresses two blocks and leaves 32 bytes; the final 32 padding bytes
			// then fill and complete that block.
			if ((bufferOffset > 0) && ((bufferOffset + remaining) >= 0x40))
			{
				Buffer.BlockCopy(partIn, dstOffset, this.buffer, bufferOffset, 0x40 - bufferOffset);
				dstOffset += 0x40 - bufferOffset;
				remaining -= 0x40 - bufferOffset;
				ShaTransform(this.stateSHA1, this.buffer);
				bufferOffset = 0;
			}
			while (remaining >= 0x40)
			{
				Buffer.BlockCopy(partIn, dstOffset, this.buffer, 0, 0x40);
				dstOffset += 0x40;
				remaining -= 0x40;
				ShaTransform(this.stateSHA1, this.buffer);
			}
			// Leftover bytes wait in buffer until a later call completes the block.
			if (remaining > 0) Buffer.BlockCopy(partIn, dstOffset, this.buffer, bufferOffset, remaining);
		}

		void ShaTransform(uint[] state, byte[] block)
		{
			uint a = state[0];
			uint b = state[1];
			uint c = state[2];
			uint d = state[3];
			uint e = state[4];
			// The 64-byte block is read as 16 big-endian words, which are then expanded to 80.
			DWORDFromBigEndian(this.expandedBuffer, 0x10, block);
			ShaExpand(this.expandedBuffer);
			// The 80 rounds run in four groups of 20, one per SHA-1 round function and constant.
			// Each group is unrolled five steps at a time with the roles of a to e rotated, so no
			// values are shuffled between steps.
			for(int i = 0; i < 20; i += 5)
			{
				e += ((a << 5) | (a >> 0x1b)) + ((b & c) | (~b & d)) + this.expandedBuffer[i] + 0x5a827999;
				b = (b << 30) | (b >> 2);
				d += ((e << 5) | (e >> 0x1b)) + ((a & b) | (~a & c)) + this.expandedBuffer[i + 1] + 0x5a827999;
				a = (a << 30) | (a >> 2);
				c += ((d << 5) | (d >> 0x1b)) + ((e & a) | (~e & b)) + this.expandedBuffer[i + 2] + 0x5a827999;
				e = (e << 30) | (e >> 2);
				b += ((c << 5) | (c >> 0x1b)) + ((d & e) | (~d & a)) + this.expandedBuffer[i + 3] + 0x5a827999;
				d = (d << 30) | (d >> 2);
				a += ((b << 5) | (b >> 0x1b)) + ((c & d) | (~c & e)) + this.expandedBuffer[i + 4] + 0x5a827999;
				c = (c << 30) | (c >> 2);
			}
			for(int i = 20; i < 40; i += 5)
			{
				e += ((a << 5) | (a >> 0x1b)) + (b ^ c ^ d) + this.expandedBuffer[i] + 0x6ed9eba1;
				b = (b << 30) | (b >> 2);
				d += ((e << 5) | (e >> 0x1b)) + (a ^ b ^ c) + this.expandedBuffer[i + 1] + 0x6ed9eba1;
				a = (a << 30) | (a >> 2);
				c += ((d << 5) | (d >> 0x1b)) + (e ^ a ^ b) + this.expandedBuffer[i + 2] + 0x6ed9eba1;
				e = (e << 30) | (e >> 2);
				b += ((c << 5) | (c >> 0x1b)) + (d ^ e ^ a) + this.expandedBuffer[i + 3] + 0x6ed9eba1;
				d = (d << 30) | (d >> 2);
				a += ((b << 5) | (b >> 0x1b)) + (c ^ d ^ e) + this.expandedBuffer[i + 4] + 0x6ed9eba1;
				c = (c << 30) | (c >> 2);
			}
			for(int i = 40; i < 60; i += 5)
			{
				e += ((a << 5) | (a >> 0x1b)) + ((b & c) | (b & d) | (c & d)) + this.expandedBuffer[i] + 2400959708;
				b = (b << 30) | (b >> 2);
				d += ((e << 5) | (e >> 0x1b)) + ((a & b) | (a & c) | (b & c)) + this.expandedBuffer[i + 1] + 2400959708;
				a = (a << 30) | (a >> 2);
				c += ((d << 5) | (d >> 0x1b)) + ((e & a) | (e & b) | (a & b)) + this.expandedBuffer[i + 2] + 2400959708;
				e = (e << 30) | (e >> 2);
				b += ((c << 5) | (c >> 0x1b)) + ((d & e) | (d & a) | (e & a)) + this.expandedBuffer[i + 3] + 2400959708;
				d = (d << 30) | (d >> 2);
				a += ((b << 5) | (b >> 0x1b)) + ((c & d) | (c & e) | (d & e)) + this.expandedBuffer[i + 4] + 2400959708;
				c = (c << 30) | (c >> 2);
			}
			for(int i = 60; i < 80; i += 5)
			{
				e += ((a << 5) | (a >> 0x1b)) + (b ^ c ^ d) + this.expandedBuffer[i] + 0xca62c1d6;
				b = (b << 30) | (b >> 2);
				d += ((e << 5) | (e >> 0x1b)) + (a ^ b ^ c) + this.expandedBuffer[i + 1] + 0xca62c1d6;
				a = (a << 30) | (a >> 2);
				c += ((d << 5) | (d >> 0x1b)) + (e ^ a ^ b) + this.expandedBuffer[i + 2] + 0xca62c1d6;
				e = (e << 30) | (e >> 2);
				b += ((c << 5) | (c >> 0x1b)) + (d ^ e ^ a) + this.expandedBuffer[i + 3] + 0xca62c1d6;
				d = (d << 30) | (d >> 2);
				a += ((b << 5) | (b >> 0x1b)) + (c ^ d ^ e) + this.expandedBuffer[i + 4] + 0xca62c1d6;
				c = (c << 30) | (c >> 2);
			}
			// Adding the working values back into the state carries each block's result into the
			// next.
			state[0] += a;
			state[1] += b;
			state[2] += c;
			state[3] += d;
			state[4] += e;
		}
		
		static void ShaExpand(uint[] x)
		{
			for(int i = 0x10; i < 80; i++)
			{
				// Each new word is the XOR of the words 3, 8, 14 and 16 positions back, rotated
				// left by one bit.
				uint temp = ((x[i - 3] ^ x[i - 8]) ^ x[i - 14]) ^ x[i - 0x10];
				x[i] = (temp << 1) | (temp >> 0x1f);
			}
		}
		
		internal static void DWORDToBigEndian(byte[] block, uint[] x, int digits)
		{
			int index = 0;
			int blockIndex = 0;
			while (index < digits)
			{
				// Each word is written most significant byte first, four bytes per word, so 5
				// words fill the 20-byte digest.
				block[blockIndex] = (byte) ((x[index] >> 0x18) & 0xff);
				block[blockIndex + 1] = (byte) ((x[index] >> 0x10) & 0xff);
				block[blockIndex + 2] = (byte) ((x[index] >> 8) & 0xff);
				block[blockIndex + 3] = (byte) (x[index] & 0xff);
				index++;
				blockIndex += 4;
			}
		}
		
		internal static void DWORDFromBigEndian(uint[] x, int digits, byte[] block)
		{
			int wordIndex = 0;
			int index = 0;
			while (wordIndex < digits)
			{
				// Rebuilds each word from four bytes, most significant first, the inverse of
				// DWORDToBigEndian.
				x[wordIndex] = ((((uint) (block[index] << 0x18)) | ((uint) (block[index + 1] << 0x10))) | ((uint) (block[index + 2] << 8))) | block[index + 3];
				wordIndex++;
				index += 4;
			}
		}
	}
}
}
