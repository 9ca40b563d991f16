namespace ZalriLio.Shared.Utils.Registry
{
    /// <summary>
    /// Read access to the registry, as handed out by <see cref="RegistryAccessFactory"/>. The
    /// members (HasKey, HasValue, GetValue, GetSubKeyNames) are those of ZalriLio.Shared.Registry's
    /// interface, which this one takes over under the Utils namespace its callers use.
    /// </summary>
    public interface IRegistryAccess : global::ZalriLio.Shared.Registry.IRegistryAccess
    {
    }
}
