/*
 * Writes a comparison of two data sources as an XML document through the Writer property, which
 * must be set before RunXml or RunXmlStep is called. The document holds a header with the
 * direction and a timestamp, one datasource element per side, and one difference element per
 * included Difference. Differences are sorted by status, then object type, then name, and each one
 * carries aligned left and right script lines. Runs are bracketed by BeginOperation and
 * EndOperation. Another thread can call CancelOperation, which sets a flag that the writing loop
 * polls, and then blocks until the run ends. Progress and messages go out through the Status
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.SQL;

//Used to write out diffs to xml format.
internal class ReportGenerator : ICancellable {
    //Reference to source dir for copying in the xsl file.
    private string m_sourceDir;

    /// <summary>
    /// The project supplies both data sources and the direction, and the same options are passed to
    /// scripting and alignment for every difference.
    /// </summary>
    private readonly Project m_project;
    private readonly IEnumerable<Difference> m_diff;
    private readonly ZalriLio.DalbeBex.Engine.Options m_options;
    private XmlWriter m_xmlWriter;
    private bool m_excludeIdenticals;
    private StatusEventHandler m_Status;
    private bool m_includeUnselected;
    /// <summary>
    /// This is volatile because RunXmlStep and subclasses read it without taking the lock while
    /// another thread sets it.
    /// </summary>
    protected volatile bool cancelRequested;
    /// <summary>
    /// This is true only between BeginOperation and EndOperation, and CancelOperation uses it to
    /// decide whether to wait.
    /// </summary>
    private volatile bool m_bIsInTask;
    private readonly object m_cancelLockObject = new object();

    /// <summary>
    /// Attempts to cancel the current operation running on another thread.
    /// </summary>
    public void CancelOperation() {
        // If no run is in progress, this returns at once without setting the flag, so a cancel
        // made before a run starts has no effect.
        Monitor.Enter(m_cancelLockObject); // Get the lock
        // The object is busy in another task
        if (m_bIsInTask) {
            // Monitor.Wait releases the lock while blocked, so the running task can enter
            // EndOperation. The PulseAll there wakes this thread, which then holds the lock again
            // before exiting.
            cancelRequested = true; // Queue this task to cancel it, as it's busy running in another task.
            // Wait until we get a notification that we have acquired the lock again
            Monitor.Wait(m_cancelLockObject);
            // The task that was running has released the lock, and we now hold it again
        }
        Monitor.Exit(m_cancelLockObject);
    }

    /// <summary>
    /// The handler for status events when they are thrown by this object
    /// </summary>
    public StatusEventHandler Status {
        get { return m_Status; }
        set { m_Status = value; }
    }


    #region Task Helpers
    protected void BeginOperation() {
        Monitor.Enter(m_cancelLockObject);
        m_bIsInTask = true;
        // The flag is cleared at the start of each run, so a cancel left over from a previous run
        // does not stop this one.
        cancelRequested = false;
        Monitor.Exit(m_cancelLockObject);
    }

    protected void EndOperation() {
        Monitor.Enter(m_cancelLockObject);
        // PulseAll rather than Pulse, so every thread blocked in CancelOperation is released.
        m_bIsInTask = false; // Release the task
        // Notify any waiting threads that now we hold the lock.
        Monitor.PulseAll(m_cancelLockObject);
        Monitor.Exit(m_cancelLockObject);
    }

    /// <summary>
    /// This is the locked accessor used by the progress streams in the XSLT subclass to check for
    /// cancellation during a transform.
    /// </summary>
    public bool CancelRequested {
        get {
            Monitor.Enter(m_cancelLockObject);
            try {
                return cancelRequested;
            }
            finally {
                Monitor.Exit(m_cancelLockObject);
            }
        }
        set {
            Monitor.Enter(m_cancelLockObject);
            try {
                cancelRequested = value;
            }
            finally {
                Monitor.Exit(m_cancelLockObject);
            }
        }
    }

    #endregion

    #region Raise Status Event Handlers
    /// <summary>
    /// Sends a message back to the handlers for a StatusEvent, indicating that a new status message is available
    /// </summary>
    protected void RaiseStatus(string message) {
        // With no handler set, status updates are silently dropped.
        if (m_Status != null) {
            m_Status(this, new StatusEventArgs(message));
        }
    }

    /// <summary>
    /// Sends a message back to the handlers for a StatusEvent, indicating that a new status message is available
    /// and the percentage progress
    /// </summary>
    protected void RaiseStatus(string message, int percentage) {
        if (m_Status != null) {
            m_Status(this, new StatusEventArgs(message, percentage));
        }
    }

    /// <summary>
    /// Sends a message back to the handlers for a StatusEvent, indicating that a new status message is available
    /// along with the new percentage complete.
    /// </summary>
    protected void RaiseStatus(int percentage) {
        if (m_Status != null) {
            m_Status(this, new StatusEventArgs(percentage));
        }
    }

    #endregion

    #region Public stuff

    /// <summary>
    /// The writer used to output the xml
    /// </summary>
    public XmlWriter Writer {
        get { return m_xmlWriter; }
        set { m_xmlWriter = value; }
    }

    /// <summary>
    /// Creates a new report with the given comparison parameters.
    /// </summary>
    public ReportGenerator(Project project, IEnumerable<Difference> diff, ZalriLio.DalbeBex.Engine.Options options) {
        // This keeps only the directory part, separator included: a location of /app/bin/tool.exe
        // gives /app/bin/. If no separator is found, LastIndexOf returns -1, the index becomes 0,
        // and the full location is kept.
        m_sourceDir = Assembly.GetExecutingAssembly().Location;
        int index = m_sourceDir.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1;
        if (index > 0) {
            m_sourceDir = m_sourceDir.Substring(0, index);
        }
        m_project = project;
        m_diff = diff;
        m_options = options;
    }

    /// <summary>
    /// The flag is stored inverted, so a new instance includes identical objects by default, while
    /// IncludeUnselected starts as false.
    /// </summary>
    public bool IncludeIdenticals {
        get { return !m_excludeIdenticals; }
        set { m_excludeIdenticals = !value; }
    }

    public bool IncludeUnselected {
        get { return m_includeUnselected; }
        set { m_includeUnselected = value; }
    }

    #endregion

    #region Protected stuff

    protected string SourceDir {
        get { return m_sourceDir; }
    }

    protected Project Project {
        get { return m_project; }
    }

    protected IEnumerable<Difference> Diff {
        get { return m_diff; }
    }

    protected ZalriLio.DalbeBex.Engine.Options Options {
        get { return m_options; }
    }


    //Xml writing methods.    
    protected virtual bool RunXmlStep(int percentage) {
        // Writer must already point to an open XmlWriter. This method writes a whole document but
        // neither closes nor flushes the writer.
        XmlWriter writer = Writer;
        Project project = m_project;
        ZalriLio.DalbeBex.Engine.Options options = m_options;

        RaiseStatus("Writing XML header");
        writer.WriteStartDocument();
        writer.WriteStartElement("comparison");
        // Any direction other than LeftToRight is written as 2to1.
        writer.WriteAttributeString("direction", project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.LeftToRight ? "1to2" : "2to1");
        writer.WriteAttributeString("timestamp", DateTime.Now.ToString("d MMM yyyy h:mm tt"));

        writer.WriteStartElement("datasources");
        writer.WriteStartElement("datasource");
        // This starts empty, so a first source of none of the four checked kinds gets an empty
        // type attribute. The second source resets it explicitly in its final else.
        string t = "";
        if(project.DataSource1 is LiveDatabaseSource)
            t = "live";
        else if(project.DataSource1 is SnapshotSource)
            t = "snapshot";
        else if(project.DataSource1 is FolderDataSource)
            t = "folder";
        else if(project.DataSource1 is BackupDatabaseSource)
            t = "backup";
        writer.WriteAttributeString("type", t);
        writer.WriteAttributeString("id", "1");
        writer.WriteStartElement("server");
        writer.WriteString(project.DataSource1.ServerName);
        writer.WriteEndElement();
        writer.WriteStartElement("database");
        writer.WriteString(project.DataSource1.DatabaseName);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement("datasource");
        if(project.DataSource2 is LiveDatabaseSource)
            t = "live";
        else if(project.DataSource2 is SnapshotSource)
            t = "snapshot";
        else if(project.DataSource2 is FolderDataSource)
            t = "folder";
        else if(project.DataSource2 is BackupDatabaseSource)
            t = "backup";
        else
            t = "";
        writer.WriteAttributeString("type", t);
        writer.WriteAttributeString("id", "2");
        writer.WriteStartElement("server");
        writer.WriteString(project.DataSource2.ServerName);
        writer.WriteEndElement();
        writer.WriteStartElement("database");
        writer.WriteString(project.DataSource2.DatabaseName);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        RaiseStatus("Writing differences");
        writer.WriteStartElement("differences");
        // The differences are copied into a list so they can be counted and reached by index for
        // the sort below.
        IList<Difference> diffs = new List<Difference>();
        foreach(Difference diff in m_diff) {
            diffs.Add(diff);
        }
        {
            List<Int32> indexes = new List<Int32>(diffs.Count);
            for(Int32 i = 0; i < diffs.Count; i++) {
                indexes.Add(i);
            }
            // The sort works on positions rather than on the list itself, so the copied list stays
            // in its original order.
            indexes.Sort(new DifferenceComparer(diffs));
            // The loop stops as soon as a cancel is requested. The closing elements below are
            // still written, so the output stays well-formed XML.
            for(Int32 counter = 0; counter < diffs.Count && !cancelRequested; counter++) {
                Difference diff = diffs[indexes[counter]];
                // Progress scales with the position in the sorted list, including skipped items:
                // with percentage 50, counter 10 and 40 differences, it reports 12.
                RaiseStatus(percentage * counter / diffs.Count);
                // Equal differences appear only when IncludeIdenticals is set. Every other status
                // appears if it is selected, or if IncludeUnselected is set.
                if(diff.Type == DifferenceType.Equal) {
                    if(!IncludeIdenticals)
                        continue;
                }
                else if(!IncludeUnselected && !diff.Selected)
                    continue;

                writer.WriteStartElement("difference");
                writer.WriteAttributeString("objecttype", diff.DatabaseObjectType.ToString().ToLower());
                writer.WriteAttributeString("status", StatusName(diff.Type));
                // This is the lowercased object type, a dash, and the difference name, so one name
                // under two object types gives two distinct values.
                writer.WriteAttributeString("fqn", diff.DatabaseObjectType.ToString().ToLower() + "-" + diff.Name);
                // Both object elements, with ids 1 and 2, are always written. A side missing the
                // object gets an empty owner and empty text, so the stylesheet always finds two
                // entries.
                if(diff.ObjectIn1 != null) {
                    writer.WriteStartElement("object");
                    writer.WriteAttributeString("owner", diff.ObjectIn1.Owner);
                    writer.WriteAttributeString("id", "1");
                    writer.WriteString(diff.ObjectIn1.Name);
                    writer.WriteEndElement();
                }
                else {
                    writer.WriteStartElement("object");
                    writer.WriteAttributeString("owner", "");
                    writer.WriteAttributeString("id", "1");
                    writer.WriteString("");
                    writer.WriteEndElement();
                }
                if(diff.ObjectIn2 != null) {
                    writer.WriteStartElement("object");
                    writer.WriteAttributeString("owner", diff.ObjectIn2.Owner);
                    writer.WriteAttributeString("id", "2");
                    writer.WriteString(diff.ObjectIn2.Name);
                    writer.WriteEndElement();
                }
                else {
                    writer.WriteStartElement("object");
                    writer.WriteAttributeString("owner", "");
                    writer.WriteAttributeString("id", "2");
                    writer.WriteString("");
                    writer.WriteEndElement();
                }

                //Start outputting SQL code
                writer.WriteStartElement("comparisonstrings");

                Work theWork = new Work();

                // Each side is scripted separately, even when one object is null, and the two
                // scripts are then aligned line by line.
                Regions sqlScript1 = theWork.ScriptObject(diff.ObjectIn1, options);
                Regions sqlScript2 = theWork.ScriptObject(diff.ObjectIn2, options);

                List<RegionSpan> marks;
                List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> outputStrings = RegionAligner.AlignRegions(sqlScript1, sqlScript2, out marks, options);

                for(Int32 i = 0; i < outputStrings.Count; i++) {
                    ZalriLio.SQL.Shared.DiffHelper.ComparisonString s = outputStrings[i];
                    writer.WriteStartElement("line");
                    writer.WriteAttributeString("type", s.Different ? "different" : "same");

                    //Left side writing
                    writer.WriteStartElement("left");
                    // A side with no line at this position is written as a single space rather
                    // than left empty. Present lines are trimmed of surrounding whitespace.
                    if(s.LeftStringPresent) {
                        writer.WriteString(s.LeftString.Trim());
                    }
                    else {
                        writer.WriteString(" ");
                    }
                    writer.WriteEndElement();

                    //Right side writing
                    writer.WriteStartElement("right");
                    if(s.RightStringPresent) {
                        writer.WriteString(s.RightString.Trim());
                    }
                    else {
                        writer.WriteString(" ");
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            RaiseStatus("Finishing document");
            // This closes differences, and the next line closes comparison. Both happen whether
            // the loop finished or was cancelled.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Full progress is reported even for a cancelled run, before false is returned.
            RaiseStatus(percentage);
            if(cancelRequested)
                return false;
            return true;
        }
    }

    /// <summary>
    /// A status by the first name of its value (the enum gives each value several names, and
    /// ToString picks any of them): equal, different, onlyin1, onlyin2.
    /// </summary>
    private static string StatusName(DifferenceType type) {
        switch(type) {
            case DifferenceType.Equal: return "equal";
            case DifferenceType.Different: return "different";
            case DifferenceType.OnlyIn1: return "onlyin1";
            // Every value other than the first three maps to onlyin2.
            default: return "onlyin2";
        }
    }

    /// <summary>
    /// This runs the whole XML step as a single operation, using the full 0 to 100 progress range.
    /// </summary>
    public bool RunXml() {
        BeginOperation();
        try {
            return RunXmlStep(100);
        }
        finally {
            EndOperation();
        }
    }


    /// <summary>
    /// This orders positions in the list it holds, not the differences themselves, so it is only
    /// valid with the list that RunXmlStep built.
    /// </summary>
    internal sealed class DifferenceComparer : IComparer<Int32> {
        private readonly IList<Difference> m_diff;

        internal DifferenceComparer(IList<Difference> diff) {
            m_diff = diff;
        }

        private static int GetRealObjectTypeId(ObjectType type) {
            int id = (int)type;
            // IDs in 1 to 10, 12 to 23 and 26 to 30 keep their own value, and 32 maps to 31. Any
            // other ID, for example 11 or 24, becomes 0, so those sort first and tie with each
            // other, leaving the name to decide.
            if((id >= 1 && id <= 10) || (id >= 12 && id <= 23) || (id >= 26 && id <= 30))
                return id;
            if(id == 32)
                return 31;
            return 0;
        }

        int IComparer<int>.Compare(int x, int y) {
            Difference diffX = m_diff[x];
            Difference diffY = m_diff[y];

            // The first key is the numeric value of the difference status.
            if(diffX.Type != diffY.Type) {
                return (int)diffX.Type - (int)diffY.Type;
            }

            int typeX = GetRealObjectTypeId(diffX.DatabaseObjectType);
            int typeY = GetRealObjectTypeId(diffY.DatabaseObjectType);

            if(typeX != typeY) {
                return typeX - typeY;
            }

            // The last key is a culture-sensitive comparison of names, and null names sort before
            // non-null ones.
            return string.Compare(diffX.Name, diffY.Name);
        }
    }

    #endregion
}
