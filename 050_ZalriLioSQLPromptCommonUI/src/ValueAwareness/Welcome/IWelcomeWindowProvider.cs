/*
 * Contract with one method that shows the welcome window.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome {
    public interface IWelcomeWindowProvider {
        void ShowWelcomeWindow();
    }
}
