/*
 * Contract for paging in more device ids, reporting the total count and signalling completion with
 * an event.
 */
using System;
using System.Collections.Generic;

namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public interface ILoadNextDevicesHandler
    {
        void LoadNextDevices();

        List<string> DeviceIds { get; }

        int TotalDevicesCount { get; }

        event EventHandler LoadNextDevicesFinished;
    }
}
