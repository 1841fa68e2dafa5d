/*
 * Forwards the current UTC time and delays straight to DateTime.UtcNow and Task.Delay, serving as
 * the live ITimeSystem implementation.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Brarelio.Common.Core.Wrapper
{
    [ExcludeFromCodeCoverage]
    public class TimeSystem : ITimeSystem
    {
        public System.DateTime UtcNow => System.DateTime.UtcNow;
        public Task Delay(System.TimeSpan delay, CancellationToken cancellationToken) => Task.Delay(delay, cancellationToken);
    }
}
