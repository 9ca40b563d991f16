/*
 * Holds the bindable details of one project file: both data sources, the direction, the file name,
 * the modified time and the project itself. Each setter raises a notification only when the value
 * actually changes. Setters also raise notifications for the read-only properties derived from
 * them, the icon colours and the date string, which have no setters to do it themselves.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    using Colors = System.Windows.Media.Colors;

    public class ProjectDetailsViewModel : IProjectDetailsViewModel, INotifyPropertyChanged
    {
        private DateTime m_DateModified;
        private string m_FileName;
        private DataSourceDetails m_LeftDataSource;
        private bool m_ProjectDirectionLeftToRight;
        private DataSourceDetails m_RightDataSource;

        public DataSourceDetails LeftDataSource
        {
            get => m_LeftDataSource;
            set
            {
                if (value == m_LeftDataSource)
                    return;
                m_LeftDataSource = value;
                OnPropertyChanged();
            }
        }

        public bool ProjectDirectionLeftToRight
        {
            get => m_ProjectDirectionLeftToRight;
            set
            {
                if (value == m_ProjectDirectionLeftToRight)
                    return;
                m_ProjectDirectionLeftToRight = value;
                OnPropertyChanged();
                // Both colour properties read the direction, so they must be re-notified whenever
                // it changes.
                OnPropertyChanged("LeftDataSourceIconColor");
                OnPropertyChanged("RightDataSourceIconColor");
            }
        }

        public DataSourceDetails RightDataSource
        {
            get => m_RightDataSource;
            set
            {
                if (value == m_RightDataSource)
                    return;
                m_RightDataSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gives day, abbreviated month, four-digit year and 24-hour time, with the month name
        /// taken from the current culture. MyProjectsViewModel also searches this text when
        /// filtering.
        /// </summary>
        public string DateModifiedString => DateModified.ToString("dd MMM yyyy HH:mm");

        public DateTime DateModified
        {
            get => m_DateModified;
            set
            {
                if (value == m_DateModified)
                    return;
                m_DateModified = value;
                // These string names must match the property names exactly, or bindings to them
                // stop updating.
                OnPropertyChanged("DateModified");
                OnPropertyChanged("DateModifiedString");
            }
        }

        /// <summary>
        /// The project passed to the compare and edit callbacks. While it is null, both commands
        /// stay disabled.
        /// </summary>
        public SqlServerProject Underlying { get; set; }

        /// <summary>
        /// The two colours swap with direction: when ProjectDirectionLeftToRight is true the left
        /// icon is black and the right one blue, and otherwise the reverse.
        /// </summary>
        public Color LeftDataSourceIconColor => ProjectDirectionLeftToRight
            ? Colors.Black
            : Color.FromArgb(255, 60, 133, 223);

        public Color RightDataSourceIconColor => ProjectDirectionLeftToRight
            ? Color.FromArgb(255, 60, 133, 223)
            : Colors.Black;

        public event PropertyChangedEventHandler PropertyChanged;

        public string FileName
        {
            get => m_FileName;
            set
            {
                if (value == m_FileName)
                    return;
                m_FileName = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
