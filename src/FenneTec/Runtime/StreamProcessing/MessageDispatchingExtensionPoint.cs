/*
 * Carries what buffered dispatching configuration can reach: the settings, the service collection,
 * the dispatching pipeline itself and the configuration root it came from.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;

    public class MessageDispatchingExtensionPoint : SettingsExtensionPoint
    {
        public MessageDispatchingExtensionPoint(ISettings settings, IServiceCollection serviceCollection, DispatchingPipeline pipeline, ConfigurationRoot configurationRoot) : base(settings)
        {
            ServiceCollection = serviceCollection;
            Pipeline = pipeline;
            ConfigurationRoot = configurationRoot;
        }

        public IServiceCollection ServiceCollection { get; }

        /// <summary>
        /// Setting Router on this pipeline overrides the container's router, since Initialize only
        /// fills Router when it is null.
        /// </summary>
        public DispatchingPipeline Pipeline { get; }

        public ConfigurationRoot ConfigurationRoot { get; }
    }
}
