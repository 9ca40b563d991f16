/*
 * Combinable flag bits for action group kinds: Changes 38 is Create, Alter and Rebuild; NonDrops
 * 62 is every bit except Drop; All 63 sets all six.
 */
using System;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering
{
	[Flags]
	internal enum ActionGroupType
	{
		Drop = 0x1,
		Create = 0x2,
		Alter = 0x4,
		ConstraintEnable = 0x8,
		ConstraintDisable = 0x10,
		Rebuild = 0x20,
		Changes = 38,
		NonDrops = 62,
		All = 63
	}
}
