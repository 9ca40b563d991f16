using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;

internal static class CompareHelpers
{
    /// <summary>
    /// Loads the project at the specified file path
    /// If it doesn't exist then it looks in the default SCA directory
    /// </summary>
    public static Project LoadProject(string strProjectFilePath)
    {
        // A path that does not exist is treated as relative to the data folder, so a bare project
        // file name resolves there; an absolute path passes through Path.Combine unchanged.
        if (!System.IO.File.Exists(strProjectFilePath))
        {
            return Project.LoadFromDisk(System.IO.Path.Combine(CompareHelpers.GetDataFolder(), strProjectFilePath));
        }
        return Project.LoadFromDisk(strProjectFilePath);
    }

    public static string GetDataFolder()
    {
        return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "ZalriLio\\SQL Compare 8");
    }

    /// <summary>
    /// Convenience method to batch process some mapping selection events
    /// </summary>
    public static void ApplyTableEvents(DalbeBexOwnerMappings mappings, List<SelectTableEvent> selectEvents)
    {
        // Any failure, including a bad cast of the event data, abandons the remaining events
        // and is passed on to the caller, and the final Sort is then skipped.
        try
        {
            foreach (SelectTableEvent selectEvent in selectEvents)
            {
                switch (selectEvent.action)
                {
                    case SelectTableEventAction.MapOwners:
                        ZalriLio.SQLDataCompare.Engine.OwnerPairReference data = (ZalriLio.SQLDataCompare.Engine.OwnerPairReference)selectEvent.data;
                        Mapping<IOwner> mapping = mappings.FromOne(data.Owner1);
                        // A join happens only when both owners already have mappings; otherwise
                        // the event is ignored.
                        if (mapping != null)
                        {
                            Mapping<IOwner> mapping2 = mappings.FromTwo(data.Owner2);
                            if (mapping2 != null)
                            {
                                mappings.Join(mapping.Obj1, mapping2.Obj2);
                            }
                        }
                        break;
                    case SelectTableEventAction.UnmapMapping:
                        string owner = (string)selectEvent.data;
                        Mapping<IOwner> mapping3 = mappings.FromOne(owner);
                        if (mapping3 != null)
                        {
                            mappings.Split(mapping3);
                        }
                        break;
                }
            }
            // Sorted once after the whole batch rather than after each join or split.
            mappings.Sort();
        }
        catch (System.Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Method to make sure that the difference list contains no included objects that are ignored
    /// </summary>
    /// <param name="filter">The filter to compare against</param>
    /// <param name="differenceList">The list of differences</param>
    /// <returns>The number of included objects</returns>
    public static int CountIncludedDifferences(DifferenceFilter filter, Differences differenceList)
    {
        int nbDiffs = 0;
        foreach (Difference difference in differenceList)
        {
            // Differences excluded by the filter are deselected as a side effect, so the list is
            // changed as well as counted.
            if (!filter.DifferenceIncluded(difference))
            {
                difference.Selected = false;
            }
            else
            {
                // Script dependencies are never counted, even when selected (this version's
                // DifferenceType has no ScriptDependency kind).
                if (difference.Selected)
                {
                    nbDiffs++;
                }
            }
        }

        return nbDiffs;
    }
}
