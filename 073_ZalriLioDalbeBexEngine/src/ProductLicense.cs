using System;

internal sealed class ProductLicense : System.ComponentModel.License
{
	private string m_lickey = "";
	
	public ProductLicense(string licenseKey)
	{
		m_lickey = licenseKey;
	}

	public ProductLicense(DateTime expiryDate)
	{
		// Time-limited keys are stored as "T:" followed by the expiry date in invariant culture,
		// so ExpiryDate can parse them back on any locale.
		m_lickey = "T:" + expiryDate.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Calculates CRC16 checksums
	/// </summary>
	private static UInt32 checksum(string key_prefix)
	{
		UInt32 reg = 0;
		for (int i = 0; i < key_prefix.Length; ++i)
		{
			int data = key_prefix[i];
			for (int j = 7; j >= 0; --j)
			{
				// This runs MSB-first over the low 8 bits of each char only, so higher bits of
				// non-ASCII characters are ignored.
				bool odd = ((reg & 0x8000) == 0x8000) ^ ((data & (1 << j)) != 0);
				reg = (reg & 0x7fff) << 1;
				if (odd) reg ^= 0x1021;
			}
		}
		
		return reg;
	}
	
	// checks the licence key
	private static bool keycheck(string key)
	{
		key = key.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Trim();
		// The pattern has no anchors, so extra text around a matching key still passes the format
		// test.
		System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\d{3}-\d{3}-\d{6}-[0-9A-F]{4}");
		if (r.IsMatch(key)) // check the key is in the right format
		{
			// The first 14 chars are "ddd-ddd-dddddd"; the last 4 hex digits must equal the
			// checksum of that prefix.
			string prefix = key.Substring(0, 14); // prefix is everything before the checksum
			string check = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:X4}", checksum(prefix));
			if (!key.EndsWith(check)) // check the checksum matches
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true if the current key is valid
	/// </summary>
	public bool IsValid()
	{
		if (m_lickey == null || m_lickey.Length == 0) return false;
		// Any "T:" key counts as valid here; expiry is checked separately by the caller.
		if (IsTimeLimited()) return true;
		if (keycheck(m_lickey)) return true;
		return false;
	}
	
	/// <summary>
	/// Returns true if this is a temporary (timebomb) license
	/// </summary>
	public bool IsTimeLimited()
	{
		if (m_lickey == null || m_lickey.Length == 0) return false;
		if (m_lickey.StartsWith("T:")) return true;
		return false;
	}

	/// <summary>
	/// Gets the expiry date of this license
	/// </summary>
	public DateTime ExpiryDate()
	{
		// Non-time-limited licences report a fixed far-future date. A badly formed "T:" date makes
		// DateTime.Parse throw.
		if (!IsTimeLimited()) return new DateTime(2050, 1, 1);
		if (m_lickey == null || m_lickey.Length == 0) return DateTime.Now;
		return DateTime.Parse(m_lickey.Substring(2), System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public override string LicenseKey
	{
		get { return m_lickey; }
	}
	
	public override void Dispose()
	{
		// nothing to dispose
	}
}
