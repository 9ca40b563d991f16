/*
 * Stores the collaborators a licence engine needs (edition provider, info source, key resolver)
 * plus an RSA public key, and checks serial numbers against several accepted formats. The
 * constructor sets the key first and then the three providers. Subclasses supply the abstract
 * create, refresh, search and request operations. CreateLicence and QueueLicenceRequest read a
 * timestamp string from the info source and forward it to those abstract members.
 * IsValidSerialNumber normalises the serial, then tries a special value, two pattern-plus-hash
 * formats and a checksum validator, stopping at the first one that accepts.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Licensing.Activation2;
using ns18;
using ns19;
namespace ZalriLio.Licensing.Client
{
	public abstract class LicenceEngineBase : MarshalByRefObject
	{
		private IEditionProvider editionProvider;
		private IClockProvider productInfoSource;
		private IKeyProvider productCodeResolver;
		private string publicKey;
		public IEditionProvider GetEditionProvider()
		{
		    return this.editionProvider;
		}
		protected void SetEditionProvider(IEditionProvider provider)
		{
		    this.editionProvider = provider;
		}
		public IClockProvider GetProductInfoSource()
		{
		    return this.productInfoSource;
		}
		protected void SetProductInfoSource(IClockProvider source)
		{
		    this.productInfoSource = source;
		}
		public IKeyProvider GetProductCodeResolver()
		{
		    return this.productCodeResolver;
		}
		protected void SetProductCodeResolver(IKeyProvider resolver)
		{
		    this.productCodeResolver = resolver;
		}
		public string get_PublicKey()
		{
		    return this.publicKey;
		}
		protected void set_PublicKey(string value)
		{
		    this.publicKey = value;
		}
		protected LicenceEngineBase(IEditionProvider editionProvider, IClockProvider productInfoSource, IKeyProvider productCodeResolver)
		{
		    // The key is held as an RSA XML key string with modulus and exponent elements.
		    this.set_PublicKey("<RSAKeyValue><Modulus>vlFFDqhFyDs5/Qs/9UTyoonKlb/klncls0fNJzcqBsvEVKQduDxD6wxUAcHzEUiQFVO+fuc3gNh9o8o9yk6KSRimBQnBMPCKg6qDHCdBK7H86yLriKxydRsFUQQf3WVAn7z+at28KN73zQwfnJciTEAf4VMlh8mSxwJEQBNaMdM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
		    this.SetEditionProvider(editionProvider);
		    this.SetProductInfoSource(productInfoSource);
		    this.SetProductCodeResolver(productCodeResolver);
		}
		public Licence CreateLicence(int majorVersion, string productCode, int quantity, string userName)
		{
		    // The edition passed to CreateLicenceCore is always 0 on this path.
		    return this.CreateLicenceCore(this.GetProductInfoSource().imethod_0(), majorVersion, productCode, quantity, 0, userName);
		}
		public virtual void QueueLicenceRequest(int majorVersion, string productCode, int quantity, int edition, Guid requestId, int channelId, string userName)
		{
		    // The lambda reads the providers only when BeginLicenceRequest invokes it, so their
		    // values are the ones current at that moment, not at queue time.
		    this.BeginLicenceRequest(majorVersion, productCode, quantity, edition, requestId, userName, () => Licence.smethod_0(this.GetProductInfoSource().imethod_0(), majorVersion, productCode, this.GetProductCodeResolver().imethod_0(productCode), quantity, edition, this.GetEditionProvider().imethod_0(), channelId, userName));
		}
		public bool IsValidSerialNumber(Licence licence, string serialNumber)
		{
			bool result;
			if (licence == null || string.IsNullOrEmpty(serialNumber))
			{
				result = false;
			}
			else
			{
				// Upper-casing and trimming make later comparisons ignore letter case and
				// surrounding whitespace.
				serialNumber = serialNumber.ToUpperInvariant().Trim();
				// The special value is accepted only when licence.method_0() is false and the
				// status is not const_2; otherwise it falls through to the format checks.
				if ((!licence.method_0() && licence.get_Status() != LicenceStatus.const_2) && serialNumber.Equals(LicenceFileFilter.string_1, StringComparison.Ordinal))
				{
					result = true;
				}
				else
				{
					if (LicenceEngineBase.IsMzSerial(serialNumber))
					{
						result = true;
					}
					else
					{
						if (LicenceEngineBase.IsSqlbSerial(serialNumber))
						{
							result = true;
						}
						else
						{
							if (LicenceEngineBase.IsChecksumSerial(serialNumber))
							{
								result = true;
							}
							else
							{
								result = false;
							}
						}
					}
				}
			}
			return result;
		}
		private static bool MatchesPattern(Regex pattern, string serialNumber, int prefixLength)
		{
			bool result = false;
			// A regex match guarantees at least prefixLength characters, so the Substring below
			// cannot run past the end.
			if (pattern.IsMatch(serialNumber))
			{
				string right = serialNumber.Substring(0, prefixLength);
				// The hash of the prefix becomes "00", then at least six uppercase hex digits,
				// then "FF"; a hash of 0x1A2B gives "00001A2BFF", which the serial must end with.
				string value = string.Format("00{0:X6}FF", KeyHasher.smethod_3(right));
				if (serialNumber.EndsWith(value))
				{
					result = true;
				}
			}
			return result;
		}
		private static bool IsMzSerial(string serialNumber)
		{
			Regex pattern = new Regex("^MZ[A-Z]-(Sndr|Dmnd|Brwn|Prpl|Grgd|Prhz)-(Std|Ltd|Pro)-(21|32|64)[A-Z]{4}-\\w{6}-");
			// Twelve characters covers the "MZ?-colour-tier" prefix, without its trailing hyphen.
			return LicenceEngineBase.MatchesPattern(pattern, serialNumber, 12);
		}
		private static bool IsSqlbSerial(string serialNumber)
		{
			Regex pattern = new Regex("^SQLB-(Sndr|Dmnd|Brwn|Prpl|Grgd|Prhz|Brng)-(Std|Ltd|Pro)-(32|64)-(32|64)[A-Z]{4}-\\w{6}-");
			// Fourteen characters covers "SQLB-colour-tier-", including the trailing hyphen.
			return LicenceEngineBase.MatchesPattern(pattern, serialNumber, 14);
		}
		private static bool IsChecksumSerial(string serialNumber)
		{
			SerialValidator validator = new SerialValidator(serialNumber);
			Console.WriteLine(validator.ToString());
			// Both validator checks must pass; vmethod_0 runs only if vmethod_1 returns true.
			return validator.vmethod_1() && validator.vmethod_0();
		}
		public virtual string GetSerialNumber(Licence licence)
		{
		    return licence.get_SerialNumber();
		}
		protected abstract Licence CreateLicenceCore(string timestamp, int majorVersion, string productCode, int quantity, int edition, string userName);
		public abstract Licence RefreshLicence(Licence licence);
		public abstract IList<Licence> FindLicences(Predicate<Licence> match);
		public abstract void BeginLicenceRequest(int majorVersion, string productCode, int quantity, int edition, Guid requestId, string userName, LicenceCallback callback);
	}
}
