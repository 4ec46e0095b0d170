// Stand-in for the CyUSB library's HID device list, which no package registry serves: only the
// members the program calls, over the simulated tester (SimulatedTester.cs). The list holds the
// tester's bootloader while the tester is in bootloader mode.
using System;
using Stubs;

namespace CyUSB
{
    public static class CyConst
    {
        public const byte DEVICES_HID = 0x04;
    }

    public class USBDeviceList : IDisposable
    {
        private readonly CyHidDevice bootloader = new CyHidDevice();

        /// <summary>Raised on the UI thread after a device appears or goes.</summary>
        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        public USBDeviceList(byte deviceMask)
        {
            SimulatedTester.Watch(Changed);
        }

        public CyHidDevice this[int vendorID, int productID]
        {
            get
            {
                bool present = vendorID == SimulatedTester.VendorID && productID == SimulatedTester.BootloaderProductID
                    && SimulatedTester.BootloaderPresent;
                return present ? bootloader : null;
            }
        }

        private void Changed(string devicePath, bool arrived)
        {
            EventHandler handler = arrived ? DeviceAttached : DeviceRemoved;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            SimulatedTester.Unwatch(Changed);
        }
    }

    public class CyHidReport
    {
        public byte ID;
        public int RptByteLen = SimulatedTester.ReportLength;
        public byte[] DataBuf = new byte[SimulatedTester.ReportLength];
    }

    public class CyHidDevice
    {
        public CyHidReport Inputs = new CyHidReport();
        public CyHidReport Outputs = new CyHidReport();
        public CyHidReport Features = new CyHidReport();

        public bool WriteOutput()
        {
            return SimulatedTester.WriteBootloader(Outputs.DataBuf);
        }

        public bool ReadInput()
        {
            return SimulatedTester.ReadBootloader(Inputs.DataBuf);
        }
    }
}
