// Stand-in for Java.Lang.Object (Mono.Android): the managed peer of a Java object; Handle is
// non-zero until the peer is disposed.
using System;
using System.Threading;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        static long s_LastHandle;

        public IntPtr Handle { get; private set; } = new IntPtr(Interlocked.Increment(ref s_LastHandle));

        public void Dispose()
        {
            Dispose(true);
            Handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
