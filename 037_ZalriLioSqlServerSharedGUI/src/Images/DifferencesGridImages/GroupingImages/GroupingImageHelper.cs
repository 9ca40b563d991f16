/*
 * Maps a data or schema comparison result to its grouping icon for the differences grid. Both
 * overloads return the same Identical and Different resources, and each of the other values has
 * its own image.
 */
using System;
using System.Drawing;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages
{
    static class GroupingImageHelper
    {
        /// <summary>
        /// Any value outside the four listed, such as an integer cast into the enum, throws
        /// ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public static Image GetImage(DataDifferenceType differenceType)
        {
            switch (differenceType)
            {
                case DataDifferenceType.Different:
                    return Resources.Different;
                case DataDifferenceType.Identical:
                    return Resources.Identical;
                case DataDifferenceType.NotCompared:
                    return Resources.NotCompared;
                case DataDifferenceType.Excluded:
                    return Resources.Excluded;
                default:
                    throw new ArgumentOutOfRangeException("differenceType", differenceType, null);
            }
        }

        /// <summary>
        /// Schema results have one-sided cases, OnlyInLeft and OnlyInRight, in place of the data
        /// cases NotCompared and Excluded.
        /// </summary>
        public static Image GetImage(SchemaDifferenceType differenceType)
        {
            switch (differenceType)
            {
                case SchemaDifferenceType.Identical:
                    return Resources.Identical;
                case SchemaDifferenceType.Different:
                    return Resources.Different;
                case SchemaDifferenceType.OnlyInLeft:
                    return Resources.OnlyInLeft;
                case SchemaDifferenceType.OnlyInRight:
                    return Resources.OnlyInRight;
                default:
                    throw new ArgumentOutOfRangeException("differenceType", differenceType, null);
            }
        }
    }
}
