/*
 * Declares the attributes the C# compiler writes into metadata to record nullable reference
 * annotations, so they are available inside this assembly.
 */
#nullable enable

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Property
        | AttributeTargets.Field
#pragma warning disable CA1416 // CA1416: This call site is reachable on all platforms. 'AttributeTargets.Event' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        | AttributeTargets.Event
#pragma warning restore CA1416
        | AttributeTargets.Parameter
        | AttributeTargets.ReturnValue
        | AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false
    )]
    sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Holds one flag per type position, in the order the compiler walks the annotated type's
        /// structure.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            // A single flag is the compact form, applying that value to every position.
            NullableFlags = new byte[] { flag };
        }

        public NullableAttribute(byte[] flags)
        {
            NullableFlags = flags;
        }
    }

    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Method |
        AttributeTargets.Interface |
        AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false
    )]
    sealed partial class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The default flag for members inside the annotated scope that carry no NullableAttribute
        /// of their own.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute(byte flag) => Flag = flag;
    }
}
