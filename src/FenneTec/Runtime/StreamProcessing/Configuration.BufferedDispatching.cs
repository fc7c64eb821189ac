/*
 * Adds a buffered dispatching pipeline either beneath a stream processing configuration or
 * directly on the handler runtime. Each call adds a new DispatchingPipeline to the shared
 * Pipelines collection kept in settings and registers that collection as a singleton. It also
 * registers IDispatchMessages to build a Dispatcher over that pipeline. The caller's callback then
 * receives a DispatchingConfiguration for further setup. The public overloads pass a null router,
 * and the internal ones let the runtime supply one.
 */
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace FenneTec.Runtime.StreamProcessing;

public static class BufferedDispatching
{
    public static StreamProcessingPipelineConfiguration EnableBufferedDispatching(this StreamProcessingPipelineConfiguration configuration, Action<DispatchingConfiguration> callback)
    {
        return EnableBufferedDispatching(configuration, null, callback);
    }

    internal static StreamProcessingPipelineConfiguration EnableBufferedDispatching(this StreamProcessingPipelineConfiguration configuration, IRouteMessages router, Action<DispatchingConfiguration> callback = null)
    {
        var settings = new Settings(configuration.Settings);

        // A new GUID on each call means repeated calls add separate pipelines rather than reusing
        // one.
        var pipeline = new DispatchingPipeline(Guid.NewGuid().ToString(), settings) { Router = router };

        var pipelines = configuration.ConfigurationRoot.Settings.GetOrCreate<Pipelines>();

        pipelines.Add(pipeline);

        var serviceCollection = configuration.ServiceCollection;

        serviceCollection.AddSingleton(pipelines);

        // The factory closes over this call's pipeline and runs only on first resolve. If this is
        // called more than once, resolving a single IDispatchMessages yields the latest
        // registration.
        configuration.ServiceCollection.AddSingleton<IDispatchMessages>(_ => new Dispatcher(pipeline));

        var dispatchingConfiguration = new DispatchingConfiguration(settings, serviceCollection, pipeline, configuration.ConfigurationRoot);

        callback?.Invoke(dispatchingConfiguration);

        return configuration;
    }


    public static DispatchingConfiguration BufferedDispatchingPipeline(this HandlerRuntimeConfiguration configuration, Action<DispatchingConfiguration> callback)
    {
        return BufferedDispatchingPipeline(configuration, null, callback);
    }

    internal static DispatchingConfiguration BufferedDispatchingPipeline(this HandlerRuntimeConfiguration configuration, IRouteMessages router,
        Action<DispatchingConfiguration> callback = null)
    {
        // Unlike the stream-processing overload, this path registers the conventions itself, which
        // add the RunPipelines hosted service.
        configuration.RegisterConvention(new StreamProcessingPipelineConventions());

        var settings = new Settings(configuration.Settings);

        var pipeline = new DispatchingPipeline(Guid.NewGuid().ToString(), settings) { Router = router };

        var pipelines = configuration.Settings.GetOrCreate<Pipelines>();

        pipelines.Add(pipeline);

        var serviceCollection = configuration.ServiceCollection;

        serviceCollection.AddSingleton(pipelines);
        serviceCollection.AddSingleton<IDispatchMessages>(_ => new Dispatcher(pipeline));

        var dispatchingConfiguration = new DispatchingConfiguration(settings, serviceCollection, pipeline, configuration);

        callback?.Invoke(dispatchingConfiguration);

        // Returns the dispatching configuration, not the runtime configuration, so callers can
        // keep configuring this pipeline.
        return dispatchingConfiguration;
    }
}
