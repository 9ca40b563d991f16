/*
 * Pairs a schedule with an edit action kind to record one change to a schedule list.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	internal struct ScheduleListEditAction
	{
		internal ScheduleListEditActions Type;
		internal Schedule Item;

		internal ScheduleListEditAction(ScheduleListEditActions type, Schedule item)
		{
			Type = type;
			Item = item;
		}
	}
}
