/*
 * Returns linkable database models for a given DatabaseId as a sequence that a filter can then
 * narrow.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases;

internal interface IDatabasesProvider
{
    IEnumerable<LinkableDatabaseModel> GetDatabases(DatabaseId databaseId);
}
