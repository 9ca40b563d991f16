/*
 * Adds two menu commands that open a connection dialog for the active SQL editor window and apply
 * the chosen connection to it. Both read the current editor from the shared SqlPromptApplication
 * state and decide visibility from whether that editor is connected, so with an editor open
 * exactly one of the pair shows and with none neither does. Each subscribes to the editor-changed
 * event so the menu re-queries Status whenever the active editor switches.
 */
using System;
using System.Data.SqlClient;    
using System.Runtime.InteropServices.ComTypes;
using log4net;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Engine;  
using ZalriLio.SqlPrompt.Metadata.Commands;

#region MenuCommands

internal class ConnectToServerCommand : MenuCommand
{

    #region Constructors

    public ConnectToServerCommand()
        : base("Connect")
    {             
        ZalriLio.SQLPrompt.CommonUI.Options.SqlPromptApplication.ChangedEditorWindow += SqlPromptApplicationChangedEditorWindow;
    }

    #endregion

    #region Public Properties

    public override string Caption
    {
        get
        {
            return "Conn&ect to Server...";
        }
    }

    public override CommandStatus Status
    {
        get
        {
            var editorWindow = SqlPromptApplication.CurrentEditorWindow;
            // Visible only when an editor window exists and reports it is not connected. A null
            // editor yields Enabled with None, so the item stays enabled but hidden.
            var isConnected = editorWindow != null && !editorWindow.IsConnected();
            return CommandStatus.Enabled | (isConnected ? CommandStatus.Visible : CommandStatus.None);
        }
    }

    #endregion

    #region Public Methods

    public override void Execute()
    {
        var editorBase = SqlPromptApplication.CurrentEditorWindow;
        if (editorBase != null)
        {
            // The dialog starts empty here, unlike the change command, and the using block
            // disposes it whether or not the user confirms.
            using (var connectionDlg = new ZalriLio.SQLPrompt.CommonUI.Forms.Connection.ConnectionDialog())
            {
                var result = connectionDlg.ShowDialog();
                // Cancel or close leaves the editor's existing connection untouched; only OK
                // applies the dialog's properties.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    editorBase.SetConnectionProperties(connectionDlg.ConnectionProperties);
                }
            }
        }
    }

    /// <summary>
    /// Raised when the active editor changes, so the visibility computed by Status must be
    /// refreshed for the new editor.
    /// </summary>
    void SqlPromptApplicationChangedEditorWindow(object sender, EventArgs e)
    {
        OnChangedStatus();
    }

    #endregion      
}

internal class ChangeConnectionCommand : MenuCommand
{

    #region Constructors

    public ChangeConnectionCommand()
        : base("ChangeConnection")
    {
        ZalriLio.SQLPrompt.CommonUI.Options.SqlPromptApplication.ChangedEditorWindow += SqlPromptApplicationChangedEditorWindow;
    }

    #endregion

    #region Public Properties

    public override string Caption
    {
        get
        {
            return "Chan&ge Connection...";
        }
    }

    public override CommandStatus Status
    {
        get
        {
            var editorWindow = SqlPromptApplication.CurrentEditorWindow;
            // Mirror of the connect command's test: visible only when an editor exists and is
            // connected, so the two commands never show together.
            var isConnected = editorWindow != null && editorWindow.IsConnected();
            return CommandStatus.Enabled | (isConnected ? CommandStatus.Visible : CommandStatus.None);
        }
    }

    #endregion

    #region Public Methods

    public override void Execute()
    {
        var editorBase = SqlPromptApplication.CurrentEditorWindow;
        if (editorBase != null)
        {
            using (var connectionDlg = new ZalriLio.SQLPrompt.CommonUI.Forms.Connection.ConnectionDialog())
            {
                // Pre-fills the dialog with the editor's current connection so the user edits it
                // instead of starting over; it has to run before ShowDialog to take effect.
                connectionDlg.Initialize(editorBase.ConnectionProperties);
                var result = connectionDlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    editorBase.SetConnectionProperties(connectionDlg.ConnectionProperties);
                }
            }
        }
    }

    void SqlPromptApplicationChangedEditorWindow(object sender, EventArgs e)
    {
        OnChangedStatus();
    }

    #endregion     
}


#endregion
