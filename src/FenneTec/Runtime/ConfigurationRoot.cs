/*
 * Pairs shared settings with the service collection that configuration code registers into;
 * HandlerRuntimeConfiguration supplies new root settings.
 */
namespace FenneTec.Runtime
{
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;

    public class ConfigurationRoot : SettingsExtensionPoint
    {
        public ConfigurationRoot(ISettings settings, IServiceCollection serviceCollection) : base(settings) => ServiceCollection = serviceCollection;

        public IServiceCollection ServiceCollection { get; }
    }
}
