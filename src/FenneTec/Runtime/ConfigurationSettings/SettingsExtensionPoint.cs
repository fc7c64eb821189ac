/*
 * Base for configuration objects that carry the settings they were given.
 */
namespace FenneTec.Runtime.ConfigurationSettings
{
    public class SettingsExtensionPoint
    {
        public SettingsExtensionPoint(ISettings settings) => Settings = settings;

        public ISettings Settings { get; }
    }
}
