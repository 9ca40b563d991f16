using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ComparisonRegion = ZalriLio.SQLSourceControl.ObjectDifferencePane.ComparisonRegion;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A change of a database object as the lists show it, over the compare engine's difference
    /// (073): ticking it ticks the engine's difference, which the deployment reads (written from
    /// the callers).
    /// </summary>
    internal class DatabaseObjectDifference : IDatabaseObjectIdDifference
    {
        private readonly bool m_DatabaseIsOne;
        private readonly CompareEngineOptions m_Options;

        public DatabaseObjectDifference(Difference difference, Model.Comparison.ThreeDatabase.ChangeType changeType, bool databaseIsOne, CompareEngineOptions options)
        {
            EngineDifference = difference;
            ChangeType = changeType;
            m_DatabaseIsOne = databaseIsOne;
            m_Options = options;
            var databaseObject = difference.ObjectIn1 ?? difference.ObjectIn2;
            DatabaseObjectId = new DatabaseObjectId(databaseObject.Name, databaseObject.Owner, databaseObject.ObjectType);
        }

        public Difference EngineDifference { get; }

        public DatabaseObjectId DatabaseObjectId { get; }

        public string OwnerName => DatabaseObjectId.Owner;

        public string ObjectName => DatabaseObjectId.Name;

        public bool Selected
        {
            get => EngineDifference.Selected;
            set => EngineDifference.Selected = value;
        }

        public virtual bool CanBeSelected => true;

        /// <summary>A working folder is changed by the user running the add-in.</summary>
        public AssociatedUser AssociatedUser { get; } = new AssociatedUser(AssociatedUserState.Success, true);

        public PresentableObjectType ObjectType => ObjectTypeUtils.ConvertObjectType(EngineDifference.DatabaseObjectType);

        public Model.Comparison.ThreeDatabase.ChangeType ChangeType { get; }

        public virtual bool RelatedToConflict => false;

        public IEnumerable<IDifference> RelatedChanges => new IDifference[0];

        /// <summary>The list is built without the engine's deployment warnings, so none is known.</summary>
        public bool TryGetDataLossMessage(out string message)
        {
            message = null;
            return false;
        }

        /// <summary>Each side's script of the object, a line a row; nothing is collapsed.</summary>
        public List<SQL.Shared.DiffHelper.ComparisonString> GetComparisonStrings(out List<ComparisonRegion> collapsedRegions)
        {
            collapsedRegions = new List<ComparisonRegion>();
            var database = m_DatabaseIsOne ? EngineDifference.ObjectIn1 : EngineDifference.ObjectIn2;
            var sourceControl = m_DatabaseIsOne ? EngineDifference.ObjectIn2 : EngineDifference.ObjectIn1;
            return DiffHelper.CompareStrings(Script(database), Script(sourceControl), false, m_Options.AreAllEnabled(CompareEngineOptions.CaseSensitiveObjectDefinition));
        }

        private string Script(IDatabaseObject databaseObject) => databaseObject == null ? string.Empty : databaseObject.ScriptObject(m_Options).ToString();
    }
}
