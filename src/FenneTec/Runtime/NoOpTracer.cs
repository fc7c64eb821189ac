/*
 * Implements tracing that discards every message and completes at once.
 */
namespace FenneTec.Runtime
{
    using System.Threading.Tasks;

    public class NoOpTracer : ITrace
    {
        public Task Info(string message, StructuredTraceScope scope, string operation) => Task.CompletedTask;
    }
}
