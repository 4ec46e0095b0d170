/*
 * Keeps the tester's results as one byte image of fixed-size slots and turns it into the on-screen
 * list, the current test view, saved files and CSV rows. Get_File_Directory maps list positions to
 * occupied slots through File_Numbers, and the listing, restoring and deleting methods all index
 * that map by position, so it must be rebuilt after programBuffer changes. restore_file_data
 * decodes one slot into the shared form fields that drawing and export read. Deleting zeroes slots
 * in place, while opening or reading a file replaces the whole image.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CableProwler
{
    public partial class MainForm
    {
        /// <summary>
        /// A slot of programBuffer holds a record when its valid word is FILE_VALID; an erased slot
        /// holds zeros.
        /// </summary>
        const uint FILE_VALID = 0xA5A5A5A5;

        /// <summary>The results file the exit saves and the next start opens.</summary>
        static readonly string ResultsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestResults.dat");
        const string ResultsFilter = "Test results|*.dat";

        private void Get_File_Directory()
        {
            Number_of_files = 0;
            // Only slots whose first four bytes equal FILE_VALID enter File_Numbers, in slot
            // order. For example, if slots 0 and 2 hold records and slot 1 was erased,
            // File_Numbers starts 0, 2 and Number_of_files is 2.
            for (ushort slot = 0; slot < MAX_FILES; slot++)
                if (BitConverter.ToUInt32(programBuffer, slot * FILE_SIZE) == FILE_VALID)
                    File_Numbers[Number_of_files++] = slot;
        }

        private file_type read_record(ushort slot)
        {
            // Pinning stops the array from moving while Marshal reads a file_type at the slot's
            // address, which is slot * FILE_SIZE bytes in. The finally block frees the handle even
            // if marshalling throws.
            GCHandle pinned = GCHandle.Alloc(programBuffer, GCHandleType.Pinned);
            try
            {
                return (file_type)Marshal.PtrToStructure(pinned.AddrOfPinnedObject() + slot * FILE_SIZE, typeof(file_type));
            }
            finally
            {
                pinned.Free();
            }
        }

        private void Display_files()
        {
            // The slot map is rebuilt first so that each name added below sits at the same
            // position as its File_Numbers entry.
            Get_File_Directory();
            FileSelectValue.Items.Clear();
            for (int n = 0; n < Number_of_files; n++)
            {
                Ftemp_data = read_record(File_Numbers[n]);
                FileSelectValue.Items.Add(Ftemp_data.File_Name);
            }
        }

        /// <summary>
        /// Loads the n-th listed record for MainForm_Paint. Bits of mode: 0-2 screen (1 coax,
        /// 2 cable, 3 network), 3 meters, 4 fail, 8 split view; cable: 5 remote found, 6 voice,
        /// 7 T568B, 9 pair order, 10 voltage, 11 wire short, 12 crossover; network: 5-6 PoE
        /// mode (0 B, 1 A, 2 none), 7 PoE+, 9 gigabit link.
        /// </summary>
        private void restore_file_data(byte n)
        {
            // n is a list position, not a slot. A position past the list leaves the current view
            // unchanged.
            if (n >= Number_of_files) return;
            file_data = read_record(File_Numbers[n]);
            Data_modes = file_data.mode;
            // Only screen value 1 counts as coax. Values 2 and 3 both leave coax_mode false.
            coax_mode = (Data_modes & 7) == 1;
            meters = (Data_modes & 0x0008) != 0;
            remote_found = (Data_modes & 0x0020) != 0;
            Voice_mode = (Data_modes & 0x0040) != 0;
            Wire_Type = (Data_modes & 0x0080) != 0;
            Pair_order = (Data_modes & 0x0200) != 0;
            vshort = (Data_modes & 0x0400) != 0;
            Wshort = (Data_modes & 0x0800) != 0;
            crossover = (Data_modes & 0x1000) != 0;
            // Bits 5-6 are read as a number, so mode 0x0040 gives PoE_mode 2. These network fields
            // share bits with remote_found, Voice_mode, Wire_Type and Pair_order, so the screen in
            // bits 0-2 decides which set is meaningful.
            PoE_mode = (byte)((Data_modes >> 5) & 3);
            PoE_Plus = (Data_modes & 0x0080) != 0;
            // Bit 9 becomes the register's top bit: with 0x0200 set it is 0x8000, otherwise 0.
            FastLink_Register = (ushort)((Data_modes & 0x0200) != 0 ? 0x8000 : 0);

            pair1_length = file_data.pair1_length;
            pair2_length = file_data.pair2_length;
            pair3_length = file_data.pair3_length;
            pair4_length = file_data.pair4_length;
            // The saved NVP goes to either the coax or the RJ45 setting, depending on the screen,
            // and the other setting keeps its value.
            if (coax_mode) Coax_NVP = file_data.NVP;
            else RJ45_NVP = file_data.NVP;
            Enet_volts_min = file_data.Enet_volts_min;
            Enet_volts_high = file_data.Enet_volts_high;
            Enet_volts_Amps = file_data.Enet_volts_Amps;
            Port_Status_capability = file_data.Port_Status_capability;
            Port_Status_link = file_data.Port_Status_link;
            file_data.x_val.CopyTo(x_val, 0);
            // The copy runs over the form array's length, so the record's Split_wire must be at
            // least that long.
            for (int i = 0; i < Split_wire.Length; i++) Split_wire[i] = file_data.Split_wire[i];
            pair_short = file_data.pair_short;
            ID_found = file_data.ID_found;
            TestName.Text = file_data.File_Name;
        }

        /// <summary>
        /// Ends of the lines display_split_wires draws: slot n's bottom end is 10 px right of its
        /// label (pair order 1 2 | 3 6 | 4 5 | 7 8, or voice 1 6 | 2 5 | 3 4, 15 px apart and
        /// 20 px between pairs), and its top end 32 px right of that.
        /// </summary>
        void Setup_split_wire_positions()
        {
            for (int n = 1; n < Bposx.Length; n++)
            {
                // Every second slot adds 5 px for the gap between pairs. For example, n = 3 gives
                // 10 + 30 + 5 = 45 and Rposx 77. Index 0 is never set.
                Bposx[n] = (ushort)(10 + 15 * (n - 1) + 5 * ((n - 1) / 2));
                Rposx[n] = (ushort)(Bposx[n] + 32);
            }
        }

        private void delete_file(byte n)
        {
            // Zeroing the slot clears its valid word, so the next Get_File_Directory drops it.
            // Later records keep their old positions until the list is rebuilt.
            Array.Clear(programBuffer, File_Numbers[n] * FILE_SIZE, FILE_SIZE);
            Changed = true;
        }

        private void delete_all_files()
        {
            Array.Clear(programBuffer, 0, programBuffer.Length);
            Changed = true;
        }

        private void OpenFile()
        {
            // Without a results file, programBuffer and the list stay as they were.
            if (File.Exists(ResultsFile)) read_results_file(ResultsFile);
        }

        private void read_results_file(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                programBuffer = (byte[])formatter.Deserialize(stream);
            Display_files();
            if (FileSelectValue.Items.Count != 0) FileSelectValue.SelectedIndex = 0;
        }

        /// <summary>Writes the list to the results file at exit, else to a file the user names.</summary>
        private void SaveFile(bool atExit)
        {
            string fileName = ResultsFile;
            if (!atExit)
            {
                saveFileDialog1.Title = Save_File[Language];
                saveFileDialog1.Filter = ResultsFilter;
                // Cancelling returns without writing anything.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
                fileName = saveFileDialog1.FileName;
            }
            using (FileStream stream = File.Create(fileName))
                formatter.Serialize(stream, programBuffer);
        }

        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Title = Open_File[Language];
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = ResultsFilter;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                read_results_file(openFileDialog1.FileName);
                // A file opened here counts as a change, while the start-up load through OpenFile
                // does not.
                Changed = true;
            }
        }

        private void saveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFile(false);
        }

        /// <summary>
        /// One row per selected test, as the PDF report takes them: lengths in the unit the test
        /// was saved in, PoE volts for a network test.
        /// </summary>
        private void SaveCSV()
        {
            SaveFileDialog outputFileDialog1 = new SaveFileDialog();
            outputFileDialog1.Title = "Select CSV output file:";
            outputFileDialog1.Filter = "CSV|*.csv";
            outputFileDialog1.FileName = "Test Results.csv";
            if (outputFileDialog1.ShowDialog() != DialogResult.OK) return;
            using (StreamWriter csv = new StreamWriter(outputFileDialog1.FileName))
            {
                csv.WriteLine("Test Name,Test Type,Result,Pair 1,Pair 2,Pair 3,Pair 4,Unit,NVP %,Remote ID,PoE Min V,PoE Max V");
                for (int x = 0; x < FileSelectValue.Items.Count; x++)
                {
                    if (!FileSelectValue.GetSelected(x)) continue;
                    // Each restore overwrites the view fields and TestName, which is why the
                    // selected record is loaded again after the loop.
                    restore_file_data((byte)x);
                    int screen = Data_modes & 7;
                    string type = screen == 1 ? "Coax" : screen == 3 ? "Network" : Voice_mode ? "Voice" : "Data";
                    // The number of length columns filled depends on the test: coax 1, voice 3,
                    // data 4 and network none. The remaining pair columns stay empty.
                    int pairs = screen == 1 ? 1 : screen == 3 ? 0 : Voice_mode ? 3 : 4;
                    double[] lengths = { pair1_length, pair2_length, pair3_length, pair4_length };
                    // The name is quoted and its quotes are doubled, so commas and quotes inside
                    // it stay within one field.
                    string row = "\"" + TestName.Text.Replace("\"", "\"\"") + "\"," + type + "," + ((Data_modes & 16) != 0 ? "FAIL" : "PASS");
                    for (int pair = 0; pair < 4; pair++)
                        row += pair < pairs ? string.Format(CultureInfo.InvariantCulture, ",{0:f1}", lengths[pair] * (meters ? 0.3048 : 1)) : ",";
                    if (screen == 3)
                        row += string.Format(CultureInfo.InvariantCulture, ",,,,{0:f1},{1:f1}", Enet_volts_min, Enet_volts_high);
                    else
                        row += string.Format(CultureInfo.InvariantCulture, ",{0},{1:f1},{2},,", meters ? "m" : "ft", (coax_mode ? Coax_NVP : RJ45_NVP) * 100, ID_found);
                    csv.WriteLine(row);
                }
            }
            // Reloads the record the list has selected, so the view matches it again after the
            // export.
            restore_file_data((byte)FileSelectValue.SelectedIndex);
        }
    }
}
