/*
 * Declares informational tracing with a scope and operation name; pipelines return its task.
 */
namespace FenneTec.Runtime
{
    using System.Threading.Tasks;

    public interface ITrace
    {
        Task Info(string message, StructuredTraceScope scope, string operation);
    }
}
