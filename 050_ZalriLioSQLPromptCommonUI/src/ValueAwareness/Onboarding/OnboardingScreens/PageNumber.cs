/*
 * Onboarding page indexes; each name is one more than its zero-based value.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens {
    public enum PageNumber {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
    }
}
