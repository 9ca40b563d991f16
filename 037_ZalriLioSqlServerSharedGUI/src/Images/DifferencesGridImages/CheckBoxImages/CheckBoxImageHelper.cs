/*
 * Supplies check-box images for the differences grid, either as stored or recoloured to a given
 * colour. ChooseCheckBoxImage maps a box type, check state and direction to one resource.
 * GetCheckBoxImage scales that choice on every call. GetColoredCheckBoxImage first turns the
 * choice into a black silhouette, recolours it and scales it, then keeps the result in a
 * thread-safe cache keyed by all four inputs.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid;

namespace ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.CheckBoxImages {
    static class CheckBoxImageHelper {
        /// <summary>
        /// Holds one entry per distinct state, type, direction and colour tuple. Nothing removes
        /// entries, and every caller asking for the same tuple gets the same Image instance.
        /// </summary>
        static readonly ConcurrentDictionary<Tuple<CheckState, CheckBoxType, bool, Color>, Image> s_ImageCache =
            new ConcurrentDictionary<Tuple<CheckState, CheckBoxType, bool, Color>, Image>();

        public static Image GetColoredCheckBoxImage(CheckState checkState, CheckBoxType checkBoxType, bool leftToRight, Color color) {
            // The factory runs only when the tuple is missing, so the per-pixel pass in
            // GetBlackCheckBoxImage is paid once per key. ConcurrentDictionary can still run it
            // twice if two threads miss together, and it keeps one result.
            return s_ImageCache.GetOrAdd(
                Tuple.Create(checkState, checkBoxType, leftToRight, color),
                args => RecolourImage.CreateImage(GetBlackCheckBoxImage(args.Item1, args.Item2, args.Item3), args.Item4).Scale());
        }

        /// <summary>
        /// Not cached, unlike the coloured variant: each call scales the chosen resource again.
        /// </summary>
        public static Image GetCheckBoxImage(CheckState checkState, CheckBoxType checkBoxType, bool leftToRight) {
            return ChooseCheckBoxImage(checkState, checkBoxType, leftToRight).Scale();
        }

        private static Image GetBlackCheckBoxImage(CheckState checkState, CheckBoxType checkBoxType, bool leftToRight) {
            var image = ChooseCheckBoxImage(checkState, checkBoxType, leftToRight);

            // Draws the resource into a new Bitmap of the same size, so the per-pixel edits below
            // change a copy and not the resource image.
            var bmp = new Bitmap(image, image.Size);
            for (int y = 0; y < bmp.Height; y++) {
                for (int x = 0; x < bmp.Width; x++) {
                    var pixel = bmp.GetPixel(x, y);
                    // Keeps alpha and drops colour, leaving only the shape. For example, ARGB
                    // (200, 30, 60, 90) becomes (200, 0, 0, 0).
                    bmp.SetPixel(x, y, Color.FromArgb(pixel.A, 0, 0, 0));
                }
            }

            return bmp;
        }

        /// <summary>
        /// Normal and Deletion ignore leftToRight. Arrow uses it only for the checked and
        /// indeterminate states, because both directions share one unchecked image. A state not
        /// matched inside a known type hits break and, like an unknown type, ends at the throw.
        /// </summary>
        private static Image ChooseCheckBoxImage(CheckState checkState, CheckBoxType checkBoxType, bool leftToRight) {
            switch (checkBoxType) {
                case CheckBoxType.Normal:
                    switch (checkState) {
                        case CheckState.Unchecked:
                            return Resources.CheckBoxUnchecked;
                        case CheckState.Checked:
                            return Resources.CheckBoxChecked;
                        case CheckState.Indeterminate:
                            return Resources.CheckBoxIntermediate;
                    }
                    break;
                case CheckBoxType.Arrow:
                    if (leftToRight) {
                        switch (checkState) {
                            case CheckState.Unchecked:
                                return Resources.CheckBoxBlueUnchecked;
                            case CheckState.Checked:
                                return Resources.CheckBoxBlueCheckedRight;
                            case CheckState.Indeterminate:
                                return Resources.CheckBoxBlueIntermediateRight;
                        }
                    } else {
                        switch (checkState) {
                            case CheckState.Unchecked:
                                return Resources.CheckBoxBlueUnchecked;
                            case CheckState.Checked:
                                return Resources.CheckBoxBlueCheckedLeft;
                            case CheckState.Indeterminate:
                                return Resources.CheckBoxBlueIntermediateLeft;
                        }
                    }
                    break;
                case CheckBoxType.Deletion:
                    switch (checkState) {
                        case CheckState.Unchecked:
                            return Resources.CheckBoxRedUnchecked;
                        case CheckState.Checked:
                            return Resources.CheckBoxRedChecked;
                        case CheckState.Indeterminate:
                            return Resources.CheckBoxRedIntermediate;
                    }
                    break;
            }
            throw new ArgumentOutOfRangeException("checkBoxType", checkBoxType, null);
        }
    }
}
