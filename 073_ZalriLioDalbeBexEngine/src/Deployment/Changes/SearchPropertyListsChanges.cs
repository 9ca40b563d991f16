/*
 * Holds the search property list work planned for one deployment: collections of lists to create,
 * drop and alter, all built with the same case-sensitivity flag, and a dictionary pairing each
 * list with its counterpart. PlannedChanges creates one instance from its own flag. Planning code
 * fills these empty instances through the getters, since the setters are private.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class SearchPropertyListsChanges
    {
        public SearchPropertyListsChanges(bool caseSensitive)
        {
            SearchPropertyListsToCreate = new SearchPropertyLists(caseSensitive);
            SearchPropertyListsToDrop = new SearchPropertyLists(caseSensitive);
            SearchPropertyListsToAlter = new SearchPropertyLists(caseSensitive);
            // The pairing dictionary takes no case-sensitivity setting and uses
            // SearchPropertyList's default equality.
            SearchPropertyListTargets = new Dictionary<SearchPropertyList, SearchPropertyList>();
        }

        public SearchPropertyLists SearchPropertyListsToCreate
        {
            get;
            private set;
        }

        public SearchPropertyLists SearchPropertyListsToDrop
        {
            get;
            private set;
        }

        public SearchPropertyLists SearchPropertyListsToAlter
        {
            get;
            private set;
        }

        public Dictionary<SearchPropertyList, SearchPropertyList> SearchPropertyListTargets
        {
            get;
            private set;
        }
    }
}
