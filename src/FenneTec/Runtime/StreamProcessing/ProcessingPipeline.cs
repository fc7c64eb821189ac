namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Disruptor.Dsl;
    using FenneTec.Runtime.ConfigurationSettings;

    /// <summary>
    /// A named pipeline over a Disruptor ring of DisruptorRingSize slots, built when it starts.
    /// </summary>
    public class ProcessingPipeline : IPipeline, IManagePipeline
    {
        readonly string name;
        Disruptor<StrongBox<object>> disruptor;

        public ProcessingPipeline(string name, ISettings settings) => this.name = name;

        public int DisruptorRingSize { get; set; } = 1024;

        public virtual Task Initialize(IServiceProvider container) => Task.CompletedTask;

        /// <summary>
        /// Disruptor refuses a ring size that is not a power of two, which fails the start.
        /// </summary>
        public Task Start(ITrace trace, CancellationToken cancellationToken)
        {
            disruptor = new Disruptor<StrongBox<object>>(() => new StrongBox<object>(), DisruptorRingSize);
            HandleEvents(disruptor);
            var ring = disruptor.Start();
            return trace.Info($"pipeline {name} started with ring size {ring.BufferSize}", StructuredTraceScope.Runtime, nameof(Start));
        }

        /// <summary>
        /// Everything published before the call is handled before the ring halts.
        /// </summary>
        public Task Stop(ITrace trace)
        {
            disruptor.Shutdown();
            return trace.Info($"pipeline {name} stopped", StructuredTraceScope.Runtime, nameof(Stop));
        }

        protected virtual void HandleEvents(Disruptor<StrongBox<object>> ring)
        {
        }

        internal void Publish(object message)
        {
            using (var scope = disruptor.RingBuffer.PublishEvent())
            {
                scope.Event().Value = message;
            }
        }
    }
}
