/*
 * Carries the SpyDevice that changed to event handlers; the property stays writable.
 */
#region namespaces

using System;

#endregion

namespace DecodeUtils
{
    public class SourceDeviceChangeEventArgs : EventArgs
    {
        public SourceDeviceChangeEventArgs(SpyDevice spydevice)
        {
            SpyDevice = spydevice;
        }

        public SpyDevice SpyDevice { get; set; }
    }
}
