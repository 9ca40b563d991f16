/*
 * Renders a grid cell holding a backup file as a status icon plus a localized message saying what
 * examining that file found, over the alternating row background. The static constructor loads the
 * icons once from images embedded in this assembly. Each RenderCell call then picks an icon and
 * replaces the cell value with message text before the base renderer draws it.
 */
using System.Drawing;
using System.Reflection;
using System.Text;

namespace ZalriLio.LogRescue.UI
{
	internal class BackupFileCellRenderer : AlternatingRowRenderer
	{
        static readonly System.Drawing.Image prefs16;
        static readonly System.Drawing.Image error16;
        static readonly System.Drawing.Image lock16;
        static readonly System.Drawing.Image examining16;

        /// <summary>
        /// Use a static to avoid race conditions while still being fast
        /// </summary>
        static readonly System.Drawing.Image nullImage;

        /// <summary>
        /// Runs once before first use, so every renderer instance shares the same cached icon
        /// images.
        /// </summary>
        static BackupFileCellRenderer()
        {
            ZalriLio.Windows.Forms.ImageCache imageCache = ZalriLio.Windows.Forms.ImageCache.GetImageCache(Assembly.GetAssembly(typeof(BackupFileCellRenderer)));
            prefs16 = imageCache["ZalriLio.LogRescue.UI.images.prefs_16.png"];
            error16 = imageCache["ZalriLio.LogRescue.UI.images.error_16.png"];
            lock16 = imageCache["ZalriLio.LogRescue.UI.images.lock_16.png"];
            examining16 = imageCache["ZalriLio.LogRescue.UI.images.srch_16.png"];
            nullImage = new System.Drawing.Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        public override void RenderCell(ZalriLio.LogRescue.Grid.LightweightGrid grid, ZalriLio.LogRescue.Grid.RowInfo rowInfo, System.Drawing.Graphics g, Rectangle bounds, bool highlightSelection, ZalriLio.LogRescue.Grid.GetCellEventArgs cellEvent, ZalriLio.LogRescue.Grid.GetCellInfoEventArgs cellInfoEvent)
		{
            // Cells whose value is null or not a BackupFile fall to the final else branch and show
            // the examining status.
            ZalriLio.LogRescue.Backup.BackupFile backupFile = cellEvent.Value as ZalriLio.LogRescue.Backup.BackupFile;
            // Every branch sets both Image and the cell value, so no icon or text carries over
            // from the cell this same instance drew before.
            if ((backupFile != null) && backupFile.IsExamined)
            {
                if (backupFile.IsSuccessfullyExamined)
                {
                    // Format checks run in order: MTF first, then SQB split by encryption, and
                    // anything else is reported as unsupported; a file that was examined but
                    // failed shows the access error instead.
                    if (backupFile.IsMTF)
                    {
                        this.Image = prefs16;
                        cellEvent.Value = Messages.GetString("MSG_MTFFILE");
                    }
                    else if (backupFile.IsSQB)
                    {
                        if (backupFile.IsEncrypted)
                        {
                            this.Image = lock16;
                            cellEvent.Value = Messages.GetString("MSG_ENCRYPTEDSQB");
                        }
                        else
                        {
                            this.Image = prefs16;
                            cellEvent.Value = Messages.GetString("MSG_PLAINSQB");
                        }
                    }
                    else
                    {
                        this.Image = error16;
                        cellEvent.Value = Messages.GetString("ERR_UNSUPPORTEDFILEFORMAT");
                    }
                }
                else
                {
                    this.Image = error16;
                    cellEvent.Value = Messages.GetString("ERR_CANNOTACCESSBACKUP");
                }
            }
            else
            {
                this.Image = examining16;
                cellEvent.Value = Messages.GetString("MSG_EXAMININGBACKUP");
            } 	
            // The base renderer draws the chosen icon and the replaced message text, not the
            // BackupFile itself.
            base.RenderCell(grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
        }
    }
}
