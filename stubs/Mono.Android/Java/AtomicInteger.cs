// Stand-in for Java.Util.Concurrent.Atomic.AtomicInteger (Mono.Android).
using System.Threading;

namespace Java.Util.Concurrent.Atomic
{
    public class AtomicInteger : Java.Lang.Object
    {
        int _Value;

        public AtomicInteger(int initialValue)
        {
            _Value = initialValue;
        }

        public int IncrementAndGet() => Interlocked.Increment(ref _Value);
    }
}
