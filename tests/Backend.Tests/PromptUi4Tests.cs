using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages;
using ZalriLio.SqlPrompt.Options;

namespace Backend.Tests
{
    /// <summary>
    /// Issue 19: the add-in's options in the shape the options form and commands read them.
    /// </summary>
    [Collection("v1 options")]
    public class PromptUi4Tests
    {
        [Fact]
        public void TheAddInsOptionsLoadEveryGroupAndStageIntoTheOptionsFormsCopy()
        {
            using (var options = SqlPromptOptions.Load())
            {
                Assert.True(options.UI.SuggestionsEnabled);
                Assert.Equal(4, options.Layout.TabSize);
                Assert.False(options.TabHistory.Supported);
                Assert.Equal(20, options.TabHistory.MaximumNumberOfTabsToRestore);

                // The options form stages every group in an AllOptions copy and maps it back on OK.
                var staged = new AllOptions();
                staged.TabHistory.MaximumQuerySize = 1;
                staged.Layout.FormatActionLayout = !options.Layout.FormatActionLayout;
                OptionsMapper.Map(options.TabHistory, staged.TabHistory);
                OptionsMapper.Map(options.Layout, staged.Layout);
                Assert.Equal(1048576, staged.TabHistory.MaximumQuerySize);
                Assert.Equal(options.Layout.FormatActionLayout, staged.Layout.FormatActionLayout);
            }
        }
    }
}
