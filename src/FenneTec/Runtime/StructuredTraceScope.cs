/*
 * Names the scope of a trace message; pipelines use Runtime.
 */
namespace FenneTec.Runtime
{
    public enum StructuredTraceScope
    {
        Runtime
    }
}
