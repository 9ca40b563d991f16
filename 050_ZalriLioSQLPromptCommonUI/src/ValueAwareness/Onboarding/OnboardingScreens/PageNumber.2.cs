/*
 * Onboarding page numbers One to Four, with underlying values 0 to 3.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens
{
	public enum PageNumber
	{
		One,
		Two,
		Three,
		Four
	}
}
