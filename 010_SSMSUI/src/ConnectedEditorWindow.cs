/*
 * Builds the editor window that Connect.CreateVSEditorWindow returns for SQL editors. Its one
 * override reads connection details from the document behind the text view and packs them into a
 * ConnectionProperties, or returns null if they are absent.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.CommonVS;
using ZalriLio.SQLPrompt.CommonVS.Editor;
using FontManager = ZalriLio.SQLPrompt.CommonUI.FontManager;
using UIOptions = ZalriLio.SqlPrompt.Options.UI.UIOptions;
using ZalriLio.SQLPrompt.SSMSUI;

class ConnectedEditorWindow : VSEditorWindow
{
	public ConnectedEditorWindow(IVsTextView textView, Executer taskExecuter, UIThreadInvoker uiThreadInvoker, FontManager fontManager, 
		EngineOptions engineOptions, LayoutOptions layoutOptions, UIOptions uiOptions, VSMainWindow vsMainWindow) 
		: base(textView, taskExecuter, uiThreadInvoker, fontManager, engineOptions, layoutOptions, uiOptions, vsMainWindow)
	{
	}

	/// <summary>
	/// Walks from the active text view to its window frame, then to the frame's DocData, then to
	/// that object's Connection. Returns null when DocData or Connection is null.
	/// </summary>
	public override ConnectionProperties GetConnectionProperties()
	{
		IVsWindowFrame frame = Connect.GetWindowFrameForPane((IVsWindowPane)m_ActiveTextView);
		object docData;
		frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocData, out docData);
		if (docData == null) return null;
		// The document data and its connection are read only through reflection, looking up each
		// property by name on the runtime type.
		PropertyInfo propInfo = docData.GetType().GetProperty("Connection");
		object connection = propInfo.GetValue(docData, null);
		if (connection == null) return null;
		Type connectionType = connection.GetType();
		PropertyInfo serverNameProp = connectionType.GetProperty("ServerName");
		PropertyInfo advOptionsProp = connectionType.GetProperty("AdvancedOptions");
		PropertyInfo usernameProp = connectionType.GetProperty("UserName");
		PropertyInfo passwordProp = connectionType.GetProperty("Password");
		PropertyInfo authTypeProp = connectionType.GetProperty("AuthenticationType");
		string serverName = (string)serverNameProp.GetValue(connection, null);
		NameValueCollection advancedOptions = (NameValueCollection)advOptionsProp.GetValue(connection, null);
		// The database name comes from the AdvancedOptions collection under the "DATABASE" key. A
		// NameValueCollection yields null for a missing key, and the check below then returns
		// null.
		string databaseName = advancedOptions["DATABASE"];
		string username = (string)usernameProp.GetValue(connection, null);
		string password = (string)passwordProp.GetValue(connection, null);
		// An AuthenticationType of 0 sets useWindowsAuthentication; any other value clears it.
		bool useWindowsAuthentication = (int)authTypeProp.GetValue(connection, null) == 0;
		// Only a missing server or database name yields null. A null username or password is still
		// passed on.
		if (serverName == null || databaseName == null) return null;
		ConnectionProperties connectionProperties = new ConnectionProperties(serverName, databaseName, username, password,
		                                                                     useWindowsAuthentication);
		return connectionProperties;
	}
}
