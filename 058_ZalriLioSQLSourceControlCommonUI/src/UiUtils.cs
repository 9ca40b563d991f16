/*
 * Maps comparison change types, history entries, warning severities and database object types to
 * the colours, 16x16 images, icons and text shown in the UI. It also copies text to the clipboard
 * and flattens a partly transparent image onto a solid background colour. The image and icon
 * lookups are reached through Memoizer fields, each built from a private switch-based mapper, and
 * callers use the public-facing wrappers rather than the mappers. History entries go through
 * ToChangeType, which turns a BasicHistoryChangeType and a data-file flag into a ChangeType that
 * then picks the image or the fallback description. Every switch throws
 * ArgumentOutOfRangeException on an unlisted value, except GetProcessedNameForObject, which
 * returns the name unchanged.
 */
using ZalriLio.SharedSSMS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Conversions;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Vcs.Common.Resources;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    public static class UiUtils
    {
        /// <summary>
        /// Used only by CopyToClipboard, to record clipboard failures that are otherwise swallowed.
        /// </summary>
        private static readonly ILogger s_Logger = LogManager.GetLogger(typeof(UiUtils));

        /// <summary>
        /// CopyFrom and Renamed map to the same ChangeType as Created in ToChangeType, so without
        /// these entries GetDescription could not tell them apart; here they get their own text
        /// instead of the ChangeType name.
        /// </summary>
        private static readonly IDictionary<BasicHistoryChangeType, string> s_ExtraChangeTypeDescriptions =
            new Dictionary<BasicHistoryChangeType, string>
            {
                {BasicHistoryChangeType.CopyFrom, SourceControlStrings.CopyFromFolder},
                {BasicHistoryChangeType.Renamed, SourceControlStrings.Rename}
            };

        // memoized access to the underlying stateless functions
        private static readonly Memoizer<ChangeType, Image> s_ImageForChangeTypeMemoized =
            new Memoizer<ChangeType, Image>(GetImageForChangeTypeInternal);
        /// <summary>
        /// Holds results typed as Image although the mapper returns Bitmap, so callers of the image
        /// lookup cannot call GetHicon on them without casting.
        /// </summary>
        private static readonly Memoizer<WarningSeverity, Image> s_ImageForWarningSeverityMemoized =
            new Memoizer<WarningSeverity, Image>(GetImageForWarningSeverityInternal);
        /// <summary>
        /// Each value comes from GetIconForWarningSeverityInternal, which builds an icon from a
        /// freshly requested bitmap rather than from the image memoizer above.
        /// </summary>
        private static readonly Memoizer<WarningSeverity, Icon> s_IconForWarningSeverityMemoized =
            new Memoizer<WarningSeverity, Icon>(GetIconForWarningSeverityInternal);
        private static readonly Memoizer<PresentableObjectType, Image> s_GetImageForPresentableObjectTypeMemoized =
            new Memoizer<PresentableObjectType, Image>(GetImageForPresentableObjectTypeInternal);

        /// <summary>
        /// Only a change made in both the scripts folder and the database is red; every other
        /// listed type is black. A new ChangeType must be added here or it throws
        /// ArgumentOutOfRangeException when coloured.
        /// </summary>
        internal static Color GetColourForChangeType(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.ChangedInScriptsFolderAndDatabase:
                    return Color.Red;
                case ChangeType.ExistsOnlyInDatabase:
                case ChangeType.ChangedOnlyInDatabase:
                case ChangeType.ExistsOnlyInScriptsFolder:
                case ChangeType.IgnoredFilteringConfigNew:
                case ChangeType.IgnoredFilteringConfigEdited:
                case ChangeType.FilteringConfigCreatedAutomatically:
                case ChangeType.CompareConfigAutomaticChanges:
                case ChangeType.MigrationScriptNewButNotRun:
                case ChangeType.MigrationScriptChangedButNotRun:
                case ChangeType.MigrationScriptDeletedButNotRun:
                case ChangeType.MigrationScriptNewAndAlreadyRun:
                case ChangeType.MigrationScriptNewButDifferentNumber:
                case ChangeType.MigrationScriptChangedAndAlreadyRun:
                case ChangeType.MigrationScriptDeletedButAlreadyRun:
                case ChangeType.PrePostScriptNew:
                case ChangeType.PrePostScriptChanged:
                case ChangeType.PrePostScriptDeleted:
                case ChangeType.DataFileNew:
                case ChangeType.DataFileChanged:
                case ChangeType.DataFileDeleted:
                case ChangeType.ChangedInScriptsFolderAndDatabaseButIdenticalAfterScriptExecution:
                case ChangeType.DataFileChangedInScriptsFolderAndDatabase:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException("changeType");
            }
        }

        /// <summary>
        /// Example: Renamed with isDataChange false becomes ExistsOnlyInDatabase, which gives the
        /// New16x16 image; with isDataChange true it becomes DataFileNew and gives DataNew16x16.
        /// </summary>
        internal static Image GetImageFor(BasicHistoryChangeType basicChangeType, bool isDataChange)
        {
            return GetImageForChangeType(ToChangeType(basicChangeType, isDataChange));
        }

        /// <summary>
        /// Recasts history terms as comparison outcomes: Modified becomes a change, Deleted becomes
        /// an object found only in the scripts folder, and Created, CopyFrom and Renamed all become
        /// a new object. The data flag picks the DataFile variant of each.
        /// </summary>
        private static ChangeType ToChangeType(BasicHistoryChangeType basicChangeType, bool isDataChange)
        {
            switch (basicChangeType)
            {
                case BasicHistoryChangeType.Modified:
                    return isDataChange ? ChangeType.DataFileChanged : ChangeType.ChangedOnlyInDatabase;
                case BasicHistoryChangeType.Deleted:
                    return isDataChange ? ChangeType.DataFileDeleted : ChangeType.ExistsOnlyInScriptsFolder;
                case BasicHistoryChangeType.Created:
                case BasicHistoryChangeType.CopyFrom:
                case BasicHistoryChangeType.Renamed:
                    return isDataChange ? ChangeType.DataFileNew : ChangeType.ExistsOnlyInDatabase;
                default:
                    throw new ArgumentOutOfRangeException("basicChangeType");
            }
        }

        /// <summary>
        /// Splits the path on both separator characters and compares only the first segment with
        /// the data files folder, using the ordinal, case-sensitive string.Equals. Example: a path
        /// made of that folder name, a separator and a file name returns true, while "Tables\x.sql"
        /// returns false. A path that starts with a separator has an empty first segment and
        /// returns false. Split always yields at least one element, so First does not throw on an
        /// empty path.
        /// </summary>
        public static bool IsDataChange(this HistoryChange historyChange)
        {
            string[] pathSegments = historyChange.RelativePathFromFolder.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string dataFilesSegment = CompareScriptFolderStructure.DataFilesFolder;
            return pathSegments.First().Equals(dataFilesSegment);
        }

        /// <summary>
        /// Example: a Modified, non-data change with no VCS text gives the name of
        /// ChangedOnlyInDatabase. A Renamed change whose VcsSpecificDescription is "x" gives the
        /// Rename string followed by " (x)". A null or empty VCS text adds nothing, not empty
        /// parentheses.
        /// </summary>
        public static string GetDescription(this HistoryChange historyChange)
        {
            BasicHistoryChangeType basicType = historyChange.BasicType;
            string baseDescription = s_ExtraChangeTypeDescriptions.ContainsKey(basicType) ? 
                s_ExtraChangeTypeDescriptions[basicType] : ToChangeType(basicType, historyChange.IsDataChange()).GetNameFor();
            string optionalVcsDetails = String.IsNullOrEmpty(historyChange.VcsSpecificDescription)
                                  ? "" : " (" + historyChange.VcsSpecificDescription + ")";
            return baseDescription + optionalVcsDetails;
        }

        /// <summary>
        /// Goes through the memoizer, so repeated calls for one ChangeType are answered by it
        /// instead of rerunning the switch below.
        /// </summary>
        internal static Image GetImageForChangeType(ChangeType changeType)
        {
            return s_ImageForChangeTypeMemoized.Get(changeType);
        }

        /// <summary>
        /// Several types share an image. All three conflict values use Conflict16x16, and both
        /// automatic-config values use CompareConfigEdit16x16. Pre/post script values reuse the
        /// migration-script images. Any new ChangeType must be added here as well as in
        /// GetColourForChangeType.
        /// </summary>
        private static Image GetImageForChangeTypeInternal(ChangeType changeType)
        {
            switch (changeType)
            {
                case ChangeType.ExistsOnlyInDatabase:
                    return UiArtwork.New16x16;
                case ChangeType.ChangedOnlyInDatabase:
                    return UiArtwork.Edit16x16;
                case ChangeType.ExistsOnlyInScriptsFolder:
                    return UiArtwork.Drop16x16;
                case ChangeType.IgnoredFilteringConfigNew:
                    return UiArtwork.FilteringConfigNew16x16;
                case ChangeType.IgnoredFilteringConfigEdited:
                    return UiArtwork.FilteringConfigEdit16x16;
                case ChangeType.FilteringConfigCreatedAutomatically:
                    return UiArtwork.CompareConfigEdit16x16;
                case ChangeType.CompareConfigAutomaticChanges:
                    return UiArtwork.CompareConfigEdit16x16;
                case ChangeType.MigrationScriptNewButNotRun:
                    return UiArtwork.MigrationScriptNew16x16;
                case ChangeType.MigrationScriptChangedButNotRun:
                    return UiArtwork.MigrationScriptEdit16x16;
                case ChangeType.MigrationScriptDeletedButNotRun:
                    return UiArtwork.MigrationScriptDelete16x16;
                // An already-run new migration script shows the edit image, not the new image used
                // for one that has not run.
                case ChangeType.MigrationScriptNewAndAlreadyRun:
                    return UiArtwork.MigrationScriptEdit16x16;
                case ChangeType.MigrationScriptNewButDifferentNumber:
                    return UiArtwork.MigrationScriptNew16x16;
                case ChangeType.MigrationScriptChangedAndAlreadyRun:
                    return UiArtwork.MigrationScriptEdit16x16;
                case ChangeType.MigrationScriptDeletedButAlreadyRun:
                    return UiArtwork.MigrationScriptDelete16x16;
                case ChangeType.PrePostScriptNew:
                    return UiArtwork.MigrationScriptNew16x16;
                case ChangeType.PrePostScriptChanged:
                    return UiArtwork.MigrationScriptEdit16x16;
                case ChangeType.PrePostScriptDeleted:
                    return UiArtwork.MigrationScriptDelete16x16;
                case ChangeType.DataFileNew:
                    return UiArtwork.DataNew16x16;
                case ChangeType.DataFileChanged:
                    return UiArtwork.DataEdit16x16;
                case ChangeType.DataFileDeleted:
                    return UiArtwork.DataRemoval16x16;
                case ChangeType.ChangedInScriptsFolderAndDatabase:
                    return UiArtwork.Conflict16x16;
                case ChangeType.ChangedInScriptsFolderAndDatabaseButIdenticalAfterScriptExecution:
                    return UiArtwork.Conflict16x16;
                case ChangeType.DataFileChangedInScriptsFolderAndDatabase:
                    return UiArtwork.Conflict16x16;
                default:
                    throw new ArgumentOutOfRangeException("changeType");
            }
        }

        /// <summary>
        /// Returns the memoized Bitmap from GetImageForWarningSeverityInternal, typed as Image.
        /// </summary>
        internal static Image GetImageForWarningSeverity(WarningSeverity warningSeverity)
        {
            return s_ImageForWarningSeverityMemoized.Get(warningSeverity);
        }

        /// <summary>
        /// Returns the memoized Icon built by GetIconForWarningSeverityInternal.
        /// </summary>
        internal static Icon GetIconForWarningSeverity(WarningSeverity warningSeverity)
        {
            return s_IconForWarningSeverityMemoized.Get(warningSeverity);
        }

        /// <summary>
        /// Converts the severity bitmap to a native icon handle and wraps it with Icon.FromHandle.
        /// The bitmap is disposed as soon as the handle exists, because the returned Icon is built
        /// from the handle, not from the bitmap.
        /// </summary>
        private static Icon GetIconForWarningSeverityInternal(WarningSeverity warningSeverity)
        {
            using (var imageForWarningSeverity = GetImageForWarningSeverityInternal(warningSeverity))
            {
                return Icon.FromHandle(imageForWarningSeverity.GetHicon());
            }
        }

        /// <summary>
        /// Returns Bitmap rather than Image so that the icon path can call GetHicon directly; only
        /// the four listed severities are accepted.
        /// </summary>
        private static Bitmap GetImageForWarningSeverityInternal(WarningSeverity warningSeverity)
        {
            switch (warningSeverity)
            {
                case WarningSeverity.Information:
                    return UiArtwork.WarningSeverity_Information16x16;
                case WarningSeverity.Low:
                    return UiArtwork.WarningSeverity_Low16x16;
                case WarningSeverity.Medium:
                    return UiArtwork.WarningSeverity_Medium16x16;
                case WarningSeverity.High:
                    return UiArtwork.WarningSeverity_High16x16;
                default:
                    throw new ArgumentOutOfRangeException("warningSeverity");
            }
        }

        /// <summary>
        /// Goes through the memoizer, so repeated calls for one object type are answered by it
        /// instead of rerunning the switch below.
        /// </summary>
        internal static Image GetImageForPresentableObjectType(PresentableObjectType presentableObjectType)
        {
            return s_GetImageForPresentableObjectTypeMemoized.Get(presentableObjectType);
        }

        /// <summary>
        /// Many object types share an image: the three function kinds, both role kinds, and the
        /// three user-defined type kinds. Unknown, CLR procedures and grouping nodes such as Tables
        /// or Programmability fall back to Default16x16, and History is drawn as a table.
        /// </summary>
        private static Image GetImageForPresentableObjectTypeInternal(PresentableObjectType presentableObjectType)
        {
            switch (presentableObjectType)
            {
                case PresentableObjectType.Assembly:
                    return UiArtwork.Assembly16x16;
                case PresentableObjectType.AsymmetricKey:
                    return UiArtwork.AsymmetricKey16x16;
                case PresentableObjectType.Certificate:
                    return UiArtwork.Certificate16x16;
                case PresentableObjectType.Contract:
                    // Contract reuses the certificate image.
                    return UiArtwork.Certificate16x16;
                case PresentableObjectType.DdlTrigger:
                    return UiArtwork.DdlTrigger16x16;
                case PresentableObjectType.Default:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.EventNotification:
                    return UiArtwork.EventNotification16x16;
                case PresentableObjectType.ExtendedProperty:
                    return UiArtwork.ExtendedProperty16x16;
                case PresentableObjectType.FullTextCatalog:
                    return UiArtwork.FullTextCatalog16x16;
                case PresentableObjectType.FullTextStoplist:
                    return UiArtwork.FullTextStoplist16x16;
                case PresentableObjectType.AggregateFunction:
                    return UiArtwork.Function16x16;
                case PresentableObjectType.InlineTableValuedFunction:
                    return UiArtwork.Function16x16;
                case PresentableObjectType.ScalarFunction:
                    return UiArtwork.Function16x16;
                case PresentableObjectType.MessageType:
                    return UiArtwork.MessageType16x16;
                case PresentableObjectType.PartitionFunction:
                    return UiArtwork.PartitionFunction16x16;
                case PresentableObjectType.PartitionScheme:
                    return UiArtwork.PartitionScheme16x16;
                case PresentableObjectType.Queue:
                    return UiArtwork.Queue16x16;
                case PresentableObjectType.ApplicationRole:
                    return UiArtwork.Role16x16;
                case PresentableObjectType.DatabaseRole:
                    return UiArtwork.Role16x16;
                case PresentableObjectType.Route:
                    return UiArtwork.Route16x16;
                case PresentableObjectType.Rule:
                    return UiArtwork.Rule16x16;
                case PresentableObjectType.Schema:
                    return UiArtwork.Schema16x16;
                case PresentableObjectType.SearchPropertyList:
                    return UiArtwork.SearchPropertyList16x16;
                case PresentableObjectType.Unknown:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.Sequence:
                    return UiArtwork.Sequence16x16;
                case PresentableObjectType.Service:
                    return UiArtwork.Service16x16;
                case PresentableObjectType.ServiceBinding:
                    return UiArtwork.ServiceBinding16x16;
                case PresentableObjectType.StoredProcedure:
                    return UiArtwork.StoredProcedure16x16;
                case PresentableObjectType.SymmetricKey:
                    return UiArtwork.SymmetricKey16x16;
                case PresentableObjectType.Synonym:
                    return UiArtwork.Synonym16x16;
                case PresentableObjectType.Table:
                    return UiArtwork.Table16x16;
                case PresentableObjectType.User:
                    return UiArtwork.User16x16;
                case PresentableObjectType.AliasDataType:
                    return UiArtwork.UserDefinedType16x16;
                case PresentableObjectType.TableType:
                    return UiArtwork.UserDefinedType16x16;
                case PresentableObjectType.Udt:
                    return UiArtwork.UserDefinedType16x16;
                case PresentableObjectType.View:
                    return UiArtwork.View16x16;
                case PresentableObjectType.XmlSchemaCollection:
                    return UiArtwork.XmlSchemaCollection16x16;
                case PresentableObjectType.ClrStoredProcedure:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.Framework:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.DataTypes:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.Tables:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.Programmability:
                    return UiArtwork.Default16x16;
                case PresentableObjectType.History:
                    return UiArtwork.Table16x16;
                case PresentableObjectType.FilteringConfig:
                    return UiArtwork.FilteringConfig16x16;
                case PresentableObjectType.Migration:
                    return UiArtwork.MigrationScript16x16;
                // Pre- and post-migration entries share the MigrationScript image with Migration.
                case PresentableObjectType.PreMigration:
                    // fall through
                case PresentableObjectType.PostMigration:
                    return UiArtwork.MigrationScript16x16;
                case PresentableObjectType.StaticData:
                    return UiArtwork.StaticData16x16;
                case PresentableObjectType.CompareConfig:
                    return UiArtwork.CompareConfig16x16;
                default:
                    throw new ArgumentOutOfRangeException("presentableObjectType");
            }
        }

        /// <summary>
        /// Passing true keeps the text on the clipboard after the process exits. The call retries
        /// up to ClipboardRetryTimes, waiting ClipboardRetryDelay milliseconds between tries, which
        /// is up to about two seconds in all. An ExternalException, raised when the clipboard stays
        /// unavailable, is logged and swallowed, so the caller gets no sign of failure. Other
        /// exceptions, such as ThreadStateException when called off an STA thread, propagate.
        /// </summary>
        internal static void CopyToClipboard(string data)
        {
            try
            {
                Clipboard.SetDataObject(data, true, ClipboardRetryTimes, ClipboardRetryDelay);
            }
            catch (ExternalException e)
            {
                s_Logger.Error(e, "CopyToClipboard failed");
            }
        }

        // The retry delay time is the default for clipboard operations.
        private const int ClipboardRetryTimes = 20;
        /// <summary>
        /// The delay is in milliseconds, as Clipboard.SetDataObject expects.
        /// </summary>
        private const int ClipboardRetryDelay = 100;

        /// <summary>
        /// Only static data gets a suffix: "dbo.Table" becomes "dbo.Table", a space, and
        /// UiStrings.DataSuffix. Every other type, including unlisted ones, returns the name
        /// unchanged.
        /// </summary>
        internal static string GetProcessedNameForObject(string objectName, PresentableObjectType objectType)
        {
            switch (objectType)
            {
                case PresentableObjectType.StaticData:
                    return objectName + " " + UiStrings.DataSuffix;
                default:
                    return objectName;
            }
        }

        /// <summary>
        /// Returns a new 32bpp ARGB bitmap that the caller owns; the source image is read but
        /// neither changed nor disposed. Each pixel is blended over backgroundColor, so partly
        /// transparent pixels become opaque, fully transparent pixels take the background colour,
        /// and opaque pixels stay as they are.
        /// </summary>
        internal static Image MakeImageTransparent(Image img, Color backgroundColor)
        {
            // Redrawing into Format32bppArgb fixes the byte layout of every pixel to four bytes,
            // whatever the source format, which the loop below relies on.
            var temp = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
            var rectangle = new Rectangle(0, 0, img.Width, img.Height);
            using (var g = Graphics.FromImage(temp))
            using (var attributes = new ImageAttributes())
            {
                // Pixel units and default attributes copy the source one-to-one into the new
                // bitmap.
                g.DrawImage(img, rectangle, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
            }

            // The bitmap must stay locked while Scan0 is read or written, and must be unlocked
            // before it is returned.
            var data = temp.LockBits(rectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            var ptr = data.Scan0;
            // With four bytes per pixel, each row is a whole number of pixels, so stepping through
            // Stride * Height bytes by four visits every pixel.
            var ptrLength = data.Stride * data.Height;
            var rgbValues = new byte[ptrLength];
            Marshal.Copy(ptr, rgbValues, 0, ptrLength);

            for (int i = 0; i < ptrLength; i += 4)
            {
                // In memory a 32bpp ARGB pixel is stored as blue, green, red, alpha, so byte i is
                // blue and byte i + 3 is alpha. The writes below keep that order.
                var blended = AlphaBlend(Color.FromArgb(rgbValues[i + 3], rgbValues[i + 2], rgbValues[i + 1], rgbValues[i]), backgroundColor);
                rgbValues[i + 3] = blended.A;
                rgbValues[i + 2] = blended.R;
                rgbValues[i + 1] = blended.G;
                rgbValues[i] = blended.B;
            }

            // The edited bytes are copied back before UnlockBits; changes made only to the managed
            // array would be lost.
            Marshal.Copy(rgbValues, 0, ptr, ptrLength);
            temp.UnlockBits(data);

            return temp;
        }

        /// <summary>
        /// Opaque and fully transparent pixels are returned directly. Any other pixel is mixed
        /// channel by channel, weighted by the foreground alpha, and given alpha 255. Fully
        /// transparent pixels keep the background colour's own alpha. Example: black at alpha 51
        /// (0.2) over white gives about 0.8 × 255 = 204 per channel, and the byte cast truncates
        /// any fraction.
        /// </summary>
        private static Color AlphaBlend(Color cForeground, Color cBackground)
        {
            if (cForeground.A == 255) return cForeground;
            if (cForeground.A == 0) return cBackground;

            // Alpha as a fraction from 0 to 1. Each channel below is a weighted average of two
            // bytes, so it stays within 0 to 255 and the byte cast cannot wrap.
            var alpha = cForeground.A / 255f;

            return Color.FromArgb(255,
                (int)(byte)((1 - alpha) * cBackground.R + alpha * cForeground.R),
                (int)(byte)((1 - alpha) * cBackground.G + alpha * cForeground.G),
                (int)(byte)((1 - alpha) * cBackground.B + alpha * cForeground.B));
        }
    }
}
