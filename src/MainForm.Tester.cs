using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyUSB;

namespace CableProwler
{
    public partial class MainForm
    {
        const int WM_DEVICECHANGE = 0x0219;
        // Commands of the tester's report protocol, in byte 0 of what WriteToUSB sends, beside
        // 0 (version) and 2 (run the bootloader, see Begin_Download_Click). ReadFromUSB reads the
        // answer into buffer, whose byte 0 is the report ID.
        const byte USB_VERSION = 0;         // answer: 'C', 'E' or neither in byte 1
        const byte USB_READ_MEMORY = 5;     // 5, offset low, offset high: answer USB_BLOCK_SIZE bytes from byte 1
        const byte USB_WRITE_MEMORY = 6;    // 6, offset low, offset high, USB_BLOCK_SIZE bytes: no answer
        const int USB_BLOCK_SIZE = 32;

        private void Startup()
        {
            MyDeviceManagement.RegisterForDeviceNotifications(Handle, ref deviceNotificationHandle);
            usbHIDDevices = new USBDeviceList(CyConst.DEVICES_HID);
            usbHIDDevices.DeviceAttached += new EventHandler(usbHIDDevices_DeviceAttached);
            usbHIDDevices.DeviceRemoved += new EventHandler(usbHIDDevices_DeviceRemoved);
        }

        private void Shutdown()
        {
            if (m_checkDevicesTimer != null) m_checkDevicesTimer.Dispose();
            if (usbHIDDevices == null) return;
            MyDeviceManagement.StopReceivingDeviceNotifications(deviceNotificationHandle);
            usbHIDDevices.Dispose();
            usbHIDDevices = null;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE) OnDeviceChange(m);
            base.WndProc(ref m);
        }

        private void HandleException(string moduleName, Exception e)
        {
            MessageBox.Show(moduleName + "\r\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void disableButtons()
        {
            enableButtons(false);
        }

        private void enableButtons(bool enabled = true)
        {
            foreach (Button button in groupBox1.Controls.OfType<Button>().Concat(groupBox3.Controls.OfType<Button>()))
                button.Enabled = enabled;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Cable_Prowler_Controller[Language] + "\r\nVersion " + typeof(MainForm).Assembly.GetName().Version, About[Language]);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The firmware file of the last Load File, restored as Load_File_Click_1 leaves it.
            string lastFile = Properties.Settings.Default.DefaultProgramFileName;
            if (File.Exists(lastFile))
            {
                Chosen_File_Cyacd = lastFile;
                textBox1.Text = Path.GetFileName(Chosen_File_Cyacd);
                lines = File.ReadAllLines(Chosen_File_Cyacd).Length - 1;
                progressBarStepSize = 100 / (double)lines;
                Cyacd_found = true;
            }
        }

        /// <summary>
        /// Looks for the tester by myVendorID / myProductID and opens its handle. Once it is
        /// found, the no-tester poll stops.
        /// </summary>
        private bool FindTheProwlerHid()
        {
            myDeviceDetected = MyDeviceManagement.FindDevice(myVendorID, myProductID, ref myDevicePathName);
            if (myDeviceDetected)
            {
                hidHandle = MyHid.OpenDevice(myDevicePathName);
                readHandle = hidHandle;
                writeHandle = hidHandle;
                myDeviceDetected = !hidHandle.IsInvalid;
            }
            if (myDeviceDetected)
            {
                toolStripStatusLabel1.Text = Cable_Prowler_Detected[Language];
                if (m_checkDevicesTimer != null) m_checkDevicesTimer.Stop();
            }
            else toolStripStatusLabel1.Text = Cable_Prowler_not_Found[Language];
            return myDeviceDetected;
        }

        private void ReadTypeFromCableProwler()
        {
            if (WriteToUSB(new byte[] { USB_VERSION }) && ReadFromUSB())
            {
                hardware_type_C = buffer[1] == 'C';
                hardware_type_E = buffer[1] == 'E';
            }
        }

        /// <summary>Sends data as one output report (report ID 0 in front).</summary>
        private bool WriteToUSB(byte[] data)
        {
            Array.Clear(OutputReportBuffer, 0, OutputReportBuffer.Length);
            data.CopyTo(OutputReportBuffer, 1);
            return MyHid.WriteOutputReport(writeHandle, OutputReportBuffer);
        }

        private bool ReadFromUSB()
        {
            return MyHid.ReadInputReport(readHandle, buffer);
        }

        /// <summary>Finds the tester if it is not yet detected, else shows "No ... Detected".</summary>
        private bool tester_found()
        {
            if (!myDeviceDetected) FindTheProwlerHid();
            if (!myDeviceDetected) MessageBox.Show(No_Cable_Prowler_Detected[Language]);
            return myDeviceDetected;
        }

        /// <summary>
        /// Reads the tester's whole result memory into image, or writes image to it, one report
        /// per USB_BLOCK_SIZE bytes. When the tester stops answering, shows "No ... Detected".
        /// </summary>
        private bool transfer_memory(byte command, byte[] image)
        {
            byte[] packet = new byte[3 + USB_BLOCK_SIZE];
            packet[0] = command;
            for (int offset = 0; offset < image.Length; offset += USB_BLOCK_SIZE)
            {
                packet[1] = (byte)offset;
                packet[2] = (byte)(offset >> 8);
                if (command == USB_WRITE_MEMORY) Array.Copy(image, offset, packet, 3, USB_BLOCK_SIZE);
                if (!WriteToUSB(packet) || (command == USB_READ_MEMORY && !ReadFromUSB()))
                {
                    MessageBox.Show(No_Cable_Prowler_Detected[Language]);
                    return false;
                }
                if (command == USB_READ_MEMORY) Array.Copy(buffer, 1, image, offset, USB_BLOCK_SIZE);
            }
            return true;
        }

        private void ReadFromCableProwler_Click(object sender, EventArgs e)
        {
            if (!tester_found()) return;
            disableButtons();
            byte[] image = new byte[programBuffer.Length];
            if (transfer_memory(USB_READ_MEMORY, image))
            {
                programBuffer = image;
                Changed = true;
                Display_files();
                if (FileSelectValue.Items.Count != 0) FileSelectValue.SelectedIndex = 0;
                updateStatusLog(Read_Cable_Prowler[Language] + ": " + Number_of_files + " " + Files[Language] + "\r\n");
            }
            enableButtons();
        }

        private void WriteToCableProwler_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(erase_device_confirmation[Language], Write_Cable_Prowler[Language],
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                writeChangesToProwler(true);
        }

        /// <summary>
        /// Writes the list as it now stands to the tester's memory, or, for erase, an erased
        /// memory. Export and Clear Tester Memory both come here.
        /// </summary>
        private void writeChangesToProwler(bool erase)
        {
            if (!tester_found()) return;
            disableButtons();
            if (transfer_memory(USB_WRITE_MEMORY, erase ? new byte[programBuffer.Length] : programBuffer))
                updateStatusLog((erase ? Write_Cable_Prowler[Language] : exportResultsButton.Text) + "\r\n");
            enableButtons();
        }
    }
}
