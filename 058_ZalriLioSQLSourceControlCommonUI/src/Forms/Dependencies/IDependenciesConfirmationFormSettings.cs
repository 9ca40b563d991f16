/*
 * Read-only settings for a dependencies confirmation form: title, help resource name and
 * explanation texts, the include-dependencies text, a ForceInclusionOfDependencies flag, and the
 * continue text and image.
 */
using System.Drawing;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies;

internal interface IDependenciesConfirmationFormSettings
{
    string TitleText { get; }
    string InteractiveHelpResourceName { get; }
    string ExplanationText { get; }
    string IncludeDependenciesText { get; }
    bool ForceInclusionOfDependencies { get; }
    string ContinueText { get; }
    Image ContinueImage { get; }
}
