/*
 * Exposes the ring size a pipeline hands to Disruptor when it starts.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    public interface IManagePipeline
    {
        int DisruptorRingSize { get; set; }
    }
}
