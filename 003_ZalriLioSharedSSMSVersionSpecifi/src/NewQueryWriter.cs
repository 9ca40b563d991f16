/*
 * Writes generated text into an SSMS query window through the TextWriter interface. The window is
 * either created here from the SQLFile.sql template with a connection, script name and naming
 * strategy, optionally with an extra control docked on top, or an existing code window is wrapped
 * and optionally emptied first. Both paths end in the constructor that fetches the text buffer and
 * turns its undo manager off, which Dispose turns back on. Only Write(string) works: it appends at
 * the end of the buffer, while every other Write, every WriteLine, Flush and Close throw
 * NotSupportedException.
 */
using System;
using System.IO;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Windows.Forms;
using System.Text;
using ZalriLio.Shared.Utils;
using EnvDTE;
using EnvDTE80;
using System.Runtime.InteropServices;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class NewQueryWriter : TextWriter
    {
        /// <summary>
        /// Text buffer of the wrapped code window, set once in the constructor; Write, Dirty and
        /// Dispose all act on it.
        /// </summary>
        readonly IVsTextLines m_TextBuffer;

        /// <summary>
        /// Appends the relative SQLFile.sql path to the shell's installation directory. For
        /// example, C:\Tools gives C:\Tools\SqlWorkbenchProjectItems\SQL\SQLFile.sql, which
        /// CreateNewScript uses as the template.
        /// </summary>
        static string GetTemplatePath(DTE2 application)
        {
            object userPath;
            var vsShell = (IVsShell)ServiceProvider.GetService(application, typeof(IVsShell), typeof(IVsShell));
            vsShell.GetProperty((int)__VSSPROPID.VSSPROPID_InstallDirectory, out userPath);

            string templatePath = (string)userPath + @"\SqlWorkbenchProjectItems\SQL\SQLFile.sql";
            return templatePath;
        }


        /// <summary>
        /// Creates a new query window and wraps it with deleteContents false, so whatever the new
        /// script starts with is kept.
        /// </summary>
        internal NewQueryWriter(DTE2 application, UIConnectionInfo connection, string scriptName, Control control, NameGenerationStrategy strategy)
            : this(CreateNewQueryWindow(application, connection, scriptName, control, strategy), false)
        { }

        /// <summary>
        /// Creates the script in the shell's external files project. That project is wrapped in
        /// ProjectWithZalriLioNameGenerator with the given strategy only for the CreateNewScript
        /// call and disposed once the window exists. Aver.NotNull checks that a window came back
        /// before it is cast.
        /// </summary>
        static IVsCodeWindow CreateNewQueryWindow(DTE2 application, UIConnectionInfo connection, string scriptName, Control control, NameGenerationStrategy nameGenerationStrategy)
        {
            var extFilesManager = (IVsExternalFilesManager) ServiceProvider.GetService(application, typeof(IVsExternalFilesManager), typeof(IVsExternalFilesManager));
            IVsProject project;
            extFilesManager.GetExternalFilesProject(out project);

            object codeWindow;
            using (var projectWithZalriLioNameGenerator = new ProjectWithZalriLioNameGenerator(project, nameGenerationStrategy))
            {
                ScriptFactory factory = ScriptFactory.Instance;
                codeWindow = factory.CreateNewScript(GetTemplatePath(application), projectWithZalriLioNameGenerator, connection, null, scriptName);
                Aver.NotNull(codeWindow, "SSMS should have created a new query window");
            }

            // The same returned object is used as a WinForms Control to host the extra control
            // and, at the end, as IVsCodeWindow for the buffer.
            Control codeWindowControl = (Control)codeWindow;
            ReportChildControls(codeWindowControl);

            // An optional control is docked to the top and moved to child index 1 among the
            // window's controls; with no control, the window is left as created.
            if (control != null)
            {
                control.Dock = DockStyle.Top;
                codeWindowControl.Controls.Add(control);
                codeWindowControl.Controls.SetChildIndex(control, 1);
            }
            return (IVsCodeWindow)codeWindow;
        }

        /// <summary>
        /// Wraps an existing code window. Undo is switched off before any change, so the clearing
        /// below and all later writes add no undo steps until Dispose turns undo back on.
        /// </summary>
        internal NewQueryWriter(IVsCodeWindow codeWindow, bool deleteContents)
        {
            codeWindow.GetBuffer(out m_TextBuffer);

            IOleUndoManager undoManager;
            m_TextBuffer.GetUndoManager(out undoManager);
            undoManager.Enable(0);

            if (deleteContents)
            {
                // The buffer lock and the BSTR are each released in a finally block, even if
                // reading lengths or replacing text throws.
                m_TextBuffer.LockBuffer();
                try
                {
                    int numLines;
                    m_TextBuffer.GetLineCount(out numLines);
                    // Converts the line count to the index of the last line. With 3 lines and a
                    // last line of 5 characters, the span replaced is (0,0) to (2,5), which
                    // empties the whole buffer.
                    numLines--;
                    int lengthInLastLine;
                    m_TextBuffer.GetLengthOfLine(numLines, out lengthInLastLine);
                    TextSpan[] textSpan = new TextSpan[1];
                    IntPtr emptyText = Marshal.StringToBSTR("");
                    try
                    {
                        m_TextBuffer.ReplaceLines(0, 0, numLines, lengthInLastLine, emptyText, 0, textSpan);
                    }
                    finally
                    {
                        Marshal.FreeBSTR(emptyText);
                    }
                }
                finally
                {
                    m_TextBuffer.UnlockBuffer();
                }
            }
        }

        /// <summary>
        /// Lists each child control as "[index] type, assembly; " and then trims the final
        /// two-character separator.
        /// </summary>
        private static void ReportChildControls(Control parent)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Control control in parent.Controls)
            {
                Type controlType = control.GetType();
                sb.AppendFormat("[{0}] {1}, {2}; ", parent.Controls.GetChildIndex(control), controlType, controlType.Assembly);
            }
            sb.Length -= 2;
        }

        /// <summary>
        /// Reports UTF-16 to TextWriter callers; Write hands strings to the buffer without encoding
        /// them to bytes.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Encoding.Unicode; }
        }

        /// <summary>
        /// Exposes the buffer's BSF_MODIFIED state flag. The setter reads the current flags and
        /// sets or clears only that bit, so the other state flags are kept.
        /// </summary>
        public bool Dirty
        {
            get
            {
                uint flags;
                m_TextBuffer.GetStateFlags(out flags);
                bool dirty = ((flags & (uint)BUFFERSTATEFLAGS.BSF_MODIFIED) != 0);
                return dirty;
            }
            set
            {
                uint flags;
                m_TextBuffer.GetStateFlags(out flags);
                if (value) flags |= (uint)BUFFERSTATEFLAGS.BSF_MODIFIED;
                else flags &= ~(uint)BUFFERSTATEFLAGS.BSF_MODIFIED;
                m_TextBuffer.SetStateFlags(flags);
            }
        }

        /// <summary>
        /// Each call locks the buffer, finds the end of the last line and inserts there through an
        /// EnvDTE EditPoint, so text is always appended after the existing content. The lock is
        /// released even if the insert throws.
        /// </summary>
        public override void Write(string value)
        {
            m_TextBuffer.LockBuffer();
            try
            {
                IVsTextLines captureBuffer = m_TextBuffer;

                int numLines;
                captureBuffer.GetLineCount(out numLines);
                int lengthInLastLine;
                captureBuffer.GetLengthOfLine(numLines - 1, out lengthInLastLine);
                object editPointO;
                captureBuffer.CreateEditPoint(numLines - 1, lengthInLastLine, out editPointO);
                EditPoint point = (EditPoint)editPointO;

                point.Insert(value);
            }
            finally
            {
                m_TextBuffer.UnlockBuffer();
            }
        }

        /// <summary>
        /// TextWriter's Close would call Dispose(true); here it throws, so undo is turned back on
        /// only through Dispose.
        /// </summary>
        public override void Close()
        {
            throw new NotSupportedException("Please use Dispose instead");
        }

        /// <summary>
        /// Flush throws too; each Write inserts into the buffer at once, so nothing is held back to
        /// flush.
        /// </summary>
        public override void Flush()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This and every other non-string Write overload throw, so callers must format values into
        /// a string before calling Write(string).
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

        /// <summary>
        /// Every form of WriteLine throws, so line breaks must be part of the string given to
        /// Write.
        /// </summary>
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
        /// Even WriteLine(string) throws; put the line break into the text passed to Write instead.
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
        /// When disposing, turns back on the undo manager that the constructor disabled. Edits made
        /// while it was off were not recorded, but later user edits are.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IOleUndoManager undoManager;
                m_TextBuffer.GetUndoManager(out undoManager);
                undoManager.Enable(1);
            }
            base.Dispose(disposing);
        }
    }
}
