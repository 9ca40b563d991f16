/*
 * Contract for showing a progress tool window bound to the given view model.
 */
namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format {
    public interface IBulkFormatProgressProvider {
        void ShowProgressPane(ProgressToolWindowViewModel viewModel);
    }
}
