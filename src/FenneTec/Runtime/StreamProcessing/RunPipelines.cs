/*
 * Hosted service that drives the registered pipelines through the host lifetime. StartAsync
 * resolves the Pipelines collection from the container and initializes the pipelines one at a time
 * in collection order. It then starts them all concurrently before letting the base service run
 * ExecuteAsync, which only waits for the stopping token. StopAsync stops all pipelines
 * concurrently and relies on the collection that StartAsync stored, so StartAsync must have run
 * first.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Hosting;

    public class RunPipelines : BackgroundService
    {
#region configuration

        readonly ITrace _trace;
        readonly IServiceProvider container;

        public RunPipelines(IServiceProvider container, ITrace trace = null)
        {
            // A missing tracer is replaced by a no-op tracer, so trace calls never reach null.
            _trace = trace ?? new NoOpTracer();
            this.container = container;
        }
#endregion
        Pipelines pipelines;

        public override async Task StartAsync(CancellationToken cancellationToken)
        {
            pipelines = container.GetService(typeof(Pipelines)) as Pipelines;
            foreach (IPipeline pipeline in pipelines)
            {
                await pipeline.Initialize(container).ConfigureAwait(false);
            }

            if (_trace != default)
            {
                await _trace.Info($"starting {pipelines.Count} pipelines", StructuredTraceScope.Runtime, nameof(StartAsync));
            }

            await Task.WhenAll(pipelines.Select(pipeline => pipeline.Start(_trace, cancellationToken))
                .ToList()).ConfigureAwait(false);
            await base.StartAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken) =>await stoppingToken.WhenCanceled().ConfigureAwait(false);

        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            if (_trace != default)
            {
                await _trace.Info($"Stopping {pipelines.Count} pipelines", StructuredTraceScope.Runtime, nameof(StopAsync));
            }

            await Task.WhenAll(pipelines.Select(pipeline => pipeline.Stop(_trace))
                .ToList()).ConfigureAwait(false);

            await base.StopAsync(cancellationToken);
        }
    }
}
