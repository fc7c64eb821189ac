/*
 * Wraps an ISettings in a SettingsExtensionPoint subclass that adds no members of its own.
 */
namespace FenneTec.Runtime.StreamProcessing.Convention
{
    using FenneTec.Runtime.ConfigurationSettings;

    public class StreamProcessingRuntimeExtensionPoint : SettingsExtensionPoint
    {
        public StreamProcessingRuntimeExtensionPoint(ISettings settings) : base(settings)
        {
        }
    }
}
