/*
 * Serves a comparison source whose texts are all null and whose three image methods each pass only
 * the requested size to the ImageFunc delegate. ImageFunc must be assigned before any image is
 * requested, since it is invoked without a null check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeComparisonSource : IComparisonSource
    {
        public Func<DataSourceImageSize, Image> ImageFunc { get; set; }

        /// <summary>
        /// Concatenating two nulls yields a single space.
        /// </summary>
        public string Summary => SummaryLineOne + " " + SummaryLineTwo;

        public string SummaryLineOne => null;

        public string SummaryLineTwo => null;

        public string NameForFiles => null;

        public Image GetDataSourceImage(DataSourceImageSize imageSize, Color color)
        {
            return ImageFunc.Invoke(imageSize);
        }

        public Image GetDataSourceImage(DataSourceImageSize imageSize)
        {
            return ImageFunc.Invoke(imageSize);
        }

        public Image GetDataSourceTitleImage(DataSourceImageSize imageSize)
        {
            return ImageFunc.Invoke(imageSize);
        }
    }
}
