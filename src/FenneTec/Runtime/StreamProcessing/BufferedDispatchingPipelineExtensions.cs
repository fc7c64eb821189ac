/*
 * Registers buffered dispatching pipelines. Each call builds a DispatchingPipeline with a random
 * GUID name and an optional router, then adds it to the Pipelines collection taken from settings.
 * It also registers that collection and a Dispatcher over the pipeline as singletons. A callback
 * then gets a MessageDispatchingExtensionPoint bound to the same settings, services and pipeline.
 * The HandlerRuntimeConfiguration variant also registers EventPipelineConventions, which adds the
 * RunPipelines hosted service that later initializes and starts the pipelines in the collection.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using Microsoft.Extensions.DependencyInjection;
    using FenneTec.Runtime.ConfigurationSettings;

    public static class BufferedDispatchingPipelineExtensions
    {
        public static StreamProcessingPipelineConfiguration EnableBufferedDispatching(
            this StreamProcessingPipelineConfiguration configuration,
            Action<MessageDispatchingExtensionPoint> callback) => EnableBufferedDispatching(configuration, null, callback);

        /// <summary>
        /// Builds on an existing stream processing pipeline configuration and returns it unchanged
        /// for chaining. Unlike BufferedDispatchingPipeline, it registers no convention itself.
        /// </summary>
        public static StreamProcessingPipelineConfiguration EnableBufferedDispatching(
            this StreamProcessingPipelineConfiguration configuration,
            IRouteMessages router,
            Action<MessageDispatchingExtensionPoint> callback = default)
        {
            ISettings pipelineSettings = new Settings(configuration.Settings);
            var pipeline = new DispatchingPipeline(Guid.NewGuid().ToString(), pipelineSettings)
            {
                Router = router
            };
            // The collection is taken from the root's settings rather than from pipelineSettings,
            // so this is the collection registered in the container for RunPipelines.
            var pipelines = configuration.ConfigurationRoot.Settings.GetOrCreate<Pipelines>();
            pipelines.Add(pipeline);
            var serviceCollection = configuration.ServiceCollection;
            serviceCollection.AddSingleton(pipelines);
            // When several calls register IDispatchMessages, resolving a single instance from the
            // container yields the last registration.
            configuration.ServiceCollection.AddSingleton<IDispatchMessages>(_ => new Dispatcher(pipeline));
            var eventPipelineConfiguration = new MessageDispatchingExtensionPoint(pipelineSettings, serviceCollection, pipeline, configuration.ConfigurationRoot);
            // The callback runs after the registrations above, and a null callback is skipped.
            callback?.Invoke(eventPipelineConfiguration);
            return configuration;
        }


        public static MessageDispatchingExtensionPoint BufferedDispatchingPipeline(this HandlerRuntimeConfiguration configuration, Action<MessageDispatchingExtensionPoint> callback) => BufferedDispatchingPipeline(configuration, null, callback);

        public static MessageDispatchingExtensionPoint
            BufferedDispatchingPipeline(
                this HandlerRuntimeConfiguration configuration,
                IRouteMessages router,
                Action<MessageDispatchingExtensionPoint> callback = default)
        {
            configuration.RegisterConvention(new EventPipelineConventions());
            ISettings pipelineSettings = new Settings(configuration.Settings);
            var pipeline = new DispatchingPipeline(Guid.NewGuid().ToString(), pipelineSettings)
            {
                Router = router
            };
            var pipelines = configuration.Settings.GetOrCreate<Pipelines>();
            pipelines.Add(pipeline);
            var serviceCollection = configuration.ServiceCollection;
            
            serviceCollection.AddSingleton(pipelines);
            serviceCollection.AddSingleton<IDispatchMessages>(_ => new Dispatcher(pipeline));
            var eventPipelineConfiguration = new MessageDispatchingExtensionPoint(pipelineSettings, serviceCollection, pipeline, configuration);
            callback?.Invoke(eventPipelineConfiguration);
            // Unlike the overload above, this returns the new extension point for chaining.
            return eventPipelineConfiguration;
        }
    }
}
