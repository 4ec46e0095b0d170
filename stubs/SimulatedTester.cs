// Stand-in for the handheld cable tester and its USB layer: there is no device here, so this
// one simulated tester answers the HID layer stand-in (Hid, DeviceManagement) and the CyUSB
// stand-in. It is not the tester's firmware; it only keeps what a run needs.
//   TESTER_MEMORY  path of the tester's result memory (24576 bytes, 256 slots of 96 bytes).
//                  The tester is attached while this file exists; what the program writes to
//                  the tester's memory goes back into it.
//   TESTER_TYPE    C or E: the hardware version the tester reports; any other value or none
//                  reports neither.
//   TESTER_MODE    bootloader: the tester starts in its bootloader (product ID 2).
// The bootloader reports silicon ID SiliconID; when an update completes it writes the rows it
// was given to TESTER_MEMORY + ".cyacd" and returns the tester to normal mode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Bootloader_Utils;
using CableProwler.Code;

namespace Stubs
{
    internal static class SimulatedTester
    {
        public const int VendorID = 0x27D6, ProductID = 0x0001, BootloaderProductID = 0x0002;
        public const uint SiliconID = 0x1A2B3C4D;
        public const byte SiliconRevision = 0;
        public const int ReportLength = 65;
        public const string NormalPath = @"\\?\hid#vid_27d6&pid_0001#simulated";
        public const string BootloaderPath = @"\\?\hid#vid_27d6&pid_0002#simulated";

        // Report commands (byte 1 of an output report; byte 0 is the report ID).
        const byte CMD_VERSION = 0, CMD_RUN_BOOTLOADER = 2, CMD_READ_MEMORY = 5, CMD_WRITE_MEMORY = 6;
        const int BLOCK_SIZE = 32;

        static string memoryPath;   // null while detached
        static bool bootloader;
        static byte[] answer;       // the input report the tester has ready, null when none
        static List<string> rows = new List<string>();
        static List<byte> rowData = new List<byte>();

        static readonly List<Action<string, bool>> watchers = new List<Action<string, bool>>();
        static System.Windows.Forms.Timer watch;
        static bool normalWas, bootloaderWas;

        public static bool NormalPresent
        {
            get { return Attached() && !bootloader; }
        }

        public static bool BootloaderPresent
        {
            get { return Attached() && bootloader; }
        }

        static bool Attached()
        {
            string path = Environment.GetEnvironmentVariable("TESTER_MEMORY");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) path = null;
            if (path != memoryPath)
            {
                // Plugged in (or swapped): it starts as TESTER_MODE says.
                memoryPath = path;
                bootloader = Environment.GetEnvironmentVariable("TESTER_MODE") == "bootloader";
                answer = null;
            }
            return memoryPath != null;
        }

        /// <summary>
        /// Calls handler(devicePath, arrived) on the UI thread after each device appears or goes,
        /// as the system reports a re-enumeration: removals first, never inside the causing call.
        /// </summary>
        public static void Watch(Action<string, bool> handler)
        {
            if (watch == null)
            {
                normalWas = NormalPresent;
                bootloaderWas = BootloaderPresent;
                watch = new System.Windows.Forms.Timer();
                watch.Interval = 200;
                watch.Tick += delegate { Poll(); };
                watch.Start();
            }
            watchers.Add(handler);
        }

        public static void Unwatch(Action<string, bool> handler)
        {
            watchers.Remove(handler);
            if (watchers.Count == 0 && watch != null)
            {
                watch.Dispose();
                watch = null;
            }
        }

        static void Poll()
        {
            bool normal = NormalPresent, boot = BootloaderPresent;
            var changes = new List<KeyValuePair<string, bool>>();
            if (normalWas && !normal) changes.Add(new KeyValuePair<string, bool>(NormalPath, false));
            if (bootloaderWas && !boot) changes.Add(new KeyValuePair<string, bool>(BootloaderPath, false));
            if (!normalWas && normal) changes.Add(new KeyValuePair<string, bool>(NormalPath, true));
            if (!bootloaderWas && boot) changes.Add(new KeyValuePair<string, bool>(BootloaderPath, true));
            normalWas = normal;
            bootloaderWas = boot;
            foreach (var change in changes)
                foreach (var handler in watchers.ToArray())
                    handler(change.Key, change.Value);
        }

        /// <summary>An output report to the tester in normal mode; false when it is not there.</summary>
        public static bool WriteReport(byte[] report)
        {
            if (!NormalPresent) return false;
            int offset = report[2] | report[3] << 8;
            switch (report[1])
            {
                case CMD_VERSION:
                    string type = Environment.GetEnvironmentVariable("TESTER_TYPE");
                    answer = new byte[ReportLength];
                    if (type == "C" || type == "E") answer[1] = (byte)type[0];
                    break;
                case CMD_RUN_BOOTLOADER:
                    bootloader = true;
                    answer = null;
                    break;
                case CMD_READ_MEMORY:
                    answer = new byte[ReportLength];
                    using (FileStream memory = File.OpenRead(memoryPath))
                    {
                        memory.Position = offset;
                        memory.Read(answer, 1, BLOCK_SIZE);
                    }
                    break;
                case CMD_WRITE_MEMORY:
                    using (FileStream memory = File.OpenWrite(memoryPath))
                    {
                        memory.Position = offset;
                        memory.Write(report, 4, BLOCK_SIZE);
                    }
                    break;
            }
            return true;
        }

        /// <summary>The tester's answer to the last command; false when none is ready.</summary>
        public static bool ReadReport(byte[] report)
        {
            if (!NormalPresent || answer == null) return false;
            Array.Copy(answer, report, ReportLength);
            answer = null;
            return true;
        }

        /// <summary>A bootloader packet (DataBuf[1..]): see BootloaderPacket for the layout.</summary>
        public static bool WriteBootloader(byte[] dataBuf)
        {
            if (!BootloaderPresent) return false;
            byte[] payload = new byte[dataBuf[2]];
            Array.Copy(dataBuf, 3, payload, 0, payload.Length);
            switch (dataBuf[1])
            {
                case BootloaderPacket.ENTER:
                    rows.Clear();
                    rowData.Clear();
                    byte[] id = BitConverter.GetBytes(SiliconID);
                    Answer(ReturnCodes.CYRET_SUCCESS, id[0], id[1], id[2], id[3], SiliconRevision);
                    break;
                case BootloaderPacket.SEND_DATA:
                    rowData.AddRange(payload);
                    Answer(ReturnCodes.CYRET_SUCCESS);
                    break;
                case BootloaderPacket.PROGRAM_ROW:
                    for (int i = 4; i < payload.Length; i++) rowData.Add(payload[i]);
                    var record = new List<byte> { payload[0], payload[1], payload[2], (byte)(rowData.Count >> 8), (byte)rowData.Count };
                    record.AddRange(rowData);
                    record.Add(payload[3]);
                    rowData.Clear();
                    if (BootloaderPacket.Sum(record.ToArray()) != 0)
                    {
                        Answer(ReturnCodes.CYRET_ERR_CHECKSUM);
                        break;
                    }
                    rows.Add(":" + BootloaderPacket.ToHex(record.ToArray()));
                    Answer(ReturnCodes.CYRET_SUCCESS);
                    break;
                case BootloaderPacket.EXIT:
                    var image = new StringBuilder();
                    image.AppendLine(SiliconID.ToString("X8") + SiliconRevision.ToString("X2") + "00");
                    foreach (string row in rows) image.AppendLine(row);
                    File.WriteAllText(memoryPath + ".cyacd", image.ToString());
                    bootloader = false;
                    answer = null;
                    break;
            }
            return true;
        }

        static void Answer(ReturnCodes status, params byte[] data)
        {
            answer = new byte[ReportLength];
            answer[1] = (byte)status;
            answer[2] = (byte)data.Length;
            data.CopyTo(answer, 3);
        }

        /// <summary>The bootloader's answer (DataBuf[1..] = status, length, data).</summary>
        public static bool ReadBootloader(byte[] dataBuf)
        {
            if (!BootloaderPresent || answer == null) return false;
            Array.Copy(answer, 1, dataBuf, 1, ReportLength - 1);
            answer = null;
            return true;
        }
    }
}
