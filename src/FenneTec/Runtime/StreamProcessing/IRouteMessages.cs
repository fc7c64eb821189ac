/*
 * Declares where a message goes; DispatchingPipeline calls it for each ring event and blocks on
 * its task.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System.Threading.Tasks;

    public interface IRouteMessages
    {
        Task Route(object message);
    }
}
