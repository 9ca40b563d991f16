using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.UIProject;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.DalbeBex.Engine
{
    public partial class Project
    {
        /// <summary>How the differences were grouped when the user made the saved selections.</summary>
        public GroupingStyle SCGroupingStyle { get; set; }

        /// <summary>The user's selection of each difference, saved with the project and replayed after each comparison.</summary>
        public SyncObjectSelections SelectedSyncObjects { get; private set; } = new SyncObjectSelections();
    }

    /// <summary>
    /// The saved selections of a project's differences, one per object (name and type), replayed
    /// onto the matching differences of a new comparison.
    /// </summary>
    public sealed class SyncObjectSelections : IZalriLioSerializable
    {
        private List<ObjectSelection> _selections = new List<ObjectSelection>();

        /// <summary>Records an object's selection; a later call for the same object replaces it.</summary>
        public void AddObjectSelection(string name, ObjectType objectType, DifferenceType differenceType, bool selected)
        {
            _selections.RemoveAll(s => s.Name == name && s.ObjectType == objectType);
            _selections.Add(new ObjectSelection { Name = name, ObjectType = objectType, DifferenceType = differenceType, Selected = selected });
        }

        /// <summary>
        /// Gives each difference of a saved object its saved selection; the others keep theirs.
        /// Grouped by comparison result, a selection was made within its result's group, so it
        /// only applies while the object's comparison result is the same.
        /// </summary>
        public void SelectDifferences(Differences differences, ViewMode mode)
        {
            foreach (Difference difference in differences)
            {
                var selection = _selections.Find(s => s.Name == difference.Name && s.ObjectType == difference.DatabaseObjectType
                    && (mode != ViewMode.GroupByComparisonResult || s.DifferenceType == difference.Type));
                if (selection != null)
                    difference.Selected = selection.Selected;
            }
        }

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write<ObjectSelection>("Selections", _selections);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            _selections = (List<ObjectSelection>)formatter.ReadList<ObjectSelection>("Selections");
            return versionId == 1;
        }

        /// <summary>One object's saved selection.</summary>
        public sealed class ObjectSelection : IZalriLioSerializable
        {
            public string Name;
            public ObjectType ObjectType;
            public DifferenceType DifferenceType;
            public bool Selected;

            public int Version => 1;

            public void Serialize(ISerializeFormatter formatter)
            {
                formatter.Write("Name", Name);
                formatter.Write("ObjectType", ObjectType);
                formatter.Write("DifferenceType", DifferenceType);
                formatter.Write("Selected", Selected);
            }

            public bool Deserialize(int versionId, ISerializeFormatter formatter)
            {
                Name = formatter.ReadString("Name");
                ObjectType = (ObjectType)formatter.ReadEnum<ObjectType>("ObjectType");
                DifferenceType = (DifferenceType)formatter.ReadEnum<DifferenceType>("DifferenceType");
                Selected = formatter.ReadBool("Selected");
                return versionId == 1;
            }
        }
    }
}

namespace ZalriLio.DalbeBex.Engine.UIProject
{
    /// <summary>How a project's differences are grouped: by object type, then by comparison result, or the other way round.</summary>
    public enum GroupingStyle
    {
        None,
        TypeGroupingOtherType,
        OtherTypeGroupingType
    }

    /// <summary>The grouping a saved selection is replayed in.</summary>
    public enum ViewMode
    {
        None,
        GroupByObjectType,
        GroupByComparisonResult
    }
}
