/*
 * Manages formatting styles from two sources: read-only styles embedded as serialized resources,
 * and user styles stored as .sqlpromptstylev2 files in FormattingStylesFolder. A lookup by name
 * checks embedded styles first, and embedded styles are deserialized once and then cached, sorted
 * by name. User files are read through DiskSerialiser and upgraded, and a style's Name is reset to
 * its file name when the two disagree; files that fail to load are skipped. Save, delete and
 * rename ignore embedded styles, and a rename saves under the new name before deleting the old
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using Format.Engine.Formatting.Options;
using Format.Engine.Loader.Disk;
using ZalriLio.SqlPrompt.Metadata.IO;

namespace Format.Engine.Loader
{
    public class StylesManager
    {
        /// <summary>
        /// All disk access goes through this field, so a fake such as MockDiskManager can stand in
        /// for the file system.
        /// </summary>
        private readonly IDiskManager m_DiskManager;
        private readonly DiskSerialiser m_Serialiser;
        /// <summary>
        /// Null until GetEmbeddedStyles first runs. After that it holds the sorted list for the
        /// life of the instance.
        /// </summary>
        private IList<LayoutOptions> m_EmbeddedStyles;

        /// <summary>
        /// A folder assigned after construction is only created when user styles are next listed.
        /// </summary>
        public string FormattingStylesFolder { get; set; }

        public StylesManager(string formattingStylesFolder)
            : this(formattingStylesFolder, new FileSystemDiskManager())
        {
        }

        /// <summary>
        /// Creates the styles folder at construction if it is missing.
        /// </summary>
        internal StylesManager(string formattingStylesFolder, IDiskManager diskManager)
        {
            FormattingStylesFolder = formattingStylesFolder;
            m_DiskManager = diskManager;
            m_Serialiser = new DiskSerialiser(m_DiskManager);
            EnsureV2StyleFolderExists();
        }

        public void SaveStyle(LayoutOptions layoutOptions)
        {
            if (layoutOptions.IsEmbeddedStyle) return;

            // The file name is taken from the style's Name through GetFilePathForStyle.
            m_Serialiser.WriteToFile(GetFilePathForStyle(layoutOptions), layoutOptions);
        }

        public void DeleteStyle(LayoutOptions layoutOptions)
        {
            if (layoutOptions.IsEmbeddedStyle) return;

            // Loads every user style and takes the file of the first one whose Name matches. With
            // no match the path is null, and nothing is deleted.
            var filePath = GetExistingFilePathForStyle(layoutOptions);
            if (!String.IsNullOrEmpty(filePath))
            {
                m_DiskManager.File.Delete(filePath);
            }
        }

        public void DeleteStyleFile(string styleName)
        {
            // Unlike DeleteStyle, this builds the path straight from the name and loads nothing.
            var filePath = GetFilePathForStyle(styleName);
            if (m_DiskManager.File.Exists(filePath))
            {
                m_DiskManager.File.Delete(filePath);
            }
        }

        public LayoutOptions GetStyle(string name)
        {
            var embeddedStyle = GetEmbeddedStyle(name);
            // An embedded style hides a user style of the same name.
            return embeddedStyle ?? GetUserStyle(name);
        }

        /// <summary>
        /// Load a custom created style
        /// </summary>
        public LayoutOptions GetUserStyle(string name)
        {
            var stylePath = GetFilePathForStyle(name);
            // Null when there is no file or when Load fails.
            return m_DiskManager.File.Exists(stylePath) ? Load(stylePath) : null;
        }

        /// <summary>    
        /// Get an embedded style by name
        /// </summary>
        public LayoutOptions GetEmbeddedStyle(string name)
        {
            return GetEmbeddedStyles().FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Get a list of all user and embedded styles
        /// </summary>
        public IEnumerable<LayoutOptions> GetStyles()
        {
            // Union lists user styles first and drops later entries that LayoutOptions' default
            // equality treats as duplicates.
            return GetUserStyles().Union(GetEmbeddedStyles());
        }

        /// <summary>
        /// Load all user created styles
        /// </summary>
        public IList<LayoutOptions> GetUserStyles()
        {
            // Every file is read and upgraded on each call; nothing here is cached.
            return GetUserStylesInternal().Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Get a listing of all embedded styles
        /// </summary>
        public IEnumerable<LayoutOptions> GetEmbeddedStyles()
        {
            //This is cached because it's only accessed via the UI, and it is a resource but it ends up being deserialized each time I see it
            return m_EmbeddedStyles ??
                   (m_EmbeddedStyles = GetEmbeddedStylesInternal().OrderBy(x => x.Name).ToList());
        }

        /// <summary>
        /// Clone an existing style
        /// </summary>
        public LayoutOptions CloneStyle(string newName, LayoutOptions basedOn)
        {
            var layoutOptions = basedOn.Clone();
            layoutOptions.Name = newName;
            // Clearing the flag lets SaveStyle write the copy, so cloning an embedded style yields
            // an editable user style.
            layoutOptions.IsEmbeddedStyle = false;
            SaveStyle(layoutOptions);
            return layoutOptions;
        }

        /// <summary>
        /// Change the name of a style
        /// </summary>
        public void RenameStyle(string newName, LayoutOptions layoutOptions)
        {
            if (layoutOptions.IsEmbeddedStyle) return;
            // The comparison is case-sensitive, so a change of case alone still goes through clone
            // and delete.
            if (layoutOptions.Name.Equals(newName, StringComparison.InvariantCulture)) return;

            //Clone
            CloneStyle(newName, layoutOptions);

            //Delete the old style
            DeleteStyle(layoutOptions);
        }

        private IEnumerable<KeyValuePair<string, LayoutOptions>> GetUserStylesInternal()
        {
            // This is an iterator: the folder check, the listing and the loads all run again on
            // every enumeration.
            string[] filePaths;

            try
            {
                EnsureV2StyleFolderExists();
                filePaths = m_DiskManager.Directory.GetFiles(FormattingStylesFolder, "*.sqlpromptstylev2",
                                                       SearchOption.TopDirectoryOnly);
            }
            catch
            {
                // Any failure while creating the folder or listing files ends the sequence empty
                // instead of throwing.
                yield break; // something happened, we didn't load anything because we didn't know about it
            }

            // The loop sits outside the try because C# forbids yield return inside a try that has
            // a catch. Failures of single files are handled by Load returning null.
            foreach (var filePath in filePaths)
            {
                // If a style fails to load, just skip that style
                var style = Load(filePath);
                if (style == null) continue;

                yield return new KeyValuePair<string, LayoutOptions>(filePath, style);
            }
        }

        public void EnsureV2StyleFolderExists()
        {
            if (!m_DiskManager.Directory.Exists(FormattingStylesFolder))
            {
                m_DiskManager.Directory.CreateDirectory(FormattingStylesFolder);
            }
        }

        private LayoutOptions Load(string filePath)
        {
            try
            {
                // A null result or any exception from reading, upgrading or the name check gives
                // null.
                var layoutOptions = m_Serialiser.ReadFromFile(filePath);
                if (layoutOptions != null)
                {
                    var upgrader = new LayoutOptionsUpgrader();
                    upgrader.DoUpgrade(layoutOptions);

                    RenameStyleIfFileNameHasChanged(filePath, layoutOptions);

                    return layoutOptions;
                }
            }
            catch
            {
                return null;
            }

            // Something went wrong
            return null;
        }

        private void RenameStyleIfFileNameHasChanged(string filePath, LayoutOptions layoutOptions)
        {
            // Example: a file Compact.sqlpromptstylev2 holds a style named Wide. If sanitizing
            // leaves Wide unchanged, the two names differ and Name becomes Compact. Case is
            // ignored, so a file compact holding Compact keeps the name Compact.
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            var saveFileName = Path.GetFileNameWithoutExtension(GetFilePathForStyle(layoutOptions));
            if (!String.Equals(fileName, saveFileName, StringComparison.CurrentCultureIgnoreCase))
            {
                layoutOptions.Name = fileName;
            }
        }

        private static IEnumerable<LayoutOptions> GetEmbeddedStylesInternal()
        {
            // createIfNotExists is true and tryParents is false, so only the invariant-culture
            // resource set is loaded.
            var resourceSet = EmbeddedStyles.ResourceManager.GetResourceSet(
                System.Globalization.CultureInfo.InvariantCulture,
                true,
                false);

            // Each resource value is read as the UTF-8 bytes of one serialized style.
            var embeddedStyles = resourceSet.OfType<System.Collections.DictionaryEntry>().
                Select(x => x.Value as byte[]);

            var upgrader = new LayoutOptionsUpgrader();

            foreach (var style in embeddedStyles)
            {
                var serialisedObj = System.Text.Encoding.UTF8.GetString(style);
                var layoutOptions = ReadFromString(serialisedObj);
                upgrader.DoUpgrade(layoutOptions);

                // The flag is set after the upgrade, and it makes SaveStyle, DeleteStyle and
                // RenameStyle leave these styles alone.
                layoutOptions.IsEmbeddedStyle = true;

                yield return layoutOptions;
            }
        }

        public static LayoutOptions ReadFromString(string serialisedObj)
        {
            var serialiser = new DataContractSerializer(typeof(LayoutOptions));

            using(var memory = new MemoryStream())
            {
                // StreamWriter encodes as UTF-8 by default, and the stream is rewound so
                // DataContractSerializer reads from the start. The as-cast yields null for any
                // other object type.
                var writer = new StreamWriter(memory);
                writer.Write(serialisedObj);
                writer.Flush();
                memory.Position = 0;

                return serialiser.ReadObject(memory) as LayoutOptions;
            }
        }

        private string GetExistingFilePathForStyle(LayoutOptions layoutOptions)
        {
            var filePathPlusStyle = GetUserStylesInternal();
            // The default pair's Key is null when no loaded style has that name.
            return filePathPlusStyle.FirstOrDefault(x => x.Value.Name == layoutOptions.Name).Key;
        }

        public string GetFilePathForStyle(LayoutOptions layoutOptions)
        {
            return GetFilePathForStyle(layoutOptions.Name);
        }

        /// <summary>
        /// Example: a style named Compact maps to FormattingStylesFolder combined with
        /// Compact.sqlpromptstylev2, with the name first passed through FileUtils.SanitizeFileName.
        /// </summary>
        public string GetFilePathForStyle(string styleName)
        {
            var fileName = FileUtils.SanitizeFileName(styleName);
            return Path.Combine(FormattingStylesFolder, fileName + ".sqlpromptstylev2");
        }
    }
}
