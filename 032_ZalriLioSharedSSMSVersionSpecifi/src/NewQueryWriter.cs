/*
 * Opens SSMS query windows and writes text into their editor buffer through the TextWriter API. A
 * new window is made by handing the shell's SQL file template and a naming wrapper around the
 * external files project to the script factory. An existing code window can instead be wrapped and
 * emptied first. While a writer exists, the buffer's undo manager is disabled, and only disposing
 * the writer turns undo back on, so each writer should be disposed when done. Text is appended
 * only through Write(string); Flush, Close and the other Write and WriteLine overloads shown here
 * throw NotSupportedException.
 */
using System;
using System.IO;
using EnvDTE80;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using Microsoft.VisualStudio.TextManager.Interop;
using OLE_Interop = Microsoft.VisualStudio.OLE.Interop;
using EnvDTE;
using System.Text;


namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class NewQueryWriter : TextWriter
    {
        /// <summary>
        /// Editor buffer of the wrapped query window. Every append, clear and dirty-flag change
        /// goes through it, and the constructor and Dispose both fetch its undo manager from it.
        /// </summary>
        private readonly IVsTextLines m_TextBuffer;

        /// <summary>
        /// Asks IVsShell for the shell's install directory and appends the relative path of the SQL
        /// file template to it. CreateNewScript receives this path, so a new window starts from
        /// that template's content.
        /// </summary>
        private static string GetTemplatePath(DTE2 application)
        {
            object @object;
            ((IVsShell) Util.ServiceProvider.GetService(application, typeof(IVsShell), typeof(IVsShell))).GetProperty(
                (int) __VSSPROPID.VSSPROPID_InstallDirectory,
                out @object);
            string shellFolder = (string) @object;
            return shellFolder + @"\SqlWorkbenchProjectItems\SQL\SQLFile.sql";
        }

        /// <summary>
        /// Creates a brand new query window and wraps it with deleteContents false. Whatever text
        /// the template puts into the new buffer stays, and later Write calls append after it.
        /// </summary>
        internal NewQueryWriter(DTE2 application, UIConnectionInfo connection, string scriptName, Control control, NameGenerationStrategy strategy)
            : this(CreateNewQueryWindow(application, connection, scriptName, control, strategy), false)
        {
        }

        /// <summary>
        /// Creates the new query window and returns the containing IVsCodeWindow
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="scriptName">Name of the script.</param>
        /// <param name="control">The control.</param>
        /// <param name="nameGenerationStrategy">The name generation strategy.</param>
        /// <returns>The newly created IVsCodeWindow</returns>
        /// <exception cref="InvalidOperationException">SSMS should have created a new query window</exception>
        private static IVsCodeWindow CreateNewQueryWindow(DTE2 application, UIConnectionInfo connection, string scriptName, Control control, NameGenerationStrategy nameGenerationStrategy)
        {
            // The external files project is wrapped below so that GenerateUniqueItemName follows
            // the chosen strategy, while AddItem is forwarded to this real project.
            IVsProject vsProject;
            ((IVsExternalFilesManager) Util.ServiceProvider.GetService(application, typeof(IVsExternalFilesManager), typeof(IVsExternalFilesManager))).GetExternalFilesProject(out vsProject);
            object obj;
            Control result;
            // The wrapper lives only for the CreateNewScript call. Disposing it releases its COM
            // reference to the external files project, so that reference is not used after this
            // block.
            using (var projectWithZalriLioNameGenerator = new ProjectWithZalriLioNameGenerator(vsProject, nameGenerationStrategy))
            {
                obj = ScriptFactory.Instance.CreateNewScript(GetTemplatePath(application), projectWithZalriLioNameGenerator, connection, null, scriptName);
                // A null result means no window was created. The exception leaves the using block,
                // so the wrapper is still disposed.
                if (obj == null) throw new InvalidOperationException("SSMS should have created a new query window");
            }
            // The object the factory returns is used both as a WinForms Control and as an
            // IVsCodeWindow; either cast throws InvalidCastException if it is not one.
            result = (Control) obj;
            ReportChildControls(result);
            
            if (control != null)
            {
                // The augmenting control is docked to the top edge. Add puts it at the end of the
                // collection, and SetChildIndex then moves it to index 1; since WinForms docks
                // children from the last index to the first, this index decides its place in the
                // layout.
                control.Dock = DockStyle.Top;
                result.Controls.Add(control);
                result.Controls.SetChildIndex(control, 1);
            }
            // The control added above lives in this same window's Controls, which is where
            // QueryWindowManager searches for it by type later.
            return (IVsCodeWindow) obj;
        }


        /// <summary>
        /// Wraps the buffer of an existing code window. Undo is switched off with Enable(0) before
        /// any change, so clearing and later writes happen with undo disabled until Dispose calls
        /// Enable(1). With deleteContents true, the whole buffer is emptied before any Write.
        /// </summary>
        internal NewQueryWriter(IVsCodeWindow codeWindow, bool deleteContents)
        {
            codeWindow.GetBuffer(out this.m_TextBuffer);

            OLE_Interop.IOleUndoManager undoManager;
            this.m_TextBuffer.GetUndoManager(out undoManager);
            undoManager.Enable(0);
            
            if (deleteContents)
            {
                // The buffer stays locked for the replace and is unlocked in finally even if
                // ReplaceLines throws.
                this.m_TextBuffer.LockBuffer();
                try
                {
                    int linecount;
                    this.m_TextBuffer.GetLineCount(out linecount);
                    --linecount;
                    int lineLength;
                    this.m_TextBuffer.GetLengthOfLine(linecount, out lineLength);
                    var replacedspan = new TextSpan[1];
                    // The replacement text is an empty BSTR. It is allocated in native memory and
                    // freed in the inner finally whether or not the replace succeeds.
                    var emptyText = System.Runtime.InteropServices.Marshal.StringToBSTR("");
                    try
                    {
                        this.m_TextBuffer.ReplaceLines(0, 0, linecount, lineLength, emptyText, 0, replacedspan);
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.FreeBSTR(emptyText);
                    }
                }
                finally
                {
                    this.m_TextBuffer.UnlockBuffer();
                }
            }
        }

        private static void ReportChildControls(Control parent)
        {
            var builder = new StringBuilder();
            foreach (Control control in parent.Controls)
            {
                var controlType = control.GetType();
                builder.AppendFormat("[{0}] {1}, {2}; ", parent.Controls.GetChildIndex(control), controlType, controlType.Assembly);
            }
            builder.Length -= 2;
        }
        
        /// <summary>
        /// Reports UTF-16 to TextWriter users. Text reaches the buffer as .NET strings through the
        /// edit point, so this class does no byte encoding.
        /// </summary>
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.Unicode; }
        }

        /// <summary>
        /// Reads or writes one bit, value 4, of the buffer's state flags, and keeps every other bit
        /// as it was read. For example, flags 5 read as true and setting false stores 1, while
        /// flags 1 with true stores 5. MarkAsSaved uses the setter with false.
        /// </summary>
        public bool Dirty
        {
            get
            {
                uint stateFlags;
                m_TextBuffer.GetStateFlags(out stateFlags);
                return 0 != (stateFlags & 4);
            }

            set
            {
                uint stateFlags;
                m_TextBuffer.GetStateFlags(out stateFlags);

                if (value)
                {
                    stateFlags = stateFlags | 4;
                }
                else
                {
                    // The unsigned literal keeps the mask as a uint, so only the bit with value 4
                    // is cleared.
                    stateFlags = stateFlags & ~4U;
                }
                m_TextBuffer.SetStateFlags(stateFlags);
            }
        }

        /// <summary>
        /// Writes a string value to the new query window, appended to the end.
        /// </summary>
        /// <param name="value">The string to write</param>
        public override void Write(string value)
        {
            m_TextBuffer.LockBuffer();
            try
            {
                int linecount;
                int linelen;
                object obj;
                m_TextBuffer.GetLineCount(out linecount);
                m_TextBuffer.GetLengthOfLine(linecount - 1, out linelen);
                m_TextBuffer.CreateEditPoint(linecount - 1, linelen, out obj);
                // The object from CreateEditPoint is cast to EnvDTE's EditPoint. Insert puts the
                // string there exactly as given, newlines included.
                var ep = (EditPoint) obj;
                ep.Insert(value);
            }
            finally
            {
                // Unlocking in finally keeps the buffer from staying locked when the insert
                // throws.
                m_TextBuffer.UnlockBuffer();
            }
        }

        /// <summary>
        /// Close is refused with this message. Disposal goes through Dispose(bool), which turns
        /// undo back on for the buffer.
        /// </summary>
        public override void Close()
        {
            throw new NotSupportedException("Please use Dispose instead");
        }

        /// <summary>
        /// Write inserts straight into the editor and keeps no pending text of its own, yet Flush
        /// still throws, so callers must not call it.
        /// </summary>
        public override void Flush()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This overload and the other Write and WriteLine overloads below throw, so all text, line
        /// breaks included, must be turned into a string and passed to Write(string).
        /// </summary>
        public override void Write(bool value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(char value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(char[] buffer)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(char[] buffer, int index, int count)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(decimal value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(double value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(float value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(int value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(long value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(object value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(string format, object arg0)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(string format, object arg0, object arg1)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(string format, object arg0, object arg1, object arg2)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(string format, params object[] arg)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(uint value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void Write(ulong value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine()
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(bool value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(char value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(char[] buffer)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(char[] buffer, int index, int count)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(decimal value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(double value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(float value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(int value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(long value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(object value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        /// <summary>
        /// WriteLine(string) is refused as well, so a line break has to be part of the string
        /// passed to Write.
        /// </summary>
        public override void WriteLine(string value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(string format, object arg0)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(string format, object arg0, object arg1)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(string format, params object[] arg)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(uint value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }

        public override void WriteLine(ulong value)
        {
            throw new NotSupportedException("Please use Write(string value) instead");
        }
        
        /// <summary>
        /// With disposing true, this turns the buffer's undo manager back on, ending the Enable(0)
        /// done in the constructor. A call with disposing false leaves undo disabled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OLE_Interop.IOleUndoManager undoManager;
                m_TextBuffer.GetUndoManager(out undoManager);
                undoManager.Enable(1);
            }
            base.Dispose(disposing);
        }
    }
}
