/*
 * Represents one source-to-target table pairing and keeps its comparison key, inclusion flag and
 * mapping validity consistent. A table is valid when it has a non-custom comparison key, or at
 * least one mapped column marked as a key. CheckValidForMapping enforces this at construction and
 * can be rerun. Key and where-clause changes are forwarded to the injected IDataMappingsService,
 * and property changes are announced for bound views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class MappedTable : IMappedObject<TableViewModel>, INotifyPropertyChanged
    {
        private bool m_Include;
        private bool m_ValidForMapping;
        private readonly IDataMappingsService m_Mapper;
        private ComparisonKey m_ComparisonKey;
        
        /// <summary>
        /// Starts with no selected key, no candidate keys, the table included, and a mapping
        /// service whose methods do nothing.
        /// </summary>
        public MappedTable(TableViewModel source, ObjectMappingType mappingType, TableViewModel target, 
            IEnumerable<MappedColumn> mappedColumns, IEnumerable<UnmappedColumn> unmappedColumns)
            : this(source,mappingType, target, mappedColumns, unmappedColumns, null, Enumerable.Empty<ComparisonKey>(), true, new NullDataMappingsService())
        {
        }
       
        public MappedTable(TableViewModel source, ObjectMappingType mappingType, TableViewModel target, 
                    IEnumerable<MappedColumn> mappedColumns, IEnumerable<UnmappedColumn> unmappedColumns, 
                    ComparisonKey selectedComparisonKey, IEnumerable<ComparisonKey> comparisonKeys, 
                    bool include, IDataMappingsService mapper)
        {
            // The mapper and columns must be assigned before CheckValidForMapping runs. That
            // method may set ComparisonKey, whose setter reads MappedColumns and calls the mapper.
            m_Mapper = mapper;
            m_Include = include;
            Source = source;
            Target = target;
            ObjectMappingType = mappingType;
            MappedColumns = mappedColumns;
            UnmappedColumns = unmappedColumns;

            m_ComparisonKey = selectedComparisonKey;
            ComparisonKeys = new System.Collections.ObjectModel.ObservableCollection<ComparisonKey>(comparisonKeys);
            
            CheckValidForMapping();
        }

        public System.Collections.ObjectModel.ObservableCollection<ComparisonKey> ComparisonKeys {get; }

        public IEnumerable<MappedColumn> MappedColumns { get; }
        public IEnumerable<UnmappedColumn> UnmappedColumns { get; }
        
        public ComparisonKey ComparisonKey
        {
            get => m_ComparisonKey;
            set
            {
                // Static object.Equals handles a null current or new key. An equal key causes no
                // mapper call and no notification.
                if (Equals(value, m_ComparisonKey))
                {
                    return;
                }
                
                m_ComparisonKey = value;
                
                SetComparisonKey();
                OnPropertyChanged();
            }
        }

        public bool Include
        {
            get => m_Include;
            set
            {
                if (value == m_Include)
                {
                    return;
                }
                
                m_Include = value;
                
                OnPropertyChanged();
            }
        }
        
        public bool ValidForMapping {
            get => m_ValidForMapping;
            set {
                if (value == m_ValidForMapping) return;
                m_ValidForMapping = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Sort rank for the checkbox column: 0 for a valid included table, 1 for a valid excluded
        /// one, and 2 for any invalid table whatever Include says.
        /// </summary>
        public int CheckboxSort
        {
            get
            {
                if (!ValidForMapping)
                {
                    return 2;
                }

                if (!Include)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// The total is the mapped columns plus the larger of the source-side and target-side
        /// unmapped counts, and only included mapped columns count as compared. Example: 3 mapped
        /// columns with 2 included, plus 2 unmapped with a source and 1 with a target, give 3 + 2 =
        /// 5 and the text "2 of 5 columns". A lone included column gives "1 column".
        /// </summary>
        public string ColumnsToCompare
        {
            get
            {
                int numberOfMappedColumns = MappedColumns.Count();            
                int numberOfUnmappedColumnsInOneOrTwo = Math.Max(UnmappedColumns.Count(x => x.HasSource), UnmappedColumns.Count(x => x.HasTarget));
                
                int totalColumns = numberOfMappedColumns + numberOfUnmappedColumnsInOneOrTwo;            
                int includedColumns = MappedColumns.Sum(c => c.Include ? 1 : 0);
                
                string columns = totalColumns == 1 ? "column" : "columns";
            
                return includedColumns == totalColumns 
                    ? $"{totalColumns} {columns}" 
                    : $"{includedColumns} of {totalColumns} {columns}";
                
            }
        }
        
        /// <summary>
        /// Both view models update first and raise their own WhereClause notifications if the text
        /// changed; only then is the mapper told. Source and Target must not be null.
        /// </summary>
        public void SetWhereClauses(string sourceWhereClause, string targetWhereClause)
        {
            Source.WhereClause = sourceWhereClause;
            Target.WhereClause = targetWhereClause;
            m_Mapper.SetWhereClauses(this, sourceWhereClause, targetWhereClause);
        }
        
        public TableViewModel Source { get; }
        public TableViewModel Target { get; }
        public ObjectMappingType ObjectMappingType { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void CheckValidForMapping()
        {            
            if (ComparisonKey != null && !ComparisonKey.IsCustomKey)
            {
                ValidForMapping = true;
                return;
            }
            
            var comparisonKeysInTable = MappedColumns.Where(x => x.IsComparisonKey).ToList();
            
            ValidForMapping = comparisonKeysInTable.Any();

            // With no key columns, the table is excluded and given a "[Not set]" custom key. When
            // that key differs from the current one, the setter passes the empty custom key to the
            // mapper and ValidForMapping stays false.
            if (!ValidForMapping)
            {
                Include = false;
                ComparisonKey = new ComparisonKey("[Not set]", true);
                return;
            }

            // Key columns exist, so a "[Custom]" key is assigned. Through the setter, this passes
            // those columns to the mapper as a custom key.
            ComparisonKey = new ComparisonKey("[Custom]", true);
        }

        public void RefreshColumnsToCompare() => OnPropertyChanged(nameof(ColumnsToCompare));
     
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Runs after the new key is stored. A non-custom key goes to the mapper and makes the
        /// table valid. A custom key is rebuilt from the mapped key columns and is valid only if
        /// there is at least one. The key must not be null, because IsCustomKey is read.
        /// </summary>
        void SetComparisonKey()
        {
            if (!ComparisonKey.IsCustomKey)
            {
                m_Mapper.SetComparisonKey(this, ComparisonKey);
                ValidForMapping = true;
                return;
            }
            
            var comparisonKeysInTable = MappedColumns.Where(x => x.IsComparisonKey).ToList();
            m_Mapper.SetCustomComparisonKey(this, comparisonKeysInTable);

            ValidForMapping = comparisonKeysInTable.Any();
        }

    }
}
