namespace FenneTec.Runtime.StreamProcessing
{
    using Microsoft.Extensions.DependencyInjection;

    public class EventPipelineConventions : FenneTec.Runtime.IConvention
    {
        /// <summary>
        /// Adds RunPipelines as a hosted service, so pipelines start and stop with the host.
        /// </summary>
        public void Apply(FenneTec.Runtime.ConfigurationRoot configuration) => configuration.ServiceCollection.AddHostedService<RunPipelines>();
    }
}
