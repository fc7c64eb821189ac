/*
 * Turns a cancellation token into a task that completes once the token is canceled.
 */
using System.Threading.Tasks;
using System.Threading;

namespace FenneTec.Runtime.StreamProcessing
{
    static class CancellationTokenExtensions
    {
        public static Task WhenCanceled(this CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();

            // An already-canceled token completes the task at once, and a token that can never
            // cancel leaves it pending forever.
            cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).SetResult(true), tcs);

            return tcs.Task;
        }
    }
}
