/*
 * Finds embedded PNG images by short name and produces display variants of them. Names are
 * resolved to full manifest resource names by suffix match and then fetched through the
 * per-assembly ImageCache. Object type names joined with '+' are resolved part by part, so the
 * cache composes them. Colour matrices give disabled, hot and depressed looks, and RemakeImage
 * redraws an image through such attributes into a new bitmap. ResizeImage scales object type
 * images to a point size at screen DPI.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public static class ImageUtils
    {
        public static Image GetImage(string name)
        {
            // Single throws unless exactly one resource ends with .Images.{name}.png, so a missing
            // or ambiguous name fails here rather than in the cache.
            var resourceName = Assembly.GetExecutingAssembly().GetManifestResourceNames().Single(resourcePath => resourcePath.EndsWith($".Images.{name}.png"));
            return ImageCache.Current.Lookup(resourceName);
        }

        public static Image GetNormalImage(string name)
        {
            return GetImage(name + "Normal");
        }

        public static Image GetDisabledImage(string name)
        {
            return MakeDisabledImage(GetNormalImage(name));
        }

        public static Image MakeDisabledImage(Image image)
        {
            return RemakeImage(image, s_DisabledImageAttributes);
        }

	    public static Image GetObjectTypeImage(ICandidate candidate) {
		    Image image = candidate.GetImage();
		    // Object type images are scaled to 12 points high at the screen DPI; a null image from
		    // the candidate gives null.
		    return image != null ? ResizeImage(image, DrawingUtils.ScreenDpi, 12) : null;
	    }

	    private static Image ResizeImage(Image image, float dpi, float pointSize) {
		    if (image == null) throw new ArgumentNullException(nameof(image));
		    // The aspect ratio uses physical size, pixels divided by resolution, so images whose
		    // horizontal and vertical resolution differ keep their shape.
		    var aspectRatio = image.Width / image.HorizontalResolution / (image.Height / image.VerticalResolution);
		    // Height is pointSize/72 inches times dpi. For example, 12 points at 96 DPI gives 16
		    // pixels, and a square image becomes 16 by 16.
		    var size = new Size((int)Math.Round(pointSize * aspectRatio / 72 * dpi), (int)Math.Round(pointSize / 72 * dpi));
		    // An image already at the target size and resolution is returned as the same instance,
		    // without copying.
		    if ((size == image.Size) && (dpi == image.HorizontalResolution && dpi == image.VerticalResolution))
			    return image;
		    var resized = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
		    resized.SetResolution(dpi, dpi);
		    using (var graphics = Graphics.FromImage(resized)) {
			    graphics.InterpolationMode = InterpolationMode.High;
			    graphics.DrawImage(image, 0, 0, size.Width, size.Height);
		    }
		    return resized;
	    }

        private static string GetObjectTypeResourceFromName(string name) {
            // A '+'-joined name is resolved part by part and rejoined, so A+B becomes the two full
            // resource names joined by '+', which ImageCache then composes.
            if (name.IndexOf('+') >= 0) {
                var names = name.Split('+');
                for (var i = 0; i < names.Length; i++) {
                    names[i] = GetObjectTypeResourceFromName(names[i]);
                }
                return string.Join("+", names);
            } else {
                var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
                return resources.Single(resourcePath => resourcePath.EndsWith($".ObjectTypes.{name}Normal.png"));
            }
        }

        public static Image GetObjectTypeImageFromName(string name) {
            var path = GetObjectTypeResourceFromName(name);
            return ImageCache.Current.Lookup(path);
        }

        public static ColorMatrix DisabledColourMatrix => new ColorMatrix(new[] {
            new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
            new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
            new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
            new[] { 0f, 0f, 0f, 0.3f, 0f },
            new[] { 0f, 0f, 0f, 0f, 1f }});

        public static ImageAttributes DisabledImageAttributes
        {
            get
            {
                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(DisabledColourMatrix);
                return attributes;
            }
        }

        /// <summary>
        /// Identity matrix plus 0.15 added to red, green and blue, which brightens: a channel at
        /// 0.5 becomes 0.65, and alpha is kept.
        /// </summary>
        public static ColorMatrix HotColourMatrix => new ColorMatrix(new[] {
            new[] { 1f, 0f, 0f, 0f, 0f },
            new[] { 0f, 1f, 0f, 0f, 0f },
            new[] { 0f, 0f, 1f, 0f, 0f },
            new[] { 0f, 0f, 0f, 1f, 0f },
            new[] { 0.15f, 0.15f, 0.15f, 0f, 1f }});

        public static ImageAttributes HotImageAttributes
        {
            get
            {
                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(HotColourMatrix);
                return attributes;
            }
        }

        /// <summary>
        /// Scales red, green and blue by 0.7, which darkens: 0.5 becomes 0.35, and alpha is kept.
        /// </summary>
        public static ColorMatrix DepressedColourMatrix => new ColorMatrix(new[] {
            new[] { 0.7f, 0f, 0f, 0f, 0f },
            new[] { 0f, 0.7f, 0f, 0f, 0f },
            new[] { 0f, 0f, 0.7f, 0f, 0f },
            new[] { 0f, 0f, 0f, 1f, 0f },
            new[] { 0f, 0f, 0f, 0f, 1f }});

        public static ImageAttributes DepressedImageAttributes
        {
            get
            {
                var attributes = new ImageAttributes();
                attributes.SetColorMatrix(DepressedColourMatrix);
                return attributes;
            }
        }

        public static Image RemakeImage(Image image, ImageAttributes attributes)
        {
            if (image == null || attributes == null)
            {
                return image;
            }

            // The result is 32-bit ARGB with the same pixel size and resolution as the source. It
            // is drawn from a temporary Bitmap copy that is disposed afterwards.
            var newImage = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var original = new Bitmap(image))
            using (var gfx = Graphics.FromImage(newImage))
            {
                gfx.DrawImage(original, new Rectangle(new Point(), newImage.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            return newImage;
        }

        /// <summary>
        /// Disabled attributes are built once at type initialisation and shared by every
        /// MakeDisabledImage call.
        /// </summary>
        private static readonly ImageAttributes s_DisabledImageAttributes = DisabledImageAttributes;
    }
}
