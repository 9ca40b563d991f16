/*
 * Holds one named feature flag. Its on/off state starts from the constructor, is off by default,
 * and can be changed later through SetFeatureState.
 */
namespace ZalriLio.Shared.Utils.FeaturesFlags
{
    public class AppFeature : IAppFeature
    {
        public AppFeature(AppFeatures future, bool isEnabled = false)
        {
            Name = future;
            IsEnabled = isEnabled;
        }

        public AppFeatures Name { get; }
        public bool IsEnabled { get; private set; }
        public void SetFeatureState(bool state)
        {
            IsEnabled = state;
        }
    }
}
