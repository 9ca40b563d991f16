/*
 * Holds the name-to-definition map that SettingValues looks up for defaults; GetSettings returns
 * the dictionary itself, so callers share and can change the same instance.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Configuration2
{
    [DefaultMember("Item")]
    internal sealed class SettingsSchema : ConfigElement
    {
        private static readonly ResourceManager resourceManager;
        private IDictionary<string, SettingDefinition> settings;

        static SettingsSchema()
        {
            resourceManager = new ResourceManager(typeof(SettingsSchema));
        }

        public IDictionary<string, SettingDefinition> GetSettings()
        {
            return this.settings;
        }
    }

}
