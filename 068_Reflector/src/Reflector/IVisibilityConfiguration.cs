namespace Reflector
{
    /// <summary>
    /// Which member visibilities the browser and the language writers show; the application
    /// registers it as a service and hands it to the writers' configuration.
    /// </summary>
    public interface IVisibilityConfiguration
    {
    }
}
