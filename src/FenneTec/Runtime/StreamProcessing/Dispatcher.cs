namespace FenneTec.Runtime.StreamProcessing
{
    using System.Threading.Tasks;

    /// <summary>
    /// Publishes each message into the ring of one dispatching pipeline.
    /// </summary>
    public class Dispatcher : IDispatchMessages
    {
        readonly DispatchingPipeline pipeline;

        public Dispatcher(DispatchingPipeline pipeline) => this.pipeline = pipeline;

        public Task Dispatch(object message)
        {
            pipeline.Publish(message);
            return Task.CompletedTask;
        }
    }
}
