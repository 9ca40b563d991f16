/*
 * Hands out icon images from a fixed set, either as stored or tinted to a colour, and builds strip
 * images by laying several parts side by side. Tinted and untinted icons share one cache keyed by
 * icon and colour. Composed or caller-built images go in a second cache keyed by a free-form
 * string. ColorFromHue turns a Hue into a colour, except Hue.Original, which takes the untinted
 * path. Every caller receives the same cached Image instance, so disposing of it or drawing onto
 * it affects all later users.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SqlServer.SharedGUI.Properties;

namespace ZalriLio.SqlServer.SharedGUI.Images.Helpers
{
    public static class HoneycombImageCache
    {
        /// <summary>
        /// Holds tinted icons keyed by their colour and untinted ones keyed with new Color().
        /// Nothing removes entries, so each icon and colour pair requested stays for the life of
        /// the process.
        /// </summary>
        static readonly ConcurrentDictionary<Tuple<HoneycombImage, Color>, Image> s_ImageCache = new ConcurrentDictionary<Tuple<HoneycombImage, Color>, Image>();
        /// <summary>
        /// Keyed only by the caller's string, so two different images built under one key resolve
        /// to whichever was stored first.
        /// </summary>
        static readonly ConcurrentDictionary<string, Image> s_OtherImageCache = new ConcurrentDictionary<string, Image>();

        /// <summary>
        /// Hues that map to the same colour reach the same cache entry. For example, Hue.Blue and
        /// Hue.Blue5 both give HoneycombColors.Blue5 and so return one shared image.
        /// </summary>
        public static Image GetImage(HoneycombImage icon, Hue hue)
        {
            // Original bypasses ColorFromHue, which has no case for it and would throw.
            if(hue == Hue.Original)
                return GetImage(icon);

            var color = ColorFromHue(hue);
            return GetImage(icon, color);
        }

        public static Image GetImage(HoneycombImage icon, Color color)
        {            
            var key = new Tuple<HoneycombImage, Color>(icon, color);
            // The key uses the exact Color value. System.Drawing colour equality also compares
            // whether a colour is named, so Color.Red and Color.FromArgb(255, 0, 0) make separate
            // entries.
            return s_ImageCache.GetOrAdd(key, RecolourImage.CreateImage(ImageFromIcon(icon), color));
        }

        public static Image GetImage(HoneycombImage icon)
        {
            // Untinted icons use new Color() as the colour half of the key, which puts them in the
            // same dictionary as the tinted ones.
            var key = new Tuple<HoneycombImage, Color>(icon, new Color());
            return s_ImageCache.GetOrAdd(key, ImageFromIcon(icon));
        }

        public static Image GetImage(string key, Func<Image> createImage)
        {
            // createImage runs only when the key is missing. If two threads miss at once,
            // ConcurrentDictionary can call it twice and keep one result, and the other image is
            // dropped.
            return s_OtherImageCache.GetOrAdd(key, _ => createImage());
        }

        public static Image GetImage(string key, params HoneycombCompose[] composition)
        {
            // The composition is not part of the key. Once a key is cached, later calls with that
            // key return the first strip and never read their own composition.
            return GetImage(key, () => ComposeImage(composition));
        }

        /// <summary>
        /// Lays the components left to right on a 32-bit ARGB bitmap, top-aligned. Each slot is as
        /// wide as its image, or as wide as EmpthWidth for an empty component, and the bitmap is as
        /// tall as the tallest image. For example, a 16x16 icon, an empty part with EmpthWidth 4
        /// and a 10x12 icon give a 30x16 bitmap with icons drawn at x = 0 and x = 20.
        /// </summary>
        static Image ComposeImage(params HoneycombCompose[] composition)
        {
            // Pairs each component's image, or null for an empty slot, with the width it occupies.
            // The drawing pass then needs no second GetImage call.
            var images = new Tuple<Image, int>[composition.Length];
            var index = 0;
            // Empty components do not count toward height. If the composition is empty, or every
            // component is empty, width or height stays 0, and the Bitmap constructor throws
            // ArgumentException.
            var height = 0;
            foreach (var component in composition)
            {
                if (component.IsEmpty)
                {
                    images[index] = Tuple.Create<Image, int>(null, component.EmpthWidth);
                }
                else
                {
                    var image = component.GetImage();
                    images[index] = Tuple.Create(image, image.Width);
                    // Only the tallest image sets the height; shorter images leave space below
                    // them.
                    if (height < image.Height)
                        height = image.Height;
                }
                index++;
            }

            // The width is the sum of every slot width, empty slots included.
            var bitmap = new Bitmap(images.Sum(t => t.Item2), height, PixelFormat.Format32bppArgb);

            using (var graphics = Graphics.FromImage(bitmap))
            {
                var currentX = 0;
                foreach (var image in images)
                {
                    // Empty slots draw nothing but still advance currentX, which leaves a gap.
                    // Passing width and height draws each image at its pixel size; DrawImage
                    // without them would scale by the image's resolution.
                    if (image.Item1 != null)
                        graphics.DrawImage(image.Item1, currentX, 0, image.Item1.Width, image.Item1.Height);
                    currentX += image.Item2;
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Maps each enum value to the Properties resource of the same name. A value with no case,
        /// including an integer cast into the enum, throws ArgumentOutOfRangeException, so every
        /// new enum member needs a case here.
        /// </summary>
        static Image ImageFromIcon(HoneycombImage icon)
        {
            switch (icon)
            {
                case HoneycombImage.Boxed_checkbox___05_16x16:
                    return Resources.Boxed_checkbox___05_16x16;
                case HoneycombImage.Boxed_checkbox___06_16x16:
                    return Resources.Boxed_checkbox___06_16x16;
                case HoneycombImage.chevron_down_24x24:
                    return Resources.chevron_down_24x24;
                case HoneycombImage.chevron_down_16x16:
                    return Resources.chevron_down_16x16;
                case HoneycombImage.Contract12:
                    return Resources.Contract12;
                case HoneycombImage.clear_cross_8x8:
                    return Resources.clear_cross_8x8;
                case HoneycombImage.clear_cross_10x10:
                    return Resources.clear_cross_10x10;
                case HoneycombImage.clear_cross_16x16:
                    return Resources.clear_cross_16x16;
                case HoneycombImage.clear_cross_18x18:
                    return Resources.clear_cross_18x18;
                case HoneycombImage.clear_cross_20x20:
                    return Resources.clear_cross_20x20;
                case HoneycombImage.clear_cross_24x24:
                    return Resources.clear_cross_24x24;
                case HoneycombImage.cross_10x10:
                    return Resources.cross_10x10;
                case HoneycombImage.cross_16x16:
                    return Resources.cross_16x16;
                case HoneycombImage.cross_8x8:
                    return Resources.cross_8x8;
                case HoneycombImage.database_16x16:
                    return Resources.database_16x16;
                case HoneycombImage.database_32x32:
                    return Resources.database_32x32;
                case HoneycombImage.database_48x48:
                    return Resources.database_48x48;
                case HoneycombImage.document_16x16:
                    return Resources.document_16x16;
                case HoneycombImage.document_24x24:
                    return Resources.document_24x24;
                case HoneycombImage.document_32x32:
                    return Resources.document_32x32;
                case HoneycombImage.document_48x48:
                    return Resources.document_48x48;
                case HoneycombImage.document_file_12x16:
                    return Resources.document_file_12x16;
                case HoneycombImage.document_file_16x16:
                    return Resources.document_file_16x16;
                case HoneycombImage.down_16x16:
                    return Resources.down_16x16;
                case HoneycombImage.edit_16x16:
                    return Resources.edit_16x16;
                case HoneycombImage.edit_24x24:
                    return Resources.edit_24x24;
                case HoneycombImage.equal_10x10:
                    return Resources.equal_10x10;
                case HoneycombImage.equal_16x16:
                    return Resources.equal_16x16;
                case HoneycombImage.equal_8x8:
                    return Resources.equal_8x8;
                case HoneycombImage.Expand12:
                    return Resources.Expand12;
                case HoneycombImage.filter_16x16:
                    return Resources.filter_16x16;
                case HoneycombImage.filter_24x24:
                    return Resources.filter_24x24;
                case HoneycombImage.folder_16x16:
                    return Resources.folder_16x16;
                case HoneycombImage.folder_32x32:
                    return Resources.folder_32x32;
                case HoneycombImage.folder_48x48:
                    return Resources.folder_48x48;
                case HoneycombImage.scripts_16x16:
                    return Resources.scripts_16x16;
                case HoneycombImage.scripts_32x32:
                    return Resources.scripts_32x32;
                case HoneycombImage.scripts_48x48:
                    return Resources.scripts_48x48;
                case HoneycombImage.folder_open_16x16:
                    return Resources.folder_open_16x16;
                case HoneycombImage.folder_open_24x24:
                    return Resources.folder_open_24x24;
                case HoneycombImage.game_16x16:
                    return Resources.game_16x16;
                case HoneycombImage.game_24x24:
                    return Resources.game_24x24;
                case HoneycombImage.help_16x16:
                    return Resources.help_16x16;
                case HoneycombImage.icon_16_info_circle:
                    return Resources.icon_16_info_circle;
                case HoneycombImage.icon_16_message_cross:
                    return Resources.icon_16_message_cross;
                case HoneycombImage.key_16x16:
                    return Resources.key_16x16;
                case HoneycombImage.icon_16_chevron_left:
                    return Resources.icon_16_chevron_left;
                case HoneycombImage.icon_16_delete:
                    return Resources.icon_16_delete;
                case HoneycombImage.icon_24_chevron_left:
                    return Resources.icon_24_chevron_left;
                case HoneycombImage.icon_24_delete:
                    return Resources.icon_24_delete;
                case HoneycombImage.icon_different_8:
                    return Resources.icon_different_8;
                case HoneycombImage.icon_different_10:
                    return Resources.icon_different_10;
                case HoneycombImage.left_10x10:
                    return Resources.left_10x10;
                case HoneycombImage.left_16x16:
                    return Resources.left_16x16;
                case HoneycombImage.left_24x24:
                    return Resources.left_24x24;
                case HoneycombImage.left_48x48:
                    return Resources.left_48x48;
                case HoneycombImage.left_8x8:
                    return Resources.left_8x8;
                case HoneycombImage.left_chevron_20x20:
                    return Resources.left_chevron_20x20;
                case HoneycombImage.mag_8x8:
                    return Resources.mag_8x8;
                case HoneycombImage.no_data_differences_selected:
                    return Resources.no_data_differences_selected;
                case HoneycombImage.no_differences_selected:
                    return Resources.no_differences_selected;
                case HoneycombImage.notequal_10x10:
                    return Resources.notequal_10x10;
                case HoneycombImage.notequal_16x16:
                    return Resources.notequal_16x16;
                case HoneycombImage.notequal_8x8:
                    return Resources.notequal_8x8;
                case HoneycombImage.plus_16x16:
                    return Resources.plus_16x16;
                case HoneycombImage.refresh_16x16:
                    return Resources.refresh_16x16;
                case HoneycombImage.refresh_24x24:
                    return Resources.refresh_24x24;
                case HoneycombImage.right_10x10:
                    return Resources.right_10x10;
                case HoneycombImage.right_16x16:
                    return Resources.right_16x16;
                case HoneycombImage.right_24x24:
                    return Resources.right_24x24;
                case HoneycombImage.right_48x48:
                    return Resources.right_48x48;
                case HoneycombImage.right_8x8:
                    return Resources.right_8x8;
                case HoneycombImage.save_16x16:
                    return Resources.save_16x16;
                case HoneycombImage.save_24x24:
                    return Resources.save_24x24;
                case HoneycombImage.search_16x16:
                    return Resources.search_16x16;
                case HoneycombImage.search_18x18:
                    return Resources.search_18x18;
                case HoneycombImage.search_24x24:
                    return Resources.search_24x24;
                case HoneycombImage.settings_16x16:
                    return Resources.settings_16x16;
                case HoneycombImage.sort_asc_10x10:
                    return Resources.sort_asc_10x10;
                case HoneycombImage.sort_desc_10x10:
                    return Resources.sort_desc_10x10;
                case HoneycombImage.tick_16x16:
                    return Resources.tick_16x16;
                case HoneycombImage.underscore_16x16:
                    return Resources.underscore_16x16;
                case HoneycombImage.up_16x16:
                    return Resources.up_16x16;
                case HoneycombImage.warning_16x16:
                    return Resources.warning_16x16;
                case HoneycombImage.warning_24x24:
                    return Resources.warning_24x24;
                case HoneycombImage.warning_48x48:
                    return Resources.warning_48x48;
                case HoneycombImage.Window_Docking_16x16:
                    return Resources.Window_Docking_16x16;
                case HoneycombImage.backup_16x16:
                    return Resources.backup_16x16;
                case HoneycombImage.backup_32x32:
                    return Resources.backup_32x32;
                case HoneycombImage.backup_48x48:
                    return Resources.backup_48x48;
                case HoneycombImage.snapshot_16x16:
                    return Resources.snapshot_16x16;
                case HoneycombImage.snapshot_32x32:
                    return Resources.snapshot_32x32;
                case HoneycombImage.snapshot_48x48:
                    return Resources.snapshot_48x48;
                case HoneycombImage.sourcecontrol_16x16:
                    return Resources.sourcecontrol_16x16;
                case HoneycombImage.sourcecontrol_32x32:
                    return Resources.sourcecontrol_32x32;
                case HoneycombImage.sourcecontrol_48x48:
                    return Resources.sourcecontrol_48x48;
                case HoneycombImage.sca_16x16:
                    return Resources.sca_16x16;
                case HoneycombImage.sca_32x32:
                    return Resources.sca_32x32;
                case HoneycombImage.sca_48x48:
                    return Resources.sca_48x48;
                default:
                    throw new ArgumentOutOfRangeException(nameof(icon), icon, null);
            }
        }

        /// <summary>
        /// Hue names do not always match palette names: Black gives Gray7 and Orange gives Orange4.
        /// Original has no case and falls to the throw, which is why GetImage(icon, hue) checks for
        /// it first.
        /// </summary>
        static Color ColorFromHue(Hue hue)
        {
            switch (hue)
            {
                case Hue.Blue:
                    return HoneycombColors.Blue5;
                case Hue.Green:
                    return HoneycombColors.Green5;
                case Hue.Red:
                    return HoneycombColors.Red5;
                case Hue.Black:
                    return HoneycombColors.Gray7;
                case Hue.Orange:
                    return HoneycombColors.Orange4;
                case Hue.Gray:
                    return HoneycombColors.Gray5;
                case Hue.White:
                    return HoneycombColors.White;
                case Hue.Blue1:
                    return HoneycombColors.Blue1;
                case Hue.Blue5:
                    return HoneycombColors.Blue5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(hue), hue, null);
            }
        }
    }
}
