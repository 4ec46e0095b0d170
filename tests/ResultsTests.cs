/*
 * Checks how the window lists, shows, deletes, saves and exports test results. Each test first
 * writes a results file at SavedList, which the window opens when it starts. It then works the
 * window on its UI thread through reflection: it selects list entries, presses buttons and menu
 * items, and calls OnPaint into an off-screen bitmap so the drawing code runs and stores its
 * positions. File dialogs are answered with Ui.FileName, and the saved or exported files are then
 * read back directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CableProwler.Tests
{
    public class ResultsTests : WindowTest
    {
        void StartWithList(params byte[][] records)
        {
            // The list is saved before Start, because the window reads it while starting.
            Records.SaveList(SavedList, Records.Memory(records));
            Start();
        }

        /// <summary>
        /// Paints once into a bitmap the size of the client area. Nothing is shown, but the paint
        /// handler updates the form's drawing fields that the tests then read.
        /// </summary>
        void Paint()
        {
            using (var screen = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
            using (Graphics graphics = Graphics.FromImage(screen))
                form.Call("OnPaint", new PaintEventArgs(graphics, form.ClientRectangle));
        }

        [Fact]
        public void ViewingEachKindOfTestSetsWhatItsScreenShows()
        {
            StartWithList(Records.Coax, Records.Cable, Records.Network);
            Ui.Run(() =>
            {
                // The start opens the saved list and shows its first test.
                Assert.Equal(new[] { "Coax A", "Cable B", "Net C" }, form.Listed());
                Assert.Equal("Coax A", form.Get<Label>("TestName").Text);
                Assert.Equal(1 | 8 | 16, form.Get<ushort>("Data_modes"));
                Assert.True(form.Get<bool>("coax_mode") && form.Get<bool>("meters"));
                Assert.Equal(0.82, form.Get<double>("Coax_NVP"), 5);
                Assert.Equal(100, form.Get<double>("pair1_length"));
                Assert.Equal(3, form.Get<byte>("ID_found"));
                Assert.Equal(1, form.Get<byte>("pair_short"));
                Paint();

                form.Select(1);
                Assert.Equal("Cable B", form.Get<Label>("TestName").Text);
                Assert.True(form.Get<bool>("remote_found") && form.Get<bool>("Voice_mode") && form.Get<bool>("Wire_Type") && form.Get<bool>("Pair_order"));
                Assert.False(form.Get<bool>("coax_mode") || form.Get<bool>("meters") || form.Get<bool>("vshort") || form.Get<bool>("Wshort"));
                Assert.Equal(0.7, form.Get<double>("RJ45_NVP"), 5);
                // RJ45_NVP is taken from the cable record, while Coax_NVP keeps the 0.82 of the
                // coax test viewed before it.
                Assert.Equal(0.82, form.Get<double>("Coax_NVP"), 5);
                Assert.Equal(51, form.Get<double>("pair2_length"));
                Assert.Equal(new ushort[] { 42, 57, 77, 92, 112, 127, 0, 0, 0 }, form.Get<ushort[]>("x_val"));
                Assert.Equal(new ushort[] { 0, 7, 6, 5, 4, 3, 2, 0, 0 }, form.Get<ushort[]>("Split_wire"));
                Paint();

                form.Select(2);
                Assert.Equal(1, form.Get<byte>("PoE_mode"));
                Assert.True(form.Get<bool>("PoE_Plus"));
                Assert.Equal(0x8000, form.Get<ushort>("FastLink_Register"));
                Assert.Equal(47.5, form.Get<double>("Enet_volts_min"));
                Assert.Equal(52.25, form.Get<double>("Enet_volts_high"));
                Assert.Equal(0x004F, form.Get<ushort>("Port_Status_capability"));
                Assert.Equal(0x26A0, form.Get<ushort>("Port_Status_link"));
                Paint();

                // An emptied list reports index -1, which arrives as 255 and changes nothing.
                form.Call("restore_file_data", (byte)255);
                Assert.Equal("Net C", form.Get<Label>("TestName").Text);
            });
        }

        [Fact]
        public void SplitViewDrawsItsWiresUnderTheirLabels()
        {
            // Cable test, split view, no remote: display_split_wires draws pair order 1 2 | 3 6 | 4 5 | 7 8.
            StartWithList(Records.Record("Split", 2 | 256, new[] { 10f, 10, 10, 10 }, id: 0,
                xVal: new ushort[] { 0, 1, 2, 5, 3, 4, 6, 7, 0 }, split: new byte[] { 2, 1, 6, 5, 4, 3, 8, 7, 0 }));
            Ui.Run(() =>
            {
                Paint();
                // Labels sit at 0, 15, 35, 50, 70, 85, 105, 120: each bottom end 10 px to their right.
                Assert.Equal(new ushort[] { 10, 25, 45, 60, 80, 95, 115, 130 }, form.Get<ushort[]>("Bposx").Skip(1).Take(8));
                // Each right end lies 32 px to the right of its bottom end; for example, 10 + 32 =
                // 42.
                Assert.Equal(new ushort[] { 42, 57, 77, 92, 112, 127, 147, 162 }, form.Get<ushort[]>("Rposx").Skip(1).Take(8));
            });
        }

        [Fact]
        public void DeletingTestsChangesTheListThatTheNextStartOpens()
        {
            StartWithList(Records.Coax, Records.Cable, Records.Network);
            Ui.Run(() =>
            {
                // Deleting the first and last of three tests leaves Cable B, which then becomes
                // the shown test.
                form.Select(0, 2);
                form.Press("Delete_Test");
                Assert.Equal(new[] { "Cable B" }, form.Listed());
                Assert.Equal("Cable B", form.Get<Label>("TestName").Text);
            });
            // Closing saves the changed list, so the next start must list only Cable B.
            Close();

            Start();
            Ui.Run(() =>
            {
                Assert.Equal(new[] { "Cable B" }, form.Listed());
                form.Press("Delete_All_Tests");
                Assert.Empty(form.Listed());
                // With nothing left, no test is shown and the mode word is 0.
                Assert.Equal(0, form.Get<ushort>("Data_modes"));
            });
            Close();

            // The emptied list was saved as well, so this start finds no tests.
            Start();
            Ui.Run(() => Assert.Empty(form.Listed()));
        }

        [Fact]
        public void SelectAllButtonAndCtrlASelectEveryTest()
        {
            StartWithList(Records.Coax, Records.Cable, Records.Network);
            Ui.Run(() =>
            {
                ListBox list = form.Get<ListBox>("FileSelectValue");
                form.Press("selectAllButton");
                // Events are pumped until all three are selected, or for up to ten seconds, before
                // the count is asserted.
                Ui.Pump(() => list.SelectedIndices.Count == 3);
                Assert.Equal(3, list.SelectedIndices.Count);

                // One entry is selected first, so Ctrl+A has to widen the selection to all three.
                form.Select(1);
                form.Call("OnKeyUp", new KeyEventArgs(Keys.Control | Keys.A));
                Ui.Pump(() => list.SelectedIndices.Count == 3);
                Assert.Equal(3, list.SelectedIndices.Count);
            });
        }

        [Fact]
        public void SaveFileWritesAResultsFileThatOpenFileLists()
        {
            StartWithList(Records.Coax, Records.Network);
            string saved = Path.Combine(Temp, "site.dat");
            // FileName stays set, so the same path answers the save dialog now and the open dialog
            // after the restart.
            Ui.FileName = saved;
            Ui.Run(() => form.Press("saveFileToolStripMenuItem"));
            Close();
            // Deleting the saved list makes the next start empty, so listed tests can only come
            // from the opened file.
            File.Delete(SavedList);

            Start();
            Ui.Run(() =>
            {
                Assert.Empty(form.Listed());
                form.Press("openFileToolStripMenuItem");
                Assert.Equal(new[] { "Coax A", "Net C" }, form.Listed());
                Assert.Equal("Coax A", form.Get<Label>("TestName").Text);
            });
        }

        [Fact]
        public void CsvReportHasARowForEachSelectedTest()
        {
            StartWithList(Records.Coax, Records.Cable, Records.Network);
            string report = Path.Combine(Temp, "report.csv");
            Ui.FileName = report;
            Ui.Run(() =>
            {
                form.Select(0, 2);
                form.Press("createCSVReportToolStripMenuItem");
            });
            string[] rows = File.ReadAllLines(report);
            // There is a header row and one row per selected test; Cable B is not selected and
            // must not appear.
            Assert.Equal(3, rows.Length);
            Assert.StartsWith("Test Name,Test Type,Result,Pair 1", rows[0]);
            // Coax saved in meters: 100 ft is 30.5 m.
            Assert.Equal("\"Coax A\",Coax,FAIL,30.5,,,,m,82.0,3,,", rows[1]);
            // Voltages are written with one decimal, so 52.25 becomes 52.3. The fields that only
            // the coax row fills stay empty here.
            Assert.Equal("\"Net C\",Network,PASS,,,,,,,,47.5,52.3", rows[2]);
        }

        [Fact]
        public void SaveImageAndPdfReportCaptureTheScreen()
        {
            StartWithList(Records.Coax, Records.Cable);
            string image = Path.Combine(Temp, "screen.jpg");
            Ui.FileName = image;
            Ui.Run(() => form.Press("printToolStripMenuItem"));
            using (var saved = new Bitmap(image))
                Assert.Equal(new Size(3840, 2880), saved.Size);

            string pdf = Path.Combine(Temp, "report.pdf");
            Ui.FileName = pdf;
            Ui.Run(() =>
            {
                form.Select(0, 1);
                form.Press("savePDFToolStripMenuItem");
            });
            byte[] document = File.ReadAllBytes(pdf);
            // Only the %PDF signature at the start of the file is checked.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(document, 0, 4));

            // Tests listed but none selected: no report, and no broken file.
            string none = Path.Combine(Temp, "none.pdf");
            Ui.FileName = none;
            Ui.Run(() =>
            {
                // The selection is cleared while tests are still listed, which keeps this case
                // apart from an empty list.
                form.Get<ListBox>("FileSelectValue").ClearSelected();
                form.Press("savePDFToolStripMenuItem");
            });
            Assert.False(File.Exists(none));
        }
    }
}
