/*
 * Represents one source-to-target column pair in a mapping. Its include and comparison-key flags
 * notify bound views when they change; all other members are fixed at construction.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class MappedColumn : IMappedObject<ColumnViewModel>, INotifyPropertyChanged
    {
        bool m_Include;
        bool m_IsComparisonKey;

        public MappedColumn(ColumnViewModel source, ColumnViewModel target, 
            bool include, string warning, bool isComparisonKey, bool validAsComparisonKey)
        {
            Source = source;
            Target = target;
            // These go through the setters, but no handler can be attached yet, so no event fires
            // during construction.
            Include = include;
            Warning = warning;
            // The warning text is set only when the pair cannot serve as a comparison key;
            // otherwise it is an empty string, not null.
            WarningForComparisonKey = validAsComparisonKey ? "" : "The column data types prevent this mapping being used as part of custom comparison key";
            IsComparisonKey = isComparisonKey;
        }

        public bool Include
        {
            get { return m_Include; }
            set
            {
                // Returning early on an equal value stops PropertyChanged from firing when nothing
                // changed.
                if (value == m_Include) return;
                m_Include = value;
                OnPropertyChanged();
            }
        }

        public string Warning { get; }
        public string WarningForComparisonKey { get; }

        public bool IsComparisonKey
        {
            get
            {
                return m_IsComparisonKey;
            }

            set
            {
                if (value == m_IsComparisonKey) return;
                m_IsComparisonKey = value;
                OnPropertyChanged();
            }
        }

        public ColumnViewModel Source { get; }
        public ColumnViewModel Target { get; }
        
        public ObjectMappingType ObjectMappingType
        {
            get { return ObjectMappingType.OneToOne; }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so Include and IsComparisonKey
        /// raise events named after themselves.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
