/*
 * Represents one project file by its full path and loads it lazily through the configured project
 * loader, turning the known load failures into a Status value instead of an exception.
 * LoadProjectFile does work only while the status is NotLoaded. Refresh compares the file's last
 * write time and the project's source validity, and resets the status to NotLoaded when either has
 * changed, so the next load call reads the file again. Project, ProjectState and the display and
 * filter properties each trigger that lazy load. Equality and hashing use the lower-cased path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.StringFilter;
using System.Xml;

namespace ZalriLio.SQLToolsUI.ProjectChooser
{
    public sealed class ProjectItem : IStringFilterable, IProjectFields
    {
        /// <summary>
        /// Load outcome; LoadProjectFile keeps _project only when the status is Loaded.
        /// </summary>
        public enum Status
        {
            NotLoaded,
            Loaded,
            NotFound,
            CouldNotOpen,
            InvalidFile,
            NewerVersion,
            InvalidInRunningProduct
        }

        private readonly string _filename;
        private Status _status;
        private IProject _project;
        /// <summary>
        /// Write time recorded just before the last load; Refresh compares it with the file's
        /// current write time.
        /// </summary>
        private DateTime _lastWriteTimeWhenFileWasLoaded;
        /// <summary>
        /// Painters are fetched from the project on first use and cached with their IsValid result
        /// until Refresh clears them; a null painter means it has not been fetched yet.
        /// </summary>
        private DataSourcePainter _painterForDataSource1;
        private DataSourcePainter _painterForDataSource2;
        private bool _validPainterForDataSource1;
        private bool _validPainterForDataSource2;

        /// <summary>
        /// Initializes a new <see cref="ProjectItem"/>
        /// </summary>  
        /// <param name="filename">The name of the file represented</param>
        public ProjectItem(string filename)
        {
            // Null and empty names are rejected separately; any other name is stored as a full
            // path, so a relative name resolves against the current directory at construction.
            if (filename == null)
                throw new ArgumentNullException("filename");
            if (String.IsNullOrEmpty(filename))
                throw new ArgumentOutOfRangeException("filename");

            this._filename = Path.GetFullPath(filename);
        }

        /// <summary>
        /// Loads the underlying project file into the <see cref="ProjectItem"/> object.
        /// </summary>
        public void LoadProjectFile()
        {
            // Does nothing once a load has set a status; only Refresh, by resetting the status to
            // NotLoaded, lets the file be read again.
            if (this._status != Status.NotLoaded)
                return;

            _project = null;

            // A missing file is detected here without calling the loader, and the recorded write
            // time is left unchanged.
            if (!File.Exists(this._filename))
            {
                this._status = Status.NotFound;
                return;
            }

            try
            {
                // Store the last write time of the file, just before we open it. It's done in this order so that if it changes
                // while loading the file, we can notice during a subsequent refresh and reload the file.
                _lastWriteTimeWhenFileWasLoaded = File.GetLastWriteTimeUtc(_filename);
                // If the loader throws a type not caught below, the exception reaches the caller
                // with the status still NotLoaded and _project null, so the next call retries the
                // load.
                _project = ApplicationConfiguration.ProjectLoader.LoadProject(this._filename);

                // The loader's own status is adopted, and a project reporting anything but Loaded
                // is discarded.
                _status = _project.Status;
                if (_status != Status.Loaded) _project = null;
            }
            catch (FileNotFoundException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // they must stay ahead of its catch to map to NotFound rather than CouldNotOpen.
                _status = Status.NotFound;
            }
            catch (DirectoryNotFoundException)
            {
                _status = Status.NotFound;
            }
            catch (IOException)
            {
                _status = Status.CouldNotOpen;
            }
            catch (UnauthorizedAccessException)
            {
                _status = Status.CouldNotOpen;
            }
            catch (InvalidOperationException)
            {
                _status = Status.InvalidFile;
            } 
            catch (XmlException)
            {
                _status = Status.InvalidFile;
            }
            catch (SerializationInvalidVersionException)
            {
                _status = Status.NewerVersion;
            }
            catch (SerializationException)
            {
                _status = Status.InvalidFile;
            }
            catch (DalbeBexException)
            {
                _status = Status.CouldNotOpen;
            }
        }

        public string Filename
        {
            get { return this._filename; }
        }

        internal bool ValidPainterForDataSource1()
        {
            // Requires a loaded project, since the first call reads from _project. The validity is
            // cached with the painter, so later calls return it without asking the project again.
            if (_painterForDataSource1 == null)
            {
                _painterForDataSource1 = _project.PainterForDataSource1;
                _validPainterForDataSource1 = _painterForDataSource1.IsValid;
            }

            return _validPainterForDataSource1;
        }

        internal bool ValidPainterForDataSource2()
        {
            if (_painterForDataSource2 == null)
            {
                _painterForDataSource2 = _project.PainterForDataSource2;
                _validPainterForDataSource2 = _painterForDataSource2.IsValid;
            }

            return _validPainterForDataSource2;
        }

        internal DataSourcePainter GetSourcePainter1()
        {
            // Called to fill the painter cache, so the painter returned is the cached one.
            ValidPainterForDataSource1();
            return _painterForDataSource1;
        }

        internal DataSourcePainter GetSourcePainter2()
        {
            ValidPainterForDataSource2();
            return _painterForDataSource2;
        }

        public IProject Project
        {
            get
            {
                // If we're the current project, we need our tree map state to match what's in the app config
                if (IsActiveProject)
                    return ApplicationConfiguration.Controller.ActiveProject;
                
                // otherwise we just load the projectif it hasn't happened already - all changes made in Project Chooser
                // are made both in the underlying file and this object
                else
                {
                    // Returns null when the load failed, because LoadProjectFile keeps a project
                    // only for Loaded.
                    if (this._status == Status.NotLoaded)
                        this.LoadProjectFile();

                    return this._project;
                }
            }
        }

        public ProjectState ProjectState
        {
            get
            {
                // A lazy load happens here too; any status without its own case, including
                // NotLoaded, reads as CouldNotOpen.
                if (this._status == Status.NotLoaded)
                    this.LoadProjectFile();
                switch (this._status)
                {
                    case Status.Loaded:
                        return ProjectState.OK;
                    case Status.InvalidFile:
                        return ProjectState.InvalidFile;
                    case Status.CouldNotOpen:
                        return ProjectState.CouldNotOpen;
                    case Status.NotFound:
                        return ProjectState.NotFound;
                    case Status.NewerVersion:
                        return ProjectState.NewerVersion;
                    case Status.InvalidInRunningProduct:
                        return ProjectState.InvalidForThisProduct;
                    default:
                        return ProjectState.CouldNotOpen;
                }
            }
        }

        public bool Refresh()
        {
            // An item that was never loaded has nothing to compare against, so it reports no
            // change.
            if (_status == Status.NotLoaded)
                return false;

            // Painter caches are cleared on every refresh of a loaded item, changed or not, so
            // they are fetched from the project again.
            _painterForDataSource1 = _painterForDataSource2 = null;

            try
            {
                // Has the file been since it was last loaded? if so we will need to load it again when it
                // is next enumerated
                if (!this._lastWriteTimeWhenFileWasLoaded.Equals(File.GetLastWriteTimeUtc(Filename)))
                {
                    // A changed write time resets the item without consulting the project; the
                    // caller's next LoadProjectFile reads the file again.
                    _project = null;
                    _status = Status.NotLoaded;
                    return true;
                }

                // Is the underlying project data source invalid?
                if (_project != null && _project.RefreshFromSource() && !_project.IsValid)
                {
                    _project = null;
                    _status = Status.NotLoaded;
                    return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Failing to read the write time or the source counts as a change, so the item is
                // reset and reloaded like a modified file.
                _project = null;
                _status = Status.NotLoaded;
                return true;
            }
            catch (IOException)
            {
                _project = null;
                _status = Status.NotLoaded;
                return true;
            }
            return false;
        }

        public bool IsActiveProject
        {
            get
            {
                // Without a controller no item is active.
                if (ApplicationConfiguration.Controller == null)
                    return false;

                string activeProjectFilename = ApplicationConfiguration.Controller.ActiveProjectFilename;
                if (String.IsNullOrEmpty(activeProjectFilename))
                    return false;

                // Compares full paths with case-sensitive ==, so a path differing only in case is
                // not active even though Equals would match it.
                return (Path.GetFullPath(activeProjectFilename) == Filename);
            }
        }

        #region Filtering and Sorting

        public string DataSource1
        {
            get {
                // Joins server and database with a dot, so server SRV and database Db give SRV.Db;
                // null when no project is loaded.
                if (Project == null) return null;
                return Project.DataSource1.ServerName + "." + Project.DataSource1.DatabaseName;
            }
        }

        public string DataSource2
        {
            get
            {
                if (Project == null) return null;
                return Project.DataSource2.ServerName + "." + Project.DataSource2.DatabaseName;
            }
        }
        
        public string DateModified
        {
            get
            {
                // Without a project the text is the ProjectState name, such as NotFound or
                // InvalidFile.
                if (Project == null)
                    return ProjectState.ToString();

                if (IsActiveProject)
                    return "Currently open";

                // DateTime.MinValue marks a project that was never compared; otherwise the month
                // abbreviation follows the current culture.
                if (!Project.LastModified.Equals(DateTime.MinValue))
                    return Project.LastModified.ToString("dd MMM yyyy HH:mm");

                return "Never compared";
            }
        }

        public string FileName
        {
            get 
            {
                // The project's own FileName, distinct from this item's Filename path; null while
                // no project is loaded.
                if (Project != null) return Project.FileName;
                return null;
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            ProjectItem pi = obj as ProjectItem;
            if (pi == null) return false;
            // Both sides are lowered before comparing, matching GetHashCode, so paths differing
            // only in case are equal.
            return Filename.ToLower().Equals(pi.Filename.ToLower());
        }

        public override int GetHashCode()
        {
            return _filename.ToLower().GetHashCode();
        }

        #region IStringFilterable Members

        public ICollection<string> FilterValues
        {
            // FilterValues is empty and FilterExact is null, so only FilterSubstrings supplies
            // text.
            get { return new string[0]; }
        }

        public ICollection<string> FilterExact
        {
            get { return null; }
        }

        public ICollection<string> FilterSubstrings
        {
            get 
            {
                // Items that did not load supply no search text at all.
                if (ProjectState != ProjectState.OK)
                    return new string[0];
                // Painters come straight from Project here, not from the cache used by the painter
                // methods above.
                DataSourcePainter source1 = Project.PainterForDataSource1;
                DataSourcePainter source2 = Project.PainterForDataSource2;
                string projectName;
                try
                {
                    // Only the name part of the path is searchable; any failure while building the
                    // FileInfo leaves an empty string in its slot.
                    projectName = new FileInfo(Project.FileName).Name;
                }
                catch
                {
                    projectName = "";
                }
                // Six entries in fixed order: the file name, the server and database text for each
                // source, and then the DateModified text.
                return new string[] { projectName, 
                                      source1.ServerTextAsSearchString,
                                      source1.DatabaseTextAsSearchString,
                                      source2.ServerTextAsSearchString,
                                      source2.DatabaseTextAsSearchString, 
                                      DateModified
                                    };
            }
        }
        #endregion
    }
}
