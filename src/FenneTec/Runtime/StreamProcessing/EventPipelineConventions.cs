/*
 * Convention that registers RunPipelines as a hosted service, so registered pipelines run with the
 * host.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using Microsoft.Extensions.DependencyInjection;

    public class EventPipelineConventions : IConvention
    {
        public void Apply(ConfigurationRoot configuration) => configuration.ServiceCollection.AddHostedService<RunPipelines>();
    }
}
