/*
 * Registers stream processing pipelines on a HandlerRuntimeConfiguration. The public overloads
 * supply either a GUID name or the caller's name and build a ProcessingPipeline. The internal
 * overload registers EventPipelineConventions, adds the pipeline to the Pipelines collection from
 * settings, registers that collection as a singleton and hands a
 * StreamProcessingPipelineConfiguration to the callback.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using Microsoft.Extensions.DependencyInjection;
    using FenneTec.Runtime.ConfigurationSettings;

    public static class StreamProcessingPipelineExtensions
    {
        public static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, Action<StreamProcessingPipelineConfiguration> callback)
        {
            var name = Guid.NewGuid().ToString();
            return StreamProcessingPipeline(configuration, name, callback);
        }

        public static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, string name, Action<StreamProcessingPipelineConfiguration> callback)
        {
            var pipeline = new ProcessingPipeline(name, configuration.Settings);
            return StreamProcessingPipeline(configuration, pipeline, callback);
        }
        internal static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, ProcessingPipeline pipeline, Action<StreamProcessingPipelineConfiguration> callback)
        {
            configuration.RegisterConvention(new EventPipelineConventions());
            // The callback's configuration receives this new Settings over the runtime settings,
            // while the pipeline itself was built with the runtime settings directly.
            ISettings pipelineSettings = new Settings(configuration.Settings);
            var pipelines = configuration.Settings.GetOrCreate<Pipelines>();
            pipelines.Add(pipeline);
            var serviceCollection = configuration.ServiceCollection;
            serviceCollection.AddSingleton(pipelines);
            callback?.Invoke(new StreamProcessingPipelineConfiguration(pipelineSettings, serviceCollection, pipeline, configuration));
            return configuration;
        }

        public static StreamProcessingPipelineConfiguration DisruptorRingSize(this StreamProcessingPipelineConfiguration configuration, int ringSize)
        {
            // Pipelines that do not implement IManagePipeline silently ignore the ring size;
            // either way the same configuration is returned for chaining.
            if (configuration.Pipeline is IManagePipeline managePipeline)
            {
                managePipeline.DisruptorRingSize = ringSize;
            }

            return configuration;
        }
    }
}
