/*
 * Help anchor whose text comes from an embedded resource: setting ResourceName reads that manifest
 * resource of the calling assembly as text into HelpText and makes the control visible.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using App.Resources;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class ResourcefulHelpControl : InteractiveHelpAnchor
    {
        private string resourceName;

        [Category("Help Form")]
        public string ResourceName
        {
            get { return resourceName; }
            // A missing resource leaves HelpText and Visible unchanged. An exception is traced and
            // hides the control, except in design mode, where it stays visible.
            set
            {
                resourceName = value;
                Stream stream = null;
                try
                {
                    // The assembly whose code invoked this setter, so the resource must be
                    // embedded there.
                    Assembly assembly = Assembly.GetCallingAssembly();
                    stream = assembly.GetManifestResourceStream(value);
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            HelpText = reader.ReadToEnd();
                        }
                        Visible = true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format(StringTable2.TextAt26884Len70(), Name, ex.Message));
                    if (!DesignMode)
                        Visible = false;
                    else
                        Visible = true;
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can intercept text loaded from a resource before it reaches the
        /// base control.
        /// </summary>
        public new virtual string HelpText
        {
            set { base.HelpText = value; }
        }
    }
}
