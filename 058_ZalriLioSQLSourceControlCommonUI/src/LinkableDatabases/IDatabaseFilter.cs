/*
 * Filter over linkable database models; it takes and returns a sequence, so filters can be
 * chained.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases;

internal interface IDatabaseFilter
{
    IEnumerable<LinkableDatabaseModel> Apply(IEnumerable<LinkableDatabaseModel> databases);
}
