using System;
using System.IO;
using Format.Engine.Formatting.Options;
using Format.Engine.Loader;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;
using V1LayoutOptions = ZalriLio.SqlPrompt.Format.Layout.LayoutOptions;

namespace Backend.Tests.Format
{
    /// <summary>
    /// A v1 style file, written by the v1 options' own SaveAs, read back and converted by
    /// StyleFileMigrator.ConvertStyle, as FormatMigratorConsole does.
    /// </summary>
    [Collection("v1 options")]
    public class StyleFileMigratorTests
    {
        [Fact]
        public void ConvertsAV1StyleFileToAV2Style()
        {
            string dir = Path.Combine(Path.GetTempPath(), "v1styles-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "Team.sqlpromptstyle");
            try
            {
                var v1 = OptionsBase.CreateInstance<V1LayoutOptions>();
                v1.ReservedWordsCasing = AutoCasingBehaviour.ForceLowerCase;
                v1.TabIndentingBehaviour = TabIndentingBehaviour.UseOnlyTabs;
                v1.IndentationAmount = 2;
                v1.CommasAtStart = true;
                v1.SaveAs(file);

                LayoutOptions v2 = StyleFileMigrator.ConvertStyle(file, "Team");

                Assert.Equal("Team", v2.Name);
                Assert.True(v2.IsMigratedStyle);
                Assert.Equal(Casing.Lowercase, v2.ReservedKeywordsCasing);
                Assert.Equal(TabBehaviour.OnlyTabs, v2.SpacesOrTabs);
                Assert.Equal(2, v2.NumberOfSpacesInTab);
                Assert.True(v2.PlaceCommasBeforeListItems);
                Assert.Throws<FileNotFoundException>(() => StyleFileMigrator.ConvertStyle(Path.Combine(dir, "missing.sqlpromptstyle"), "Missing"));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
