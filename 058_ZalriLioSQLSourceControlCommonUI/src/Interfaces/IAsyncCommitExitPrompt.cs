/*
 * Exposes PromptUserIfCommitInProgress, a parameterless call with no return value, so any user
 * choice stays inside the implementation.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Interfaces;

public interface IAsyncCommitExitPrompt
{
    void PromptUserIfCommitInProgress();
}
