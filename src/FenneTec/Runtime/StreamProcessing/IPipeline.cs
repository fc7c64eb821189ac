/*
 * Declares a pipeline's lifecycle: initialize against the container, then start and stop, each
 * reporting through a trace.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IPipeline
    {
        Task Initialize(IServiceProvider container);

        Task Start(ITrace trace, CancellationToken cancellationToken);

        Task Stop(ITrace trace);
    }
}
