/*
 * Exercises the stream processing runtime through real hosts. Each test configures a
 * HandlerRuntimeConfiguration over a fresh host builder, starts and stops the host, and checks
 * what the recording doubles saw. The tests cover one RunPipelines hosted service running every
 * pipeline, ring sizes reaching Disruptor, ordered routing of dispatched messages, the fallback to
 * a router from the container, and settings scoped under a parent. The doubles store into
 * concurrent queues because Route is called from the Disruptor's event handler, not from the
 * test's thread.
 */
namespace FenneTec.Runtime.StreamProcessing.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Xunit;

    public class PipelineHostTests
    {
        [Fact]
        public async Task Every_pipeline_lands_in_one_list_that_one_hosted_service_runs()
        {
            var trace = new RecordingTrace();
            var host = Build(runtime => runtime
                .StreamProcessingPipeline("orders", p => { })
                .StreamProcessingPipeline(p => { }), services => services.AddSingleton<ITrace>(trace));

            await host.StartAsync();
            await host.StopAsync();

            // Two pipelines still yield exactly one RunPipelines among the hosted services.
            Assert.Single(host.Services.GetServices<IHostedService>().OfType<RunPipelines>());
            // Both the named and the unnamed pipeline are counted, and the named one keeps the
            // default ring size of 1024 because none was configured.
            Assert.Contains("starting 2 pipelines", trace.Messages);
            Assert.Contains("pipeline orders started with ring size 1024", trace.Messages);
            Assert.Contains("Stopping 2 pipelines", trace.Messages);
            Assert.Contains("pipeline orders stopped", trace.Messages);
        }

        [Fact]
        public async Task The_ring_takes_the_configured_size_and_a_size_not_a_power_of_two_fails_the_start()
        {
            var trace = new RecordingTrace();
            // 256 is a power of two, so Disruptor accepts it and reports it as the buffer size.
            var host = Build(runtime => runtime.StreamProcessingPipeline("sized", p => p.DisruptorRingSize(256)), services => services.AddSingleton<ITrace>(trace));
            await host.StartAsync();
            await host.StopAsync();
            Assert.Contains("pipeline sized started with ring size 256", trace.Messages);

            // 100 is not a power of two, so Disruptor refuses it in Start with an
            // ArgumentException that StartAsync passes on.
            var refused = Build(runtime => runtime.StreamProcessingPipeline(p => p.DisruptorRingSize(100)));
            var error = await Assert.ThrowsAsync<ArgumentException>(() => refused.StartAsync());
            Assert.Contains("power of 2", error.Message);
        }

        [Fact]
        public async Task Dispatched_messages_reach_the_router_in_order()
        {
            var router = new RecordingRouter();
            var host = Build(runtime => runtime.StreamProcessingPipeline(p => p.EnableBufferedDispatching(router, d => { })));

            await host.StartAsync();
            var dispatcher = host.Services.GetRequiredService<IDispatchMessages>();
            foreach (var message in Enumerable.Range(0, 100))
            {
                await dispatcher.Dispatch(message);
            }

            // Dispatch only publishes into the ring, and Shutdown in Stop drains everything
            // already published, so all 100 messages are routed before the assert.
            await host.StopAsync();

            // The single handler takes events in ring sequence, so the routing order matches the
            // dispatch order, 0 through 99.
            Assert.Equal(Enumerable.Range(0, 100).Cast<object>(), router.Messages);
        }

        [Fact]
        public async Task Without_a_router_of_its_own_a_pipeline_routes_through_the_registered_one_and_fails_to_start_with_none()
        {
            var router = new RecordingRouter();
            // The pipeline gets no router of its own, so Initialize resolves this registered one.
            var host = Build(runtime => runtime.StreamProcessingPipeline(p => p.EnableBufferedDispatching(d => { })), services => services.AddSingleton<IRouteMessages>(router));
            await host.StartAsync();
            await host.Services.GetRequiredService<IDispatchMessages>().Dispatch("one");
            await host.StopAsync();
            Assert.Equal(new object[] { "one" }, router.Messages);

            var unrouted = Build(runtime => runtime.StreamProcessingPipeline(p => p.EnableBufferedDispatching(d => { })));
            // With no IRouteMessages registered, GetRequiredService in Initialize throws an
            // InvalidOperationException that names the type, and the start fails.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => unrouted.StartAsync());
            Assert.Contains(nameof(IRouteMessages), error.Message);
        }

        [Fact]
        public async Task A_buffered_dispatching_pipeline_returns_its_extension_point_and_routes_what_is_dispatched()
        {
            var router = new RecordingRouter();
            MessageDispatchingExtensionPoint configured = null;
            MessageDispatchingExtensionPoint returned = null;
            var host = Build(runtime => returned = runtime.BufferedDispatchingPipeline(router, d => configured = d));

            await host.StartAsync();
            var dispatcher = host.Services.GetRequiredService<IDispatchMessages>();
            await dispatcher.Dispatch("a");
            await dispatcher.Dispatch("b");
            await host.StopAsync();

            // The callback's argument and the return value are the same extension point.
            Assert.Same(configured, returned);
            Assert.Equal(new object[] { "a", "b" }, router.Messages);
        }

        [Fact]
        public void Scoped_settings_find_what_their_parent_holds_and_keep_what_they_create()
        {
            var root = new Settings();
            var pipelines = root.GetOrCreate<Pipelines>();
            var scoped = new Settings(root);

            // Find walks up to the root, which already holds this Pipelines, so no new one is
            // made.
            Assert.Same(pipelines, scoped.GetOrCreate<Pipelines>());
            // Arguments run left to right: scoped finds no List<string> anywhere and stores its
            // own, then root, which still has none, creates a second one.
            Assert.NotSame(scoped.GetOrCreate<List<string>>(), root.GetOrCreate<List<string>>());
        }

        static IHost Build(Action<HandlerRuntimeConfiguration> configure, Action<IServiceCollection> register = null)
        {
            var builder = Host.CreateApplicationBuilder();
            // Services registered here are already in the collection when the runtime
            // configuration runs.
            register?.Invoke(builder.Services);
            configure(new HandlerRuntimeConfiguration(builder.Services));
            return builder.Build();
        }

        class RecordingTrace : ITrace
        {
            public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();

            public Task Info(string message, StructuredTraceScope scope, string operation)
            {
                Messages.Enqueue(message);
                return Task.CompletedTask;
            }
        }

        class RecordingRouter : IRouteMessages
        {
            public ConcurrentQueue<object> Messages { get; } = new ConcurrentQueue<object>();

            public Task Route(object message)
            {
                Messages.Enqueue(message);
                return Task.CompletedTask;
            }
        }
    }
}
