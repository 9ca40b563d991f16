/*
 * Picks the Contract image for an expanded row and the Expand image otherwise.
 */
using System.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.ExpandContractImages {
    static class ExpandContractHelper {
        public static Image GetImage(bool isExpanded) {
            return isExpanded ? Resources.Contract : Resources.Expand;
        }
    }
}
