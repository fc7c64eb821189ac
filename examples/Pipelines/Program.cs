/*
 * Reads a ring size and messages from the command line, sets up a buffered dispatching pipeline
 * that routes to the console, then starts the host, dispatches each message and stops it.
 */
namespace Pipelines
{
    using System;
    using System.Threading.Tasks;
    using FenneTec.Runtime;
    using FenneTec.Runtime.StreamProcessing;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;

    /// <summary>
    /// Usage: Pipelines &lt;ring size&gt; &lt;message&gt;...; each message is dispatched and routed to standard output.
    /// </summary>
    static class Program
    {
        static async Task Main(string[] args)
        {
            var builder = Host.CreateApplicationBuilder(args);
            new HandlerRuntimeConfiguration(builder.Services)
                .StreamProcessingPipeline(p => p
                    .DisruptorRingSize(int.Parse(args[0]))
                    .EnableBufferedDispatching(new ConsoleRouter()));
            using var host = builder.Build();

            // Start builds the Disruptor ring that Dispatch publishes into, so dispatching has to
            // come after it.
            await host.StartAsync();
            var dispatcher = host.Services.GetRequiredService<IDispatchMessages>();
            // The range args[1..] skips the ring size, so a single argument dispatches nothing.
            foreach (var message in args[1..])
            {
                await dispatcher.Dispatch(message);
            }

            await host.StopAsync();
        }
    }

    class ConsoleRouter : IRouteMessages
    {
        public Task Route(object message)
        {
            Console.WriteLine($"routed {message}");
            return Task.CompletedTask;
        }
    }
}
