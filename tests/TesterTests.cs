/*
 * These xUnit tests drive the main window against a simulated tester whose memory is a file named
 * by environment variables. TesterTest points the simulator at a file under Temp and reads the
 * status bar text, and TesterTests checks detection at start, late attachment and removal, import,
 * export after a delete, and clearing memory. Stored reads the memory file back directly, so each
 * test can see what the window left on the tester rather than what it displays.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace CableProwler.Tests
{
    /// <summary>A window test with the simulated tester of stubs/.</summary>
    public abstract class TesterTest : WindowTest
    {
        protected string Memory
        {
            get { return Path.Combine(Temp, "tester.bin"); }
        }

        /// <summary>
        /// Writes the memory image before setting TESTER_MEMORY and TESTER_TYPE; an empty type
        /// stands for a tester of neither version.
        /// </summary>
        protected void Attach(byte[] memory, string type)
        {
            File.WriteAllBytes(Memory, memory);
            Environment.SetEnvironmentVariable("TESTER_MEMORY", Memory);
            Environment.SetEnvironmentVariable("TESTER_TYPE", type);
        }

        protected string Status
        {
            get { return form.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text; }
        }

    }

    /// <summary>The tester over USB.</summary>
    public class TesterTests : TesterTest
    {
        /// <summary>The names of the records in the tester's memory file.</summary>
        string[] Stored()
        {
            // Scans all 256 slots of Records.Slot bytes: a slot counts as used only when its first
            // four bytes read as 0xA5A5A5A5, and its name is the 22 ASCII bytes at offset 38 with
            // trailing NULs trimmed, so slot 2's name starts at 2 * Records.Slot + 38.
            byte[] memory = File.ReadAllBytes(Memory);
            return Enumerable.Range(0, 256)
                .Where(slot => BitConverter.ToUInt32(memory, slot * Records.Slot) == 0xA5A5A5A5)
                .Select(slot => Encoding.ASCII.GetString(memory, slot * Records.Slot + 38, 22).TrimEnd('\0'))
                .ToArray();
        }

        [Fact]
        public void DetectsAVersionCTesterAttachedAtStart()
        {
            Attach(Records.Memory(), "C");
            Start();
            Ui.Run(() =>
            {
                Assert.Equal("Cable Tester Detected Version C", Status);
                // When the tester is present at start, the device-check timer is never created.
                Assert.Null(form.Get<Timer>("m_checkDevicesTimer"));
            });
        }

        [Fact]
        public void AsksWhetherATesterOfNeitherVersionIsAnLVersion()
        {
            Attach(Records.Memory(), "");
            // Answers the "Tester version" question with No, which yields the Non L status.
            Ui.Answer = "No";
            Start();
            Ui.Run(() => Assert.Equal("Cable Tester Detected Version Non L", Status));
            Assert.Equal(new[] { "Tester version" }, Ui.Messages);
        }

        [Fact]
        public void DetectsAVersionETesterAttachedLaterAndItsRemoval()
        {
            // The variables are set but no memory file exists yet, so the window starts without a
            // tester.
            Environment.SetEnvironmentVariable("TESTER_MEMORY", Memory);
            Environment.SetEnvironmentVariable("TESTER_TYPE", "E");
            Start();
            Ui.Run(() => Assert.Equal("Cable Tester not Found", Status));

            File.WriteAllBytes(Memory, Records.Memory());
            Ui.Run(() =>
            {
                // Detection happens asynchronously after the file appears, so messages are pumped
                // until the status changes; the timer is then disabled.
                Ui.Pump(() => Status == "Cable Tester Detected Version E");
                Assert.Equal("Cable Tester Detected Version E", Status);
                Assert.False(form.Get<Timer>("m_checkDevicesTimer").Enabled);
            });

            // Unplugged: WM_DEVICECHANGE reaches OnDeviceChange, which forgets the tester.
            File.Delete(Memory);
            Ui.Run(() =>
            {
                // Waits for the flag to clear, then checks that the device handle was closed as
                // well.
                Ui.Pump(() => !form.Get<bool>("myDeviceDetected"));
                Assert.False(form.Get<bool>("myDeviceDetected"));
                Assert.True(form.Get<Microsoft.Win32.SafeHandles.SafeFileHandle>("hidHandle").IsClosed);
            });
        }

        [Fact]
        public void ImportListsTheTestsStoredOnTheTester()
        {
            Attach(Records.Memory(Records.Coax, Records.Cable, Records.Network), "C");
            Start();
            Ui.Run(() =>
            {
                form.Press("ReadFromCableProwler");
                // Records are listed in slot order, the first one is shown as the current test,
                // and the import marks the list as changed.
                Assert.Equal(new[] { "Coax A", "Cable B", "Net C" }, form.Listed());
                Assert.Equal("Coax A", form.Get<Label>("TestName").Text);
                Assert.True(form.Get<bool>("Changed"));
                Assert.Contains("Import Test Results: 3 Files", form.Get<TextBox>("textBox_StatusLog").Text);
            });
        }

        [Fact]
        public void ImportWithNoTesterSaysNoneIsDetected()
        {
            Start();
            Ui.Run(() => form.Press("ReadFromCableProwler"));
            Assert.Equal(new[] { "No Cable Tester Detected" }, Ui.Messages);
            Ui.Run(() => Assert.Empty(form.Listed()));
        }

        [Fact]
        public void ExportAfterADeleteLeavesTheOtherTestsOnTheTester()
        {
            Attach(Records.Memory(Records.Coax, Records.Cable, Records.Network), "C");
            Start();
            Ui.Run(() =>
            {
                form.Press("ReadFromCableProwler");
                // Index 1 is "Cable B", so after export the other two remain in their original
                // order.
                form.Select(1);
                form.Press("Delete_Test");
                form.Press("exportResultsButton");
            });
            Assert.Equal(new[] { "Coax A", "Net C" }, Stored());
        }

        [Fact]
        public void ClearTesterMemoryAsksThenErasesTheTester()
        {
            Attach(Records.Memory(Records.Coax, Records.Cable), "C");
            Start();
            Ui.Answer = "No";
            // Answering No leaves both records in place after exactly one confirmation prompt.
            Ui.Run(() => form.Press("WriteToCableProwler"));
            Assert.Equal(new[] { "Coax A", "Cable B" }, Stored());
            Assert.StartsWith("Are you sure you want to delete test files on unit?", Ui.Messages.Single());

            Ui.Answer = "Yes";
            Ui.Run(() => form.Press("WriteToCableProwler"));
            Assert.Empty(Stored());
            // After erasing, the memory file still exists and keeps a length of 24576 bytes.
            Assert.Equal(24576, new FileInfo(Memory).Length);
        }
    }
}
