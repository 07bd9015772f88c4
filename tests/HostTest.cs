using System;
using CalbeVio.Infrastructure;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts on an empty scene, in the editor, on a device with nothing installed.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected HostTest()
        {
            Host.Reset();
            Application.platform = RuntimePlatform.LinuxEditor;
            Application.isEditor = true;
            Application.installerName = string.Empty;
            Application.lastOpenedURL = null;
            NativeCodeHelper.InstalledApps.Clear();
            NativeCodeHelper.DeviceAdId = string.Empty;
            NativeCodeHelper.RequeryAdId();
        }

        public void Dispose()
        {
            Host.Reset();
        }
    }
}
