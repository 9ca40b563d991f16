/*
 * Recovers the database connection behind the active Visual Studio SQL editor window by inspecting
 * the objects the IDE attaches to its frame. GetConnectionProperties tries a data view hierarchy,
 * a data explorer connection, a SQL editor pane reached through private fields, and finally a walk
 * of the whole solution that matches item names against a value fetched through late-bound
 * IDispatch. The walk pairs ProcessHierarchy with WalkerCallback, and the callback reports only by
 * assigning the shared properties field, which GetConnectionProperties then returns. Each path
 * that finds an encrypted string decrypts it with DataProtection before building
 * ConnectionProperties.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections.Generic;
using System.Data.SqlClient;    
using System.Runtime.InteropServices.ComTypes;
using log4net;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Data;
using ZalriLio.SQLPrompt.CommonVS;
using ZalriLio.SQLPrompt.CommonVS.Editor;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Engine;   
using DISPPARAMS = System.Runtime.InteropServices.ComTypes.DISPPARAMS;
using EXCEPINFO = System.Runtime.InteropServices.ComTypes.EXCEPINFO;
using INVOKEKIND = System.Runtime.InteropServices.ComTypes.INVOKEKIND;

#region VSConnectionEditorWindow

internal class VSConnectionEditorWindow : VSEditorWindow
{
    /// <summary>
    /// Service provider used to fetch the solution service for the hierarchy walk.
    /// </summary>
    private ZalriLio.SQLPrompt.VSUI.Connect m_Connect;
    /// <summary>
    /// Value read from the document's browse object. WalkerCallback compares each solution item's
    /// name against it with exact, case-sensitive equality, so it must be set before
    /// ProcessHierarchy runs.
    /// </summary>
    private string m_2008DataSetTableADadaper = string.Empty;
    /// <summary>
    /// Delegate created once in the constructor and passed unchanged into every recursive
    /// ProcessHierarchy call.
    /// </summary>
    private HierarchyItemCallback _walker;
    /// <summary>
    /// Result slot shared by GetConnectionProperties and WalkerCallback. It is not cleared at the
    /// start of a call, so a path that assigns nothing returns whatever an earlier call stored.
    /// </summary>
    private ConnectionProperties properties = null;

    public VSConnectionEditorWindow(ZalriLio.SQLPrompt.VSUI.Connect connect, IVsTextView textView, ZalriLio.SQLPrompt.CommonUI.TaskExecuter.Executer taskExecuter, ZalriLio.SQLPrompt.CommonUI.Utils.UIThreadInvoker uiThreadInvoker, ZalriLio.SQLPrompt.CommonUI.FontManager fontManager, ZalriLio.SqlPrompt.Engine.EngineOptions engineOptions, ZalriLio.SqlPrompt.Format.Layout.LayoutOptions layoutOptions, ZalriLio.SqlPrompt.Options.UI.UIOptions uiOptions, VSMainWindow vsMainWindow)
        : base(textView, taskExecuter, uiThreadInvoker, fontManager, engineOptions, layoutOptions, uiOptions, vsMainWindow)
    {            
        m_Connect = connect;
        _walker = new HierarchyItemCallback(WalkerCallback);
    }

    public override ConnectionProperties GetConnectionProperties()
    {                      
        // With no frame for the active text view nothing is inspected and the stored value is
        // returned as it is.
        var window = BaseConnect.GetWindowFrameForPane((IVsWindowPane)m_ActiveTextView);
        if (window != null)
        {
            object document;
            window.GetProperty((int)__VSFPROPID.VSFPROPID_Hierarchy, out document);
           
            // Types are matched by full name and their members are read by reflection, so no
            // compile-time reference to these IDE types is needed; a missing property simply skips
            // the branch.
            if (document != null && document.GetType().FullName == "Microsoft.VisualStudio.DataTools.DBPackage.DataViewHierarchy")
            {
                var dataViewHierarchyType = document.GetType();
                var pi = dataViewHierarchyType.GetProperty("DataConnection");
                if (pi != null)
                {
                    var dataConnection = pi.GetValue(document, null);
                    if (dataConnection != null)
                    {
                        var deType = dataConnection.GetType();
                        pi = deType.GetProperty("EncryptedConnectionString");
                        if (pi != null)
                        {
                            var connectionString = pi.GetValue(dataConnection, null) as string;
                            if (connectionString != null)
                            {
                                // The decrypted text has NUL characters trimmed from both ends
                                // before it is parsed as a connection string. This branch has no
                                // try block, so a decryption or parsing error propagates to the
                                // caller.
                                string temp = Microsoft.VisualStudio.Data.DataProtection.DecryptString(connectionString).Trim(new char[1]{'\0'});
                                if (temp != null)
                                    properties = new ConnectionProperties(temp);
                            }
                        }
                    }
                }
            }
            else if (document != null && document.GetType().FullName == "Microsoft.VisualStudio.Data.Package.DataExplorerConnection")
            {
                var pi = document.GetType().GetProperty("EncryptedConnectionString");
                if (pi != null)
                {
                    var encryptedConnectionString = pi.GetValue(document, null) as string;
                    if (encryptedConnectionString != null)
                    {
                        // Same decrypt-and-trim sequence as the data view branch, but the
                        // encrypted string is read from the connection object itself rather than
                        // through a DataConnection property.
                        string temp = Microsoft.VisualStudio.Data.DataProtection.DecryptString(encryptedConnectionString).Trim(new char[1]{'\0'});
                        if (temp != null)
                            properties = new ConnectionProperties(temp);
                    }
                }
            }
            else
            {
                object documentView;
                // Reached only when the hierarchy is neither of the two known types; the document
                // view is then checked for a SQL editor pane.
                window.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out documentView);
                if (documentView != null && documentView.GetType().FullName == "Microsoft.VisualStudio.TeamSystem.Data.SqlEditor.UI.SqlEditorPane")
                {

                    try
                    {
                        var qaeType = documentView.GetType();

                        // get the query window's result control 
                        FieldInfo fi = qaeType.GetField("_editorAndResultsControl", BindingFlags.NonPublic | BindingFlags.Instance);

                        // Private field names are looked up at run time; if either field is
                        // absent, the lookup returns null and the branch ends without assigning
                        // properties.
                        if (fi != null)
                        {
                            var value = fi.GetValue(documentView);
                            if (value != null)
                            {
                                // get the dataconnection from the result control
                                Type dearType = value.GetType();
                                fi = dearType.GetField("_connection", BindingFlags.NonPublic | BindingFlags.Instance);
                                if (fi != null)
                                {
                                    var dc = fi.GetValue(value) as DataConnection;
                                    if (dc != null)
                                    {
                                        // get the dataconnection's properties
                                        var decryptedConnectionString = Microsoft.VisualStudio.Data.DataProtection.DecryptString(dc.EncryptedConnectionString);
                                        // Parsing example: "Data Source=srv;Initial
                                        // Catalog=db;Integrated Security=True" gives the keys
                                        // "data source", "initial catalog" and "integrated
                                        // security" with the values "srv", "db" and "True". Names
                                        // are lowercased, but values keep their case and spacing.
                                        if (decryptedConnectionString != null)
                                        {
                                            var dictionary = new System.Collections.Generic.Dictionary<string, string>();
                                            // split property name/values into a dictionary
                                            foreach (var part in decryptedConnectionString.Split(new char[] { ';'}))
                                            {
                                                // The split happens at the first '=' only, so a
                                                // value that contains '=' stays whole, and a part
                                                // with no '=' becomes a key with an empty value. A
                                                // repeated name, such as two empty parts, makes
                                                // Dictionary.Add throw, and the outer catch turns
                                                // that into a null result.
                                                int i = part.IndexOf('=');
                                                if (i >= 0)
                                                {
                                                    var name = part.Substring(0, i).ToLower();
                                                    string propertyValue;
                                                    // For "password=" the '=' sits at index 8 of a
                                                    // 9-character part, so 9 > 8 and the value is empty.
                                                    if (i + 1 > part.Length - 1)
                                                        propertyValue = string.Empty;
                                                    else
                                                        propertyValue = part.Substring(i + 1);
                                                    dictionary.Add(name, propertyValue);
                                                }
                                                else
                                                {
                                                    dictionary.Add(part.ToLower(), string.Empty);
                                                }
                                            }

                                            string initialCatalog;

                                            // get the ADO.NET connection object
                                            var sqlConnection = dc.ConnectionSupport.ProviderObject as SqlConnection;
                                            // The open provider connection's current database
                                            // takes precedence; otherwise "initial catalog" is
                                            // used, then "database". TryGetValue leaves its out
                                            // value null on a miss, hence the final empty-string
                                            // fallback.
                                            if (sqlConnection != null)
                                                initialCatalog = sqlConnection.Database;
                                            else if (!dictionary.TryGetValue("initial catalog", out initialCatalog) && !dictionary.TryGetValue("database", out initialCatalog))
                                                initialCatalog = string.Empty;

                                            // use the dataconnection and connection properties to create one of our own
                                            if (dictionary.TryGetValue("integrated security", out var integratedSecurity) && Array.IndexOf(new[] { "true", "sspi", "yes" }, integratedSecurity.Trim().ToLower()) >= 0)
                                            {
                                                // Integrated security counts as on for "true",
                                                // "sspi" or "yes", compared after trimming and
                                                // lowercasing; user and password are then left
                                                // empty. A missing "data source" key throws
                                                // KeyNotFoundException, which the catch below
                                                // handles.
                                                properties = new ConnectionProperties(dictionary["data source"],
                                                                                        initialCatalog,          
                                                                                        string.Empty,
                                                                                        string.Empty,
                                                                                        true);
                                            }
                                            else
                                            {
                                                // The SQL login path needs both "user id" and
                                                // "password" under exactly those lowercased names,
                                                // or the lookup throws and the result is null. Names
                                                // are not trimmed, so a part like " User ID=x"
                                                // (after "; ") does not match.
                                                properties = new ConnectionProperties(dictionary["data source"],
                                                                                        initialCatalog,
                                                                                        dictionary["user id"],
                                                                                        dictionary["password"],
                                                                                        true);

                                            }
                                        }

                                    }                                        
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                       // Any failure along the reflection or parsing path leaves a null result
                       // rather than a partly built one.
                       properties = null;
                    }
                } else
                {
                    try
                    {
                        // Fetches the value of dispatch member 3 from the document root's browse
                        // object and searches the solution for an item with that name. A service
                        // that is not an IVsSolution makes the cast throw, and the bare catch
                        // turns that into null.
                        var solution = (IVsSolution)m_Connect.GetService(typeof(SVsSolution));
                        if (solution != null)
                        {
                            var solutionHierarchy = solution as IVsHierarchy;
                            var doc = document as IVsHierarchy;
                            
                            if (solutionHierarchy != null && doc != null)
                            {
                                object browseObjectValue;
                                doc.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_BrowseObject, out browseObjectValue);
                                var browseObject = browseObjectValue as IDispatch;
                                if (browseObject != null)
                                {
                                    // Invoke returns the caught Exception object instead of
                                    // throwing for most failures; the as-string test then yields
                                    // null, so no walk happens in that case.
                                    var connectionstring = Invoke(browseObject, 3);
                                    m_2008DataSetTableADadaper = connectionstring as string;                                                                                                                        
                                    // The walk visits the whole solution, and each item whose name
                                    // matches overwrites properties, so the last match wins.
                                    if (m_2008DataSetTableADadaper != null)
                                    {
                                        // look in the solution for the item with the matching name
                                        ProcessHierarchy(solutionHierarchy, VSConstants.VSITEMID_ROOT, 0, true, false, _walker);
                                    }                                        
                                }
                            }
                        }
                    }
                    catch
                    {
                        properties = null;
                    }
                }
            }

        }
        // On a first call, null comes back both when nothing matched and when a branch failed,
        // because the field starts out null.
        return properties;
    }

    /// <summary>
    /// Called by ProcessHierarchy once per visited node. It acts only on nodes whose name equals
    /// m_2008DataSetTableADadaper, and it reports by writing properties rather than by returning a
    /// value.
    /// </summary>
    private void WalkerCallback(IVsHierarchy hierarchy, uint itemid, int recursionLevel)
    {
        object nameValue;
        hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_Name, out nameValue);
        string itemName = nameValue as string;
        if (itemName != null && m_2008DataSetTableADadaper != null && m_2008DataSetTableADadaper == itemName)
        {
            // Declared outside the try so the finally block can release the IUnknown reference
            // only when one was actually obtained.
            IntPtr ptrIUnknown = IntPtr.Zero;
            try
            {
                object browseObject;
                hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_BrowseObject, out browseObject);
                if (browseObject == null)
                    throw new InvalidOperationException("browsObj == null");

                ptrIUnknown = Marshal.GetIUnknownForObject(browseObject);
                if (ptrIUnknown == IntPtr.Zero)
                    throw new InvalidOperationException("ptrIUnknown == IntPtr.Zero");

                // Reads a pointer stored at a fixed offset inside the COM object, then another at
                // a fixed offset from that one, and reads the result as a null-terminated Unicode
                // string. Each zero pointer throws, so the catch sets properties to null instead
                // of reading address zero.
                IntPtr ptrThis = Marshal.ReadIntPtr(ptrIUnknown, 16);
                if (ptrThis == IntPtr.Zero)
                    throw new InvalidOperationException("ptrThis == IntPtr.Zero");

                IntPtr ptrConnectionString = Marshal.ReadIntPtr(ptrThis, 32);
                if (ptrConnectionString == IntPtr.Zero)
                    throw new InvalidOperationException("ptrConnectionString == IntPtr.Zero");

                string encryptedConnectionString = Marshal.PtrToStringUni(ptrConnectionString);
                // Decryption and trimming match the other branches; a failure here also lands in
                // the catch.
                string temp = Microsoft.VisualStudio.Data.DataProtection.DecryptString(encryptedConnectionString).Trim(new char[1]{'\0'});
                properties = new ConnectionProperties(temp);
            }
            catch
            {
                properties = null;
            }
            finally
            {
                // GetIUnknownForObject adds a reference, so it is released here on every path,
                // including after the throws above.
                if (ptrIUnknown != IntPtr.Zero)
                    Marshal.Release(ptrIUnknown);
            }
        }
    }

    #region Hierarchy Related Methods

    //http://msdn.microsoft.com/en-us/library/bb166569.aspx

    private delegate void HierarchyItemCallback(IVsHierarchy hierarchy, uint itemid, int recursionLevel);

    /// <summary>
    /// Depth-first walk that calls the callback on each node before its children. When a node hosts
    /// a nested hierarchy, the walk moves to the nested hierarchy's root and the outer node itself
    /// is not passed to the callback. With the call used here (level 0, visibleAtFirstLevel true,
    /// visibleOnly false), the root's children are listed through the visible-child properties and
    /// all deeper levels through the plain child properties.
    /// </summary>
    private static void ProcessHierarchy(IVsHierarchy hierarchy, uint itemid, int recursionLevel, bool visibleAtFirstLevel, bool visibleOnly, HierarchyItemCallback callback)
    {
        IntPtr nestedHierarchyObj;
        uint nestedItemId;
        // Check first if the node has a nested hierarchy. If it does, then recurse into it.
        var guidHierarchy = typeof(IVsHierarchy).GUID;

        var hr = hierarchy.GetNestedHierarchy(itemid, ref guidHierarchy, out nestedHierarchyObj, out nestedItemId);
        if (hr == VSConstants.S_OK && IntPtr.Zero != nestedHierarchyObj)
        {
            var nestedHierarchy = Marshal.GetObjectForIUnknown(nestedHierarchyObj) as IVsHierarchy;
            Marshal.Release(nestedHierarchyObj);   // we are responsible to release this pointer after we get the CCW
            if (nestedHierarchy != null)
            {
                // The nested walk runs with visibleAtFirstLevel false and the same recursionLevel,
                // so the nested root is treated as being at the outer node's depth.
                ProcessHierarchy(nestedHierarchy, nestedItemId, recursionLevel, false, visibleOnly, callback);
                return;
            }
        }
        else
        {
            callback(hierarchy, itemid, recursionLevel);
            // Incremented after the callback so children see a level one higher; for the root call
            // 0 becomes 1, which selects the visible-child property just below.
            recursionLevel++;

            // Get the first child node of the current item.
            var variant = new object();
            hr = hierarchy.GetProperty(itemid,
                (visibleOnly || visibleAtFirstLevel && (recursionLevel == 1)) ? 
                    (int)__VSHPROPID.VSHPROPID_FirstVisibleChild : 
                    (int)__VSHPROPID.VSHPROPID_FirstChild,out variant);
            // Throws for failure HRESULTs; a success code other than S_OK simply skips the
            // children.
            Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);
            if (hr == VSConstants.S_OK)
            {
                var child = GetItemId(variant);
                // The sibling loop ends when the hierarchy returns VSITEMID_NIL, or when GetItemId
                // cannot read the returned value, which it also maps to NIL.
                while (child != VSConstants.VSITEMID_NIL)
                {
                    
                    // Recurse through this item                        
                    ProcessHierarchy(hierarchy, child, recursionLevel, false, visibleOnly, callback);

                    // Retrieve the next sibling item.
                    hr = hierarchy.GetProperty(child,
                        (visibleOnly || (visibleAtFirstLevel && (recursionLevel == 1))) ?
                         (int)__VSHPROPID.VSHPROPID_NextVisibleSibling :
                         (int)__VSHPROPID.VSHPROPID_NextSibling,
                        out variant);
                    // A failure HRESULT throws out of the whole walk; a success code other than
                    // S_OK only stops this sibling list.
                    if (hr != VSConstants.S_OK)
                    {
                        Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);
                        break;
                    }
                    else
                    {
                        child = GetItemId(variant);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the boxed integer that a hierarchy property returns into an item id. Signed values
    /// are reinterpreted, so int -1 becomes 0xFFFFFFFF, the value of VSITEMID_NIL. Null and
    /// unrecognised types also map to NIL, which ends any loop that uses the result.
    /// </summary>
    private static uint GetItemId(object variantValue)
    {
        if (variantValue == null) return VSConstants.VSITEMID_NIL;
        if (variantValue is int) return (uint)(int)variantValue;
        if (variantValue is uint) return (uint)variantValue;
        if (variantValue is short) return (uint)(short)variantValue;
        if (variantValue is ushort) return (ushort)variantValue;
        // A long is truncated to its low 32 bits; for example 0x100000005 becomes 5.
        if (variantValue is long) return (uint)(long)variantValue;

        return VSConstants.VSITEMID_NIL;
    }
    #endregion

    #region COM Helpers

    //http://msdn.microsoft.com/en-us/library/aa962440.aspx

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00020400-0000-0000-c000-000000000046")]
    private interface IDispatch
    {
        /// <summary>
        /// Methods are declared in slot order after the inherited IUnknown members, and PreserveSig
        /// hands back each HRESULT as an int instead of turning failures into exceptions.
        /// </summary>
        [PreserveSig]
        int GetTypeInfoCount(out int count);

        [PreserveSig]
        int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int typeInfoIndex,
                        [MarshalAs(UnmanagedType.U4)] int lcid, out ITypeInfo typeInfo);

        [PreserveSig]
        int GetIDsOfNames(ref Guid riid, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names, int nameCount,
                          int lcid, [MarshalAs(UnmanagedType.LPArray)] int[] dispatchIds);

        [PreserveSig]
        int Invoke(int dispatchId, ref Guid riid, [MarshalAs(UnmanagedType.U4)] int lcid,
                    [MarshalAs(UnmanagedType.U4)] int flags, ref DISPPARAMS dispatchParameters, out object result,
                    ref EXCEPINFO exceptions, out int argumentError);
    }

    // http://msdn.microsoft.com/en-gb/library/bb165415.aspx
    private static object Invoke(IDispatch browser, int dispatchId)
    {
        // A property get with no arguments: zero positional and zero named arguments, with null
        // pointers for both arrays.
        var pParams = new DISPPARAMS {cArgs = 0, cNamedArgs = 0, rgdispidNamedArgs = IntPtr.Zero, rgvarg = IntPtr.Zero};
        object result;
        EXCEPINFO exceptions = new EXCEPINFO();
        // IDispatch::Invoke requires the riid argument to be the null GUID.
        Guid refIID = Guid.Empty;

        try
        {
            int ArgumentError;
            // Locale 0 and the property-get flag ask the object for the current value of member
            // dispatchId.
            var hrHRESULT = browser.Invoke(dispatchId, 
                                    ref refIID, 
                                    0, 
                                    (int) INVOKEKIND.INVOKE_PROPERTYGET,
                                    ref pParams, 
                                    out result,
                                    ref exceptions,
                                    out ArgumentError);
            // A set high bit marks a failure HRESULT. The int is sign-extended to long, so
            // 0x80004005 held as an int still has that bit set and is raised as an exception.
            if ((hrHRESULT & 0x80000000L) != 0L) Marshal.ThrowExceptionForHR((int) hrHRESULT);
        }
        catch (OutOfMemoryException)
        {
            // The listed exception types are rethrown; every other exception is caught below.
            throw;
        }
        catch (StackOverflowException)
        {
            throw;
        }
        catch (ExecutionEngineException)
        {
            throw;
        }
        catch (NullReferenceException)
        {
            throw;
        }
        catch (Exception ex)
        {
            // The exception object itself becomes the return value, so callers have to type-check
            // the result rather than expect a throw.
            result = ex;
        }
        return result;
    }

    #endregion
}
#endregion
