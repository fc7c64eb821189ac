/*
 * A marker attribute that the C# compiler recognizes on types it embeds into an assembly.
 */
namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
