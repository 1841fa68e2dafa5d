/*
 * Lets callers queue an action on the main thread through a replaceable abstraction.
 */
using System;

namespace Brarelio.Common.App.Login.Common
{
public interface ILoginDeviceWrapper
    {
        void BeginInvokeOnMainThread(Action action);
    }
    
}
