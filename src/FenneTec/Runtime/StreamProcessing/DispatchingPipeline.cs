namespace FenneTec.Runtime.StreamProcessing
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Disruptor;
    using Disruptor.Dsl;
    using FenneTec.Runtime.ConfigurationSettings;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// A processing pipeline that hands every message published into its ring, in order, to the router.
    /// </summary>
    public class DispatchingPipeline : ProcessingPipeline, IEventHandler<StrongBox<object>>
    {
        public DispatchingPipeline(string name, ISettings settings) : base(name, settings)
        {
        }

        public IRouteMessages Router { get; set; }

        /// <summary>
        /// Without a router of its own, the pipeline takes the one registered in the container.
        /// </summary>
        public override Task Initialize(IServiceProvider container)
        {
            Router ??= container.GetRequiredService<IRouteMessages>();
            return Task.CompletedTask;
        }

        protected override void HandleEvents(Disruptor<StrongBox<object>> ring) => ring.HandleEventsWith(this);

        void IEventHandler<StrongBox<object>>.OnEvent(StrongBox<object> data, long sequence, bool endOfBatch) =>
            Router.Route(data.Value).GetAwaiter().GetResult();
    }
}
