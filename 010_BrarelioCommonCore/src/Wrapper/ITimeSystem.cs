using System.Threading;
using System.Threading.Tasks;

namespace Brarelio.Common.Core.Wrapper
{
    /// <summary>
    /// The clock and delays, behind an interface so that callers can replace them.
    /// </summary>
    public interface ITimeSystem
    {
        System.DateTime UtcNow { get; }
        Task Delay(System.TimeSpan delay, CancellationToken cancellationToken);
    }
}
