/*
 * Carries the settings, the service collection, the pipeline being configured and its
 * configuration root to stream processing configuration code.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;

    public class StreamProcessingPipelineConfiguration : SettingsExtensionPoint
    {
        public StreamProcessingPipelineConfiguration(ISettings settings, IServiceCollection serviceCollection, IPipeline pipeline, ConfigurationRoot configurationRoot) : base(settings)
        {
            ServiceCollection = serviceCollection;
            Pipeline = pipeline;
            ConfigurationRoot = configurationRoot;
        }

        public IServiceCollection ServiceCollection { get; }

        /// <summary>
        /// A ProcessingPipeline here is also an IManagePipeline, whose ring size defaults to 1024
        /// until it is configured.
        /// </summary>
        public IPipeline Pipeline { get; }

        public ConfigurationRoot ConfigurationRoot { get; }
    }
}
