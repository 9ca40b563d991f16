/*
 * Describes one column by name, column type and type description for binding. All three are fixed
 * at construction, so no property here changes after the object is made.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class ColumnViewModel : INotifyPropertyChanged
    {
        public ColumnViewModel(IObjectTypeDescription columnTypeDescription, string name, ColumnType columnType)
        {
            ColumnTypeDescription = columnTypeDescription;
            Name = name;
            ColumnType = columnType;
        }

        public IObjectTypeDescription ColumnTypeDescription { get; }
        /// <summary>
        /// Null when no type description was supplied, rather than throwing.
        /// </summary>
        public string TypeName => ColumnTypeDescription?.Name;
        public string Name { get; }
        public ColumnType ColumnType { get; }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
