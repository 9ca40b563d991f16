using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Shared.Utils.TextDifferencing;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Services;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SqlServer.SharedGUI.Model.Schema
{
    /// <summary>
    /// One engine difference as a row of the schema differences grid and of the synchronization
    /// wizard. Include is the difference's Selected flag, and two rows are equal when they stand
    /// for the same difference. The engine keeps no modified dates or mapping messages, so those
    /// stay empty.
    /// </summary>
    public sealed class SchemaDifferenceRow : ISchemaDifferenceRow
    {
        private readonly Difference m_Difference;
        private readonly EngineOptions m_Options;
        private readonly SynchronizationDirection m_Direction;

        public SchemaDifferenceRow(Difference difference, EngineOptions options, SynchronizationDirection direction)
        {
            m_Difference = difference;
            m_Options = options;
            m_Direction = direction;
        }

        /// <summary>Every difference of the comparison, equal ones too, under its project's options and direction.</summary>
        public static IEnumerable<IDifferenceRow> CreateRows(SqlServerComparisonState comparison)
        {
            var project = comparison.Project;
            var options = ((SqlServerProject)project).Project.ComparisonOptions;
            return comparison.Differences.Select(d => new SchemaDifferenceRow(d, options, project.SynchronizationDirection)).ToList();
        }

        /// <summary>The engine difference this row stands for.</summary>
        internal Difference Difference => m_Difference;

        public bool LExists => m_Difference.ObjectIn1 != null;
        public string LOwner => m_Difference.ObjectIn1?.Owner;
        public string LName => m_Difference.ObjectIn1?.Name;
        public string LFullyQualifiedName => m_Difference.ObjectIn1?.FullyQualifiedName;
        public ObjectType? LeftObjectType => m_Difference.ObjectIn1?.ObjectType;
        public bool RExists => m_Difference.ObjectIn2 != null;
        public string ROwner => m_Difference.ObjectIn2?.Owner;
        public string RName => m_Difference.ObjectIn2?.Name;
        public string RFullyQualifiedName => m_Difference.ObjectIn2?.FullyQualifiedName;
        public ObjectType? RightObjectType => m_Difference.ObjectIn2?.ObjectType;
        public bool IsMigrations => false;

        public bool Include
        {
            get => m_Difference.Selected;
            set => m_Difference.Selected = value;
        }

        public SchemaDifferenceType DifferenceType
        {
            get
            {
                switch (m_Difference.Type)
                {
                    case DalbeBex.Engine.DifferenceType.OnlyIn1: return SchemaDifferenceType.LeftOnly;
                    case DalbeBex.Engine.DifferenceType.OnlyIn2: return SchemaDifferenceType.RightOnly;
                    case DalbeBex.Engine.DifferenceType.Different: return SchemaDifferenceType.Different;
                    default: return SchemaDifferenceType.Equal;
                }
            }
        }

        public string MappingMessage => null;

        public DateTime LLastModified => default(DateTime);

        public DateTime RLastModified => default(DateTime);

        public IObjectTypeDescription GroupingObjectTypeDescription => ObjectTypeDescription.GetDescription(this);

        /// <summary>Both sides' scripts lined up region by region; a missing side scripts to nothing.</summary>
        public ITextualDifferences CreateTextualDifferences()
        {
            var lines = TextComparisonHelper.GetComparisonStrings(ScriptRegions(m_Difference.ObjectIn1), ScriptRegions(m_Difference.ObjectIn2),
                false, true, out var regions);
            return new TextualDifferences(this, lines.Select(l => new ComparisonString(l.LeftString, l.RightString, false, true)).ToList(), regions);
        }

        /// <summary>
        /// The engine's property-by-property comparison of the two objects; an object on one side
        /// only has nothing to compare, so the summary view says so.
        /// </summary>
        public DetailedDiffsResult CreateDetailedDifferences()
        {
            if (m_Difference.ObjectIn1 is ISqlComparable left && m_Difference.ObjectIn2 is ISqlComparable right)
            {
                var differences = left.CompareWith(right, m_Difference.Context).ToList();
                return DetailedDiffsResult.ForSummaryItems(SummaryViewItemBuilder.CreateSummaryItems(differences), differences.Count, m_Direction);
            }
            return DetailedDiffsResult.Placeholder(new MessageBoxViewModel(() => { })
            {
                FriendlyMessage = "The object exists on one side only",
                ErrorType = ErrorType.Message
            });
        }

        public bool Equals(ISchemaDifferenceRow other) => other is SchemaDifferenceRow row && ReferenceEquals(row.m_Difference, m_Difference);

        public override bool Equals(object obj) => Equals(obj as ISchemaDifferenceRow);

        public override int GetHashCode() => m_Difference.GetHashCode();

        private IList<IRegion> ScriptRegions(IDatabaseObject databaseObject) =>
            IDatabaseObjectExtensionMethods.ScriptObject(databaseObject, m_Options).Select(r => (IRegion)new ScriptRegion(r)).ToList();

        /// <summary>
        /// An engine script region as the text comparison lines it up: by its name. The comparison
        /// reads a region's whole text through ToString.
        /// </summary>
        private sealed class ScriptRegion : IRegion
        {
            private readonly string m_Sql;

            public ScriptRegion(Region region)
            {
                Name = region.Name;
                SubRegions = region.SubRegions.Select(s => Tuple.Create(s.Key, s.Value)).ToList();
                m_Sql = region.SQL;
            }

            public override string ToString() => m_Sql;

            public string Name { get; }
            public string ComparisonKey => Name;
            public IList<Tuple<string, string>> SubRegions { get; }
        }

        private sealed class TextualDifferences : ITextualDifferences
        {
            public TextualDifferences(IDifferenceRow differenceRow, List<ComparisonString> comparisonStrings, List<MyRegion> regions)
            {
                DifferenceRow = differenceRow;
                ComparisonStrings = comparisonStrings;
                Regions = regions;
            }

            public IDifferenceRow DifferenceRow { get; }
            public List<ComparisonString> ComparisonStrings { get; }
            public List<MyRegion> Regions { get; }
        }
    }
}
