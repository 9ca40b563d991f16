/*
 * Treats every edition as enabled except SubscriptionExpired, TrialExpired and LoginRequired,
 * which return false.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
	public static class EditionExtensionMethods
	{
		public static bool EditionEnabled(this Edition edition)
		{
			switch (edition)
			{
				case Edition.SubscriptionExpired:
				case Edition.TrialExpired:
				case Edition.LoginRequired:
					return false;

				default:
					return true;
			}
		}
	}
}
