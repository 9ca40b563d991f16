/*
 * Describes one table by type description, owner, name and fully qualified name, all fixed at
 * construction. It also holds a where clause that can change and is announced through
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class TableViewModel : INotifyPropertyChanged
    {
        public TableViewModel(IObjectTypeDescription objectTypeDescription, string owner,
            string name, string fullyQualifiedName, string whereClause = "")
        {
            ObjectTypeDescription = objectTypeDescription;
            Owner = owner;
            Name = name;
            FullQualifiedName = fullyQualifiedName;
            // This goes through the setter, but no handler can be attached yet, so construction
            // raises no event. The default gives an empty clause.
            WhereClause = whereClause;
        }

        public IObjectTypeDescription ObjectTypeDescription { get; }
        public string Owner { get; }
        public string Name { get; }
        public string FullQualifiedName { get; }

        string m_WhereClause;
        public string WhereClause
        {
            get => m_WhereClause;
            set
            {
                // String == compares text, so assigning the same clause again raises nothing.
                if (value == m_WhereClause)
                {
                    return;
                }

                m_WhereClause = value;
                OnPropertyChanged();
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
