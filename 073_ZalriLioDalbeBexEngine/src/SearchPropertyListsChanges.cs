/*
 * Collects search property lists to create, drop and alter, each collection sharing one
 * caseSensitive flag, plus a map from one list to another; everything starts empty.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class SearchPropertyListsChanges
    {
        public SearchPropertyListsChanges(bool caseSensitive)
        {
            SearchPropertyListsToCreate = new SearchPropertyLists(caseSensitive);
            SearchPropertyListsToDrop = new SearchPropertyLists(caseSensitive);
            SearchPropertyListsToAlter = new SearchPropertyLists(caseSensitive);
            // No comparer is given, so keys follow SearchPropertyList's default equality whatever
            // caseSensitive says.
            SearchPropertyListTargets = new Dictionary<SearchPropertyList, SearchPropertyList>();
        }

        public SearchPropertyLists SearchPropertyListsToCreate { get; }
        public SearchPropertyLists SearchPropertyListsToDrop { get; }
        public SearchPropertyLists SearchPropertyListsToAlter { get; }
        public Dictionary<SearchPropertyList, SearchPropertyList> SearchPropertyListTargets { get; }
    }
}
