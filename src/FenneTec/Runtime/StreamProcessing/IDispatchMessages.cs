/*
 * Declares message dispatch; Dispatcher publishes into a ring without awaiting the routing.
 */
namespace FenneTec.Runtime.StreamProcessing
{
    using System.Threading.Tasks;

    public interface IDispatchMessages
    {
        Task Dispatch(object message);
    }
}
