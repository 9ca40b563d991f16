/*
 * Builds the onboarding pages in display order: a splash page, four feature pages numbered One to
 * Four, then an end page. All pages share the same previous and next commands. The only exception
 * is the splash page, which takes just the next command, so it offers no way back. Each control
 * has a page name stored in its Tag, and GetPageName reads it back; the window uses that name to
 * report where the user closed the wizard.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens
{
    internal static class OnboardingWizard
    {
        /// <summary>
        /// The window uses array position directly as its page index, so reordering entries changes
        /// navigation. Each feature page's PageNumber must match its place among the feature pages,
        /// or the highlighted dot will not match the page.
        /// </summary>
        public static UserControl[] CreateViews(ICommand onPrevious, ICommand onNext)
        {
            return new UserControl[]
            {   
                LabelForFurTracking("SplashScreen", new SplashScreenView(onNext)),
                LabelForFurTracking("WriteCodeFaster", WriteCodeFaster(PageNumber.One, onPrevious, onNext)),
                LabelForFurTracking("ReuseCodeEasily", ReuseCodeEasily(PageNumber.Two, onPrevious, onNext)),
                LabelForFurTracking("StandardizeYourCode1", StandardizeYourCode1(PageNumber.Three, onPrevious, onNext)),
                LabelForFurTracking("StandardizeYourCode2", StandardizeYourCode2(PageNumber.Four, onPrevious, onNext)),
                LabelForFurTracking("EndScreen", new EndScreenView(onPrevious, onNext))
            };
        }

        private static FeatureInfoView WriteCodeFaster(PageNumber pageNumber, ICommand onPrevious, ICommand onNext)
        {
            return new FeatureInfoView("Write code faster", "As you type, SQL Prompt suggests valid SQL entries that you can insert into your code, improving your coding speed and accuracy.", "write-code-faster.png", "https://links.example/2WvazxY", pageNumber, onPrevious, onNext);
        }

        private static FeatureInfoView ReuseCodeEasily(PageNumber pageNumber, ICommand onPrevious, ICommand onNext)
        {
            return new FeatureInfoView("Reuse code easily", "Use SQL Prompt to create and customize snippets for frequently used code, to save time writing SQL, and to reduce the risk of syntax errors.", "reuse-code-easily.png", "https://links.example/332pCBv", pageNumber, onPrevious, onNext);
        }

        private static FeatureInfoView StandardizeYourCode1(PageNumber pageNumber, ICommand onPrevious, ICommand onNext)
        {
            return new FeatureInfoView("Standardize your code", "SQL Prompt enables you to format your whole script with just one keyboard command, making it easier for you to spot errors or inconsistencies.", "standardize-your-code-1.png", "https://links.example/2NorcqW", pageNumber, onPrevious, onNext);
        }

        private static FeatureInfoView StandardizeYourCode2(PageNumber pageNumber, ICommand onPrevious, ICommand onNext)
        {
            return new FeatureInfoView("Standardize your code", "SQL Prompt code analysis will also help you to standardize your code by highlighting code issues as you type, allowing you to fix them straight away.", "standardize-your-code-2.png", "https://links.example/2NsNjfR", pageNumber, onPrevious, onNext);
        }

        /// <summary>
        /// Overwrites any existing Tag on the control, which is where GetPageName expects the name.
        /// </summary>
        private static UserControl LabelForFurTracking(string pageName, UserControl control)
        {
            control.Tag = pageName;
            return control;
        }

        /// <summary>
        /// Returns null when the Tag is missing or not a string.
        /// </summary>
        public static string GetPageName(UserControl control)
        {
            return control.Tag as string;
        }
    }
}
