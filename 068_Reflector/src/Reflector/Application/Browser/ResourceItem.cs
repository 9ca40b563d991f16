/*
 * Shows an assembly resource as a browser tree node and lets the user view, save, copy or bookmark
 * it. An embedded resource whose name has the .resources extension is read as a container. Each of
 * its entries that holds raw bytes or a memory stream becomes a child ResourceItem linked back to
 * the container. Saving opens a file dialog whose filter and default extension come from the
 * resource name, then writes the resource bytes to the chosen file. View and save are enabled only
 * when ResourceExists finds the data, either embedded or as a file beside the module.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

using Reflector.CodeModel;

using IO = System.IO;

using ReflectorCustomDialog.FeatureReporting;

using Annotations;

#endregion

namespace Reflector.Application.Browser
{
    using Reflector.CodeModel.Memory;
    using Reflector.Application.Util;

    internal class ResourceItem : AssemblyBrowserItem
    {
        #region Public Properties

        public IResource Resource
        {
            get { return (IResource) this.Value; }
            set
            {
                this.Value = value;
                // A null resource skips the label and icon but is still prepared, and
                // AddChildNodes then finds no embedded resource and adds nothing.
                if ((this.Value != null))
                {
                    this.Text = value.Name;
                    this.ImageIndex = this.SelectedImageIndex = IconHelper.GetImageIndex(value);
                    IEmbeddedResource embeddedResource = value as IEmbeddedResource;
                    // An embedded resource without data gets a separate fixed image index in place
                    // of the one IconHelper chose.
                    if ((embeddedResource != null) && (embeddedResource.Value == null)) this.ImageIndex = this.SelectedImageIndex = 166;
                }
                // Unlike the placeholder-based items, preparing here adds the real child entries.
                this.PerformPrepareItem();
            }
        }

        public override String CommandBar
        {
            get { return CommandBarNames.ResourceCommandBar; }
        }
        #endregion

        #region Public Methods

        public override void Activate()
        {
            this.ViewResource();
        }

        public override void Write(IFormatter formatter, ILanguage language, ILanguageWriterConfiguration configuration)
        {
            ILanguageWriter writer = language.GetWriter(formatter, configuration);
            writer.WriteResource(this.Resource);
        }

        public override void Execute(string commandName)
        {
            switch (commandName)
            {
                case CommandNames.Copy:
                    CopyToClipboard(this.Resource.Name);
                    break;
                case CommandNames.SaveResource:
                    this.SaveResource();
                    break;
                case CommandNames.ViewResource:
                    this.ViewResource();
                    break;
                case CommandNames.ToggleBookmark:
                    this.ToggleBookmark();
                    break;
                default:
                    base.Execute(commandName);
                    break;
            }
        }

        public override bool QueryStatus(string commandName)
        {
            switch (commandName)
            {
                case CommandNames.Copy:
                case CommandNames.ToggleBookmark:
                    return true;

                case CommandNames.SaveResource:
                case CommandNames.ViewResource:
                    return ResourceExists();

                default:
                    return base.QueryStatus(commandName);
            }
        }
        #endregion

        #region Private Methods
        
        [FeatureUsage]
        public void ViewResource()
        {
            ReflectorUsageReporter.FeatureUsed((uint)ReflectorCustomDialog.FeatureReporting.Features.SelectAResource);

            this.ShowDisassembler();
        }

        [FeatureUsage]
        public void SaveResource()
        {
            ReflectorUsageReporter.FeatureUsed((uint)ReflectorCustomDialog.FeatureReporting.Features.SaveResource);

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = SaveFileStrings.ResourceTitle;
            String fileExtension = GetFileExtension(this.Resource.Name);
            
            // Builds a caption from the extension without its dot, in title case, followed by the
            // resource suffix. For example, ".PNG" becomes "Png". An extension of just "." gives
            // no caption.
            String captionSubstring = 
                fileExtension.Length > 1 ?
                    fileExtension.Substring(1, 1).ToUpper(CultureInfo.InvariantCulture) +
                        fileExtension.Substring(2).ToLower(CultureInfo.InvariantCulture) +
                        SaveFileStrings.ResourceSuffix
                : string.Empty;

            // Example: a resource named logo.png gives the extension .png, so the filter starts
            // with the Png caption, then .png, then the FileFilter text. A name without a dot
            // gives an empty extension, no caption and no default extension.
            dialog.Filter = captionSubstring + fileExtension + SaveFileStrings.FileFilter;
            dialog.FileName = this.Resource.Name;
            dialog.AddExtension = true;
            dialog.DefaultExt = fileExtension;
            // The result starts as None so that, when ShowDialog throws one of the caught
            // exceptions, the error is shown and the write below is skipped.
            DialogResult result = DialogResult.None;
            try
            {
                // The window manager service becomes the dialog's owner when it is an
                // IWin32Window; otherwise null is passed.
                result = dialog.ShowDialog(this.GetService(typeof(IWindowManager)) as IWin32Window);
            }
            catch (ArgumentException exception)
            {
                MessageBox.Show(null, exception.Message, StringTable.GetString(StringTable.SaveFile), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (InvalidOperationException exception)
            {
                MessageBox.Show(null, exception.Message, StringTable.GetString(StringTable.SaveFile), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            if (result == DialogResult.OK)
            {
                //get the bytes for the resource
                Byte[] resourceValue = new ResourceInformation(this.Resource).Value;

                //if the resource value is not null then write it
                if(resourceValue != null)
                {
                    // When the resource data comes back null, nothing is written, no file is
                    // created and no message is shown.
                    try
                    {
                        // OpenFile creates or overwrites the chosen file, and access or I/O
                        // failures are shown in a message box rather than escaping.
                        using (Stream file = dialog.OpenFile())
                        {
                            file.Write(resourceValue, 0, resourceValue.Length);
                        }
                    }
                    catch (UnauthorizedAccessException exception)
                    {
                        MessageBox.Show(null, exception.Message, StringTable.GetString(StringTable.SaveFile), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    catch (IOException exception)
                    {
                        MessageBox.Show(null, exception.Message, StringTable.GetString(StringTable.SaveFile), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text from the last dot onward, dot included, or an empty string when there
        /// is no dot. Example: Strings.en.resources gives .resources, and a name ending in a dot
        /// gives just the dot.
        /// </summary>
        private static string GetFileExtension(string resourceName)
        {
            string extension = string.Empty;
            int startIndex = resourceName.LastIndexOf('.');
            if (startIndex != -1) extension = resourceName.Substring(startIndex);
            return extension;
        }

        private bool ResourceExists()
        {
            // An embedded resource counts as present even when its Value is null.
            if (this.Resource is IEmbeddedResource) return true;

            IFileResource fileResource = this.Resource as IFileResource;
            if (fileResource != null)
            {
                // A file resource's Location is taken relative to the directory of the module's
                // file, or to the current directory when there is no module. Path.Combine keeps a
                // rooted Location unchanged.
                string path = (fileResource.Module == null) ? "" : Path.GetDirectoryName(fileResource.Module.Location);

                // Resolve relative file path
                path = Path.Combine(path, fileResource.Location);

                // Expand environment variables in the path
                path = Environment.ExpandEnvironmentVariables(path);
                return File.Exists(path);
            }

            // Any other kind of resource is reported as missing.
            return false;
        }

        #endregion

        #region Protected Methods

        protected override void OnPrepareItem(EventArgs e)
        {
            AddChildNodes();
        }

        protected override void OnExpandItem(EventArgs e)
        {
            // Expansion runs the child scan again before the base expansion step.
            this.AddChildNodes();
            base.OnExpandItem(e);
        }

        private void AddChildNodes()
        {
            IEmbeddedResource embeddedResource = this.Resource as IEmbeddedResource;
            // Only embedded resources can hold entries; any other resource gets no children.
            if (embeddedResource == null) return;

            String embeddedResourceName = embeddedResource.Name;
            // A non-null name must have the .resources extension, compared ignoring case after the
            // name passes through CreateValidCharPath, so that other embedded files such as images
            // are not parsed. A null name skips this check.
            if(embeddedResourceName != null && !Path.GetExtension(FileSystemUtils.CreateValidCharPath(embeddedResourceName)).Equals(FileExtensions.Resources, StringComparison.InvariantCultureIgnoreCase)) return;
            // With no data there is nothing to read.
            if (embeddedResource.Value == null) return;

            // The whole byte array is read through an in-memory stream.
            ResourceReader reader = new ResourceReader(new MemoryStream(embeddedResource.Value));

            foreach (Resource resource in reader)
            {
                ResourceItem node = new ResourceItem();
                // Entries whose value is a byte array or a MemoryStream become children, and
                // ToArray copies the stream's whole contents. Each child keeps the container as
                // its Parent and shares its Module, and entries with any other kind of value are
                // skipped.
                if (resource.Value is byte[])
                    node.Resource = new ResourceInEmbeddedResource()
                    {
                        Module = embeddedResource.Module,
                        Name = resource.Name,
                        Value = resource.Value as byte[],
                        Parent = embeddedResource
                    };
                else if (resource.Value is MemoryStream)
                    node.Resource = new ResourceInEmbeddedResource()
                    {
                        Module = embeddedResource.Module,
                        Name = resource.Name,
                        Value = (resource.Value as MemoryStream).ToArray(),
                        Parent = embeddedResource
                    };
                else
                    continue;

                this.Nodes.Add(node);
            }
        }

        #endregion
    }
}
