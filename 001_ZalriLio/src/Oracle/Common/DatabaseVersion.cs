/*
 * Oracle releases as enum values. TenG duplicates TenG2's value, and Default and Min alias
 * existing members, so ToString on those values may return either name.
 */
using System;

namespace ZalriLio.Oracle.Common
{
	public enum DatabaseVersion
	{
		NineI = 90,
		[Obsolete("Maintained only for XML parsing", true)]
		TenG = 102,
		TenG1 = 101,
		TenG2 = 102,
		ElevenG = 110,
		ElevenG2 = 112,
		TwelveC = 120,
		TwelveC102 = 121,
		TwelveC2 = 122,
		EighteenC = 180,
		EighteenC1 = 181,
		EighteenC3 = 183,
		NineteenC = 190,
		Default = ElevenG,
		Min = NineI
	}
}
