/*
 * Registers stream processing pipelines on the handler runtime and tunes their ring size. Each
 * pipeline is added to the shared Pipelines collection in settings, which is registered as a
 * singleton. The conventions add the RunPipelines hosted service. The callback gets a
 * StreamProcessingPipelineConfiguration for further setup, such as enabling buffered dispatching.
 */
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Channels;

namespace FenneTec.Runtime.StreamProcessing;

public class StreamProcessingExtensionPoint : SettingsRoot
{
    internal StreamProcessingExtensionPoint(ISettings settings) : base(settings)
    {
    }
}

public static class Configuration
{

    public static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, Action<StreamProcessingPipelineConfiguration> callback)
    {
        // Without a name, a fresh GUID is used, so each such call adds a distinct pipeline.
        return StreamProcessingPipeline(configuration, Guid.NewGuid().ToString(), callback);
    }
    public static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, string name, Action<StreamProcessingPipelineConfiguration> callback)
    {
        var pipeline = new ProcessingPipeline(name, configuration.Settings);

        return StreamProcessingPipeline(configuration, pipeline, callback);
    }

    internal static HandlerRuntimeConfiguration StreamProcessingPipeline(this HandlerRuntimeConfiguration configuration, ProcessingPipeline pipeline, Action<StreamProcessingPipelineConfiguration> callback)
    {
        configuration.RegisterConvention(new StreamProcessingPipelineConventions());

        // The callback receives this new Settings wrapper, while a pipeline built by the named
        // overload holds configuration.Settings directly.
        var settings = new Settings(configuration.Settings);

        var pipelines = configuration.Settings.GetOrCreate<Pipelines>();

        pipelines.Add(pipeline);

        var serviceCollection = configuration.ServiceCollection;

        serviceCollection.AddSingleton(pipelines);

        callback?.Invoke(new StreamProcessingPipelineConfiguration(settings, serviceCollection, pipeline, configuration));

        return configuration;
    }

    public static StreamProcessingPipelineConfiguration DisruptorRingSize(this StreamProcessingPipelineConfiguration configuration, int ringSize)
    {
        // Only pipelines implementing IManagePipeline take the size. Any other pipeline ignores
        // it, and the value is passed through without checks.
        if (configuration.Pipeline is IManagePipeline managePipeline)
            managePipeline.DisruptorRingSize = ringSize;

        return configuration;
    }
}

class StreamProcessingPipelineConventions : IConvention
{
    public void Apply(ConfigurationRoot configuration)
    {
        configuration.ServiceCollection.AddHostedService<RunPipelines>();
    }
}
