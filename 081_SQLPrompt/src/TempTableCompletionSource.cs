/*
 * Completes names that start with "#". The last filter, captured at construction, decides
 * WillHandle. LookupOptions gets names from FindMatchingNames("#"), removes the first filter, and
 * adds the rest as Variable items. It then moves PageIndex and PageSize back by the last filter's
 * length.
 */
using System;
using System.Collections;

/// <summary>
/// Used to complete hash (#) temporary tables
/// </summary>
internal class TempTableCompletionSource : CompletionSource
{
    private string lastName;

    public TempTableCompletionSource(ConnectionContext context) : base(context)
    {
        this.lastName = context.Filters.Length == 0 ? "" : context.Filters[context.Filters.Length - 1];
    }

    public override bool WillHandle()
    {
        return this.lastName.StartsWith("#");
    }

    public override string LookupOptions(ArrayList result)
    {
        //Get the name before the cursor
        string nameBeforeCursor = Context.Filters.Length == 0 ? "" : Context.Filters[Context.Filters.Length - 1];

        //Get the options:
        ArrayList tempTables = FindMatchingNames("#");
        // Removing the first filter keeps the name itself out of its own suggestions when only one
        // filter exists.
        tempTables.Remove(Context.Filters[0]);
        foreach (string tempTable in tempTables)
        {
            result.Add(new CompletionItem(SchemaObjectKind.Variable, tempTable, null, ""));
        }

        //Remove nameBeforeCursor
        Context.PageIndex = Context.Port - nameBeforeCursor.Length;
        Context.PageSize = Context.Timeout - nameBeforeCursor.Length;

        return null;
    }
}
