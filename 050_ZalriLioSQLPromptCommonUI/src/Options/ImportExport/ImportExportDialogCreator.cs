using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;

namespace ZalriLio.SQLPrompt.CommonUI.Options.ImportExport
{
    /// <summary>
    /// The options form's Export and Import buttons: one zip file holds the staged option groups
    /// (each as its options XML) and what the pages that keep settings of their own
    /// (<see cref="IZipExportableOptionsItem"/>) write. Import goes into the staged copy only, so
    /// nothing is saved until the form is accepted.
    /// </summary>
    internal sealed class ImportExportDialogCreator
    {
        private const string FileFilter = "Options files (*.zip)|*.zip";

        private readonly AllOptions _stagedOptions;
        private readonly IEnumerable<IOptionsItem> _items;

        public ImportExportDialogCreator(AllOptions stagedOptions, IEnumerable<IOptionsItem> items)
        {
            _stagedOptions = stagedOptions;
            _items = items;
        }

        public void ShowExportDialog()
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Export(dialog.FileName);
                }
            }
        }

        public void ShowImportDialog()
        {
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Import(dialog.FileName);
                }
            }
        }

        internal void Export(string fileName)
        {
            using (var zip = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
            {
                Write(zip, _stagedOptions.UI);
                Write(zip, _stagedOptions.Engine);
                Write(zip, _stagedOptions.Layout);
                Write(zip, _stagedOptions.TabHistory);

                foreach (var item in _items.OfType<IZipExportableOptionsItem>())
                {
                    item.ExportToZip(zip);
                }
            }
        }

        internal void Import(string fileName)
        {
            using (var zip = ZipFile.OpenRead(fileName))
            {
                // A group the file doesn't hold keeps its staged values.
                Read(zip, _stagedOptions.UI);
                Read(zip, _stagedOptions.Engine);
                Read(zip, _stagedOptions.Layout);
                Read(zip, _stagedOptions.TabHistory);

                foreach (var item in _items.OfType<IZipExportableOptionsItem>())
                {
                    item.ImportFromZip(zip);
                }
            }

            foreach (var item in _items)
            {
                item.RefreshData();
            }
        }

        private static void Write<T>(ZipArchive zip, T options) where T : OptionsBase
        {
            using (var writer = new StreamWriter(zip.CreateEntry(EntryName<T>()).Open()))
            {
                options.Serialize(writer);
            }
        }

        private static void Read<T>(ZipArchive zip, T staged) where T : OptionsBase
        {
            var entry = zip.GetEntry(EntryName<T>());
            if (entry == null)
            {
                return;
            }

            using (var reader = new StreamReader(entry.Open()))
            {
                OptionsMapper.Map(OptionsBase.ReadOptions<T>(reader), staged);
            }
        }

        // One entry per group, named after the group's options class (the root element its XML has).
        private static string EntryName<T>() => typeof(T).Name + ".xml";
    }
}
