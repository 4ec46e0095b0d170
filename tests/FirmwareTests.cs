/*
 * Runs firmware updates against the simulated tester. Each test attaches a tester memory image,
 * writes a .cyacd file into its temporary folder and presses the window's load and download
 * buttons on the UI thread. It then checks the status log, the dialogs that were answered, and the
 * file the simulated bootloader writes at the memory path plus ".cyacd". That file is written only
 * when the bootloader gets its exit packet, so if it is missing, the update stopped before
 * finishing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CableProwler.Tests
{
    /// <summary>Firmware update through the simulated tester's bootloader in stubs/.</summary>
    public class FirmwareTests : TesterTest
    {
        /// <summary>A .cyacd row: array ID, row number, length, data, and the checksum that makes them sum to 0.</summary>
        static string Row(byte array, ushort row, int length, int checksumError = 0)
        {
            // The data has six bytes around it: the array ID, the row number and the length (both
            // big-endian) before it, and the checksum after it.
            byte[] bytes = new byte[6 + length];
            bytes[0] = array;
            bytes[1] = (byte)(row >> 8);
            bytes[2] = (byte)row;
            bytes[3] = (byte)(length >> 8);
            bytes[4] = (byte)length;
            // Data bytes depend on the row number so that rows differ; row 1 holds 7, 8, 9 and so
            // on.
            for (int i = 0; i < length; i++) bytes[5 + i] = (byte)(row * 7 + i);
            // The checksum is the negated low byte of the sum of all bytes before it, so a good
            // row sums to 0. For Row(0, 0, 128) the sum is 128 + 8128 = 8256, whose low byte is
            // 0x40, so the checksum is 0xC0. A nonzero checksumError leaves that much over, and
            // the simulated bootloader answers it with CYRET_ERR_CHECKSUM.
            bytes[5 + length] = (byte)(-bytes.Take(5 + length).Sum(b => b) + checksumError);
            return ":" + BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// There are two arrays, and the last row of array 0 is shorter, so the bootloader gets
        /// rows of different lengths.
        /// </summary>
        static readonly string[] Rows = { Row(0, 0, 128), Row(0, 1, 128), Row(0, 2, 40), Row(1, 0, 64) };

        string Firmware(string name, uint siliconID, params string[] rows)
        {
            string path = Path.Combine(Temp, name);
            // The header line is the silicon ID as eight hex digits followed by 0000. This is the
            // same header the simulated bootloader writes for its SiliconID with revision 0.
            File.WriteAllLines(path, new[] { siliconID.ToString("X8") + "0000" }.Concat(rows));
            return path;
        }

        string Log
        {
            get { return form.Get<TextBox>("textBox_StatusLog").Text; }
        }

        [Fact]
        public void UpdateProgramsEveryRowAndTheTesterComesBack()
        {
            Attach(Records.Memory(), "C");
            Start();
            Ui.FileName = Firmware("Tester Version C.cyacd", 0x1A2B3C4D, Rows);
            Ui.Run(() =>
            {
                form.Press("Load_File");
                Assert.Equal("Tester Version C.cyacd", form.Get<TextBox>("textBox1").Text);
                form.Press("Begin_Download");
                Ui.Pump(() => Log.Contains("Update Success!"));
                Assert.Contains("Cable Tester Update Success! Finished at ", Log);
                Assert.Equal(100, form.Get<ProgressBar>("progressBar1").Value);
                Ui.Pump(() => Status == "Cable Tester Detected Version C");
                Assert.Equal("Cable Tester Detected Version C", Status);
            });
            // After the header, the written file must hold the same rows in the same order, which
            // shows that every row arrived intact.
            Assert.Equal(Rows, File.ReadAllLines(Memory + ".cyacd").Skip(1));
            Assert.Equal(Ui.FileName, Properties.Settings.Default.DefaultProgramFileName);
            // The one recorded message is the title of the Load File dialog, so no message box
            // appeared.
            Assert.Empty(Ui.Messages.Skip(1));
        }

        [Fact]
        public void FileForAnotherSiliconIDTakesTheMismatchBranch()
        {
            Attach(Records.Memory(), "C");
            // The file of the last Load File is loaded again at the start.
            Properties.Settings.Default.DefaultProgramFileName = Firmware("Tester Version C.cyacd", 0x11223344, Rows);
            Start();
            Ui.Run(() =>
            {
                Assert.Equal("Tester Version C.cyacd", form.Get<TextBox>("textBox1").Text);
                form.Press("Begin_Download");
                Ui.Pump(() => Ui.Messages.Count > 0);
                Assert.Contains("Firmware missmatch with Cable Tester type", Log);
            });
            Assert.StartsWith("Firmware missmatch with Cable Tester type", Ui.Messages.Single());
            Assert.False(File.Exists(Memory + ".cyacd"));
        }

        [Fact]
        public void RowWithABadChecksumFailsWithoutProgramming()
        {
            // The tester waits in its bootloader, so the update starts at once.
            Attach(Records.Memory(), "C");
            Environment.SetEnvironmentVariable("TESTER_MODE", "bootloader");
            // The second row's checksum is off by one, so the first row is programmed and then the
            // second is refused.
            Properties.Settings.Default.DefaultProgramFileName = Firmware("Tester.cyacd", 0x1A2B3C4D, Rows[0], Row(0, 1, 16, 1));
            Start();
            Ui.Run(() => form.Press("Begin_Download"));
            Assert.Contains("CYRET_ERR_CHECKSUM", Ui.Messages.Single());
            Assert.False(File.Exists(Memory + ".cyacd"));
        }

        [Fact]
        public void VersionEFileIsRefusedForAVersionCTester()
        {
            Attach(Records.Memory(), "C");
            Properties.Settings.Default.DefaultProgramFileName = Firmware("Tester Version E.cyacd", 0x1A2B3C4D, Rows);
            Start();
            Ui.Answer = "No";
            Ui.Run(() =>
            {
                form.Press("Begin_Download");
                Ui.Pump(() => false, 1000);
                Assert.Equal("Cable Tester Detected Version C", Status);
            });
            Assert.Equal("Wrong firmware for hardware!\nFirmware file: Version E\nhardware: other", Ui.Messages[0]);
            Assert.Equal("Installing wrong firmware!\nContinue?", Ui.Messages[1]);
            Assert.False(File.Exists(Memory + ".cyacd"));
        }
    }
}
