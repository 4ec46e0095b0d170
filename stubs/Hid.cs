// Stand-in for the program's Windows HID layer (Hid, DeviceManagement): only the members the
// program calls, over the simulated tester (SimulatedTester.cs). Handles are tokens, not system
// handles, and WM_DEVICECHANGE is delivered to the registered window by this stand-in.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using Stubs;

namespace CableProwler
{
    public class DeviceManagement
    {
        private const int WM_DEVICECHANGE = 0x0219, DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private readonly List<IntPtr> windows = new List<IntPtr>();

        /// <summary>The device path of the attached HID device with these IDs.</summary>
        public bool FindDevice(int vendorID, int productID, ref string devicePathName)
        {
            if (vendorID != SimulatedTester.VendorID || productID != SimulatedTester.ProductID || !SimulatedTester.NormalPresent)
                return false;
            devicePathName = SimulatedTester.NormalPath;
            return true;
        }

        /// <summary>
        /// WM_DEVICECHANGE goes to this window when a HID device arrives or is removed; its
        /// LParam names the device (see DeviceNameMatch).
        /// </summary>
        public bool RegisterForDeviceNotifications(IntPtr formHandle, ref IntPtr deviceNotificationHandle)
        {
            if (windows.Count == 0) SimulatedTester.Watch(Changed);
            windows.Add(formHandle);
            deviceNotificationHandle = formHandle;
            return true;
        }

        public void StopReceivingDeviceNotifications(IntPtr deviceNotificationHandle)
        {
            windows.Remove(deviceNotificationHandle);
            if (windows.Count == 0) SimulatedTester.Unwatch(Changed);
        }

        public bool DeviceNameMatch(Message m, string mydevicePathName)
        {
            return m.LParam != IntPtr.Zero && string.Equals(Marshal.PtrToStringUni(m.LParam), mydevicePathName, StringComparison.OrdinalIgnoreCase);
        }

        private void Changed(string devicePath, bool arrived)
        {
            foreach (IntPtr window in windows.ToArray())
            {
                Control form = Control.FromHandle(window);
                if (form == null) continue;
                IntPtr name = Marshal.StringToHGlobalUni(devicePath);
                Message m = Message.Create(window, WM_DEVICECHANGE, (IntPtr)(arrived ? DBT_DEVICEARRIVAL : DBT_DEVICEREMOVECOMPLETE), name);
                form.WindowTarget.OnMessage(ref m);
                Marshal.FreeHGlobal(name);
            }
        }
    }

    public class Hid
    {
        /// <summary>A handle for reports to and from the device, invalid when it is not attached.</summary>
        public SafeFileHandle OpenDevice(string devicePathName)
        {
            bool attached = devicePathName == SimulatedTester.NormalPath && SimulatedTester.NormalPresent;
            return new SafeFileHandle(attached ? new IntPtr(1) : IntPtr.Zero, false);
        }

        public bool WriteOutputReport(SafeFileHandle writeHandle, byte[] outputReportBuffer)
        {
            return !writeHandle.IsInvalid && !writeHandle.IsClosed && SimulatedTester.WriteReport(outputReportBuffer);
        }

        public bool ReadInputReport(SafeFileHandle readHandle, byte[] inputReportBuffer)
        {
            return !readHandle.IsInvalid && !readHandle.IsClosed && SimulatedTester.ReadReport(inputReportBuffer);
        }
    }
}
