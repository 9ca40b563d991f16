/*
 * Recognizes the stored procedure properties dialog of SQL Server Enterprise Manager and reports
 * the editor's cursor, server and database by reading the texts of other windows. The cursor comes
 * from a sibling window's status text. Server and database come from the caption of the MMC child
 * window, which is parsed once and cached in captionParts until Refresh clears it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Window handler for stored procedure dialogs in SQL Server Enterprise Manager
/// </summary>
class StoredProcedureWindow : QueryEditorWindow
{
    /// <summary>
    /// Holds the server, then the database; null means not yet parsed or the last parse failed, so
    /// the next read tries again.
    /// </summary>
    private string[] captionParts = null;

    public StoredProcedureWindow(IntPtr hwnd) : base(hwnd)
    {
    }

    internal override bool Recognize(string windowClassName, string rootWindowCaption)
    {
        Log.Write("windowClassName={0}, rootWindowCaption={1}", windowClassName, rootWindowCaption);
        return AppSettings.OptionsAccess.IsEnterpriseManagerEnabled()
            && windowClassName == "DimensionEdit"
            && rootWindowCaption.StartsWith("Stored Procedure Properties - ");
    }

    public override Point CursorCoordinates
    {
        get
        {
            // "col 189 / line 3"

            IntPtr hwnd = WindowHandle;
            int i;
            // Steps eleven windows along the sibling chain (GW_HWNDNEXT) to reach the window whose
            // text holds the column and line.
            for (i = 0; i < 11; i++)
                hwnd = QueryEditorWindow.GetWindow(hwnd, 2);	// next window
            string owner = QueryEditorWindow.GetWindowText(hwnd);
            string[] ss = owner.Split(" ,/".ToCharArray());
            int col = int.Parse(ss[1]);
            int line = int.Parse(ss[5]);
            Log.Write("col = {0}, line={1}", col, line);
            return new Point(col-1, line-1);
        }
    }
    public override string ServerName
    {
        get
        {
            LoadCaptionParts();
            if (captionParts == null) return "";
            return captionParts[0];
        }
    }

    public override string DatabaseName
    {
        get
        {
            LoadCaptionParts();
            if (captionParts == null) return "";
            return captionParts[1];
        }
    }

    /// <summary>
    /// Drops the cached caption parts so the next server or database read walks the window tree
    /// again.
    /// </summary>
    public override void Refresh()
    {
        captionParts = null;
    }

    private void LoadCaptionParts()
    {
        // figures out the server name and database name
        // starting from the dialog's window handle, we have to go up the hierarchy
        if (captionParts == null)
        {
            // Climbs to the root owner (GA_ROOTOWNER) of the dialog, which must carry the
            // Enterprise Manager caption; any other caption leaves captionParts null.
            IntPtr hwnd = QueryEditorWindow.GetAncestor(WindowHandle, 3);

            string rootOwnerCaption; // look it up later if we need it
            rootOwnerCaption = QueryEditorWindow.GetWindowText(hwnd);
            Log.Write("rootOwnerCaption is {0}", rootOwnerCaption);
            if (rootOwnerCaption != "SQL Server Enterprise Manager")
            {
                Log.Write("Unexpected root owner caption for SQL Server Ent Mgr: {0}", rootOwnerCaption);
            }
            else
            {
                IntPtr hwndMMC = QueryEditorWindow.GetWindow(hwnd, 5);	// first child is the MMC window
                IntPtr hwndMMCChild = QueryEditorWindow.GetWindow(hwndMMC, 5);	// first child of the MMC window
                string mmcChildFormCaption = QueryEditorWindow.GetWindowText(hwndMMCChild);
                Log.Write("mmcChildFormCaption is {0}", mmcChildFormCaption);
                // "sa (55)\\Databases\\DimTest (Administrator)\\Stored Procedures"
                // we want the second and fourth thing
                string[] parts = mmcChildFormCaption.Split("\\".ToCharArray());
                // The caption is read backwards from its end: the last part must be Stored
                // Procedures, the one before it is the database, then comes Databases, then the
                // server part.
                int index = parts.Length - 1;
                string part = parts[index--];
                if (part != "Stored Procedures")
                    Log.Write("Unexpected last caption part: {0}", part);
                else
                {
                    string database = parts[index--];
                    Log.Write("database is " + database);
                    string databasecaption = parts[index--];
                    if (databasecaption != "Databases")
                        Log.Write("Unexpected Databases caption part: {0}", databasecaption);
                    else
                    {
                        string servercaption = parts[index--];
                        int paren;
                        paren = servercaption.IndexOf("(");
                        // A parenthesized suffix is cut together with the character before it, so
                        // "sa (55)" gives "sa"; a part starting with a parenthesis gives an empty
                        // server name.
                        if (paren != -1)
                        {
                            if (paren == 0)
                                servercaption = "";  // no server name
                            else
                                servercaption = servercaption.Substring(0, paren - 1);
                        }
                        captionParts = new string[] { servercaption, database };
                    }
                }
            }
        }
    }


}
