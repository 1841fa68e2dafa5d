/*
 * Implements the main-thread abstraction by handing the action to Xamarin.Forms
 * Device.BeginInvokeOnMainThread, which queues it and returns without waiting for it to run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;

namespace Brarelio.Common.App.Login.Common
{
    [ExcludeFromCodeCoverage]
    public class LoginDeviceWrapper : ILoginDeviceWrapper
    {
        public void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }

}
