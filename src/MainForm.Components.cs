/*
 * Supporting logic for the main window. It connects the shared comm_data object to this form's
 * connection handlers and works out the hardware revision. When neither the C nor the E flag is
 * set, a modal dialog asks the user whether the unit is an L unit. It checks a chosen firmware
 * file name against that revision, and records driver detection in a marker file backed by a
 * System event-log scan. updateVersion should run before matchesHardwareVersion on L/non-L units,
 * because the latter reads the dialog's stored answer. The file also builds the window's controls,
 * and it saves unsaved changes before shutdown when the form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CyUSB;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace CableProwler
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Five entries, in the same order as the five language menu items; the fourth matches the
        /// German item.
        /// </summary>
        private static string[] Cable_Prowler = new string[] { "Cable Tester ", "Cable Tester ", "Cable Tester ", "KabelTester ", "Cable Tester " };

        enum CyBootloadAction
        {
            PROGRAM = 0,
            ERASE = 1,
            VERIFY = 2
        }

        public enum DataMode { Text, Hex } // enum to describe data conversion options
        public enum LogMsgType { Incoming, Outgoing, Normal, Warning, Error }

        /// <summary>
        /// Each transfer is capped at 64. This always returns true, so a caller cannot detect a
        /// setup failure from it.
        /// </summary>
        private bool setupCOM()
        {
            comm_data.OpenConnection = OpenConnection;
                //setup delegates for Communications
                comm_data.CloseConnection = CloseConnection;
                comm_data.ReadData = ReadData;
                comm_data.WriteData = WriteData;
                comm_data.MaxTransferSize = 64;
            return true;
        }

        private bool updateVersion()
        {
            Console.WriteLine("update version ");
            String toolText = "";
            // E takes priority: with both flags set, the else-if branch runs and the suffix is "
            // Version E".
            if (hardware_type_C == true && hardware_type_E == false)
            {
                toolText = " Version C";
            }
            else if (hardware_type_E == true) 
            {
                toolText = " Version E";
            }
            else
            {
                // If the dialog is already visible, nothing is asked, the suffix stays empty and
                // the label gets only the detected text.
                if (miniInfoForm.Visible == false)
                {
                    // Reset to -1 before showing, so an answer other than 1 or 0 (for example
                    // closing the dialog) takes the false return and leaves the status label
                    // unchanged.
                    miniInfoForm.m_deviceIsLVersion = -1;
                    miniInfoForm.ShowDialog();
                
                    if (miniInfoForm.m_deviceIsLVersion == 1)
                    {
                        toolText = " Version L ";
                    }
                    else if (miniInfoForm.m_deviceIsLVersion == 0)
                    {
                        toolText = " Version Non L";
                    }
                    else
                    {
                        return false;
                    }
                    miniInfoForm.Visible = false;
                }
            }
                   
          

            toolStripStatusLabel1.Text = Cable_Prowler_Detected[Language] + toolText;
            
            return true;
        }

       private bool matchesHardwareVersion(bool waitForUser)
        {
            // The file is classified by case-insensitive substring in the order C, E, L. A name
            // containing both "version c" and "version l" counts as C, and a name with none of
            // them counts as non-L.
            String whichVersionFile = "Unspecified";
            String errorSummary = "";
            if (Chosen_File_Cyacd.ToLower().Contains("version c"))
            {
                whichVersionFile = "Version C";
            }
            else if (Chosen_File_Cyacd.ToLower().Contains("version e"))
            {
                whichVersionFile = "Version E";
            }
            else if (Chosen_File_Cyacd.ToLower().Contains("version l"))
            {
                whichVersionFile = "Version L";
            }else
            {
                whichVersionFile = "Version non L";
            }

            // The checks below run in sequence and each mismatch overwrites errorSummary, so the
            // last one wins. Example: on C hardware, "fw version e.cyacd" first gives "hardware:
            // Version C", then the E block replaces it with "hardware: other".
            if (hardware_type_C == true)
            {
                if (!Chosen_File_Cyacd.ToLower().Contains("version c"))
                {
                    errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nhardware: Version C";


                }
            }else
            {
                if (Chosen_File_Cyacd.ToLower().Contains("version c"))
                {
                    errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nhardware: other";
                }
            }


             if (hardware_type_E == true)
            {
                if (!Chosen_File_Cyacd.ToLower().Contains("version e"))
                {
                    errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nhardware: Version E";


                }
            }else
            {
                if (Chosen_File_Cyacd.ToLower().Contains("version e"))
                {
                    errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nhardware: other";
                }
            }


             if (hardware_type_E == false && hardware_type_C == false)
             {
                 if (Chosen_File_Cyacd.ToLower().Contains("version e") || Chosen_File_Cyacd.ToLower().Contains("version c"))
                { 
                    errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nhardware: Version L/ non L";
                }
                 else
                 {
                     // This relies on the dialog answer from updateVersion. If it is still -1
                     // (unanswered), an L file is flagged, while a file without "version l"
                     // passes.
                     if (Chosen_File_Cyacd.ToLower().Contains("version l") && miniInfoForm.m_deviceIsLVersion != 1)
                     {
                         errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nUser selected hardware: Unspecfied or Version non L"; 
                     }
                     else
                     {
                         if (!Chosen_File_Cyacd.ToLower().Contains("version l") && miniInfoForm.m_deviceIsLVersion == 1)
                         {
                             errorSummary = "Wrong firmware for hardware!" + "\nFirmware file: " + whichVersionFile + "\nUser selected hardware: Version L"; 
                         }
                     }
                     
                 }
             }

            
            // An empty summary means no mismatch was found. Otherwise the warning is shown, and
            // its button result is only logged.
            if (errorSummary == "") return true;
              else{
                 if (MessageBox.Show(errorSummary, "Wrong Firmware!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation) == DialogResult.OK)
                  {
                      Console.WriteLine("continuing...");
                  }
                  // Only with waitForUser can the user override the mismatch by answering Yes;
                  // without it a mismatch always returns false.
                  if(waitForUser){
                            if (MessageBox.Show("Installing wrong firmware!\nContinue?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                  }else
                 return false;
              }

        }





        /// <summary>
        /// Returns true only if a file named fileName exists in the current directory and one of
        /// its lines equals fileName exactly; a missing file or no matching line gives false.
        /// </summary>
        private bool driversFileExist(string fileName)
        {
            // check if file exists with fileName, if so, driver alreay installed
            string currentDir = Directory.GetCurrentDirectory(); 
            // The path is joined with a Windows backslash to the current directory, not to the
            // executable's folder.
            string fileNamePath = currentDir + "\\" + fileName;
            Console.WriteLine("get  file at {0}", fileNamePath);
            if (File.Exists(fileNamePath))
            {
                using (StreamReader sr = File.OpenText(fileNamePath))
                {
                    string s1 = "";
                    while ((s1 = sr.ReadLine()) != null)
                    {
                        Console.WriteLine(s1);
                        if (s1 == fileName)
                        {
                            Console.WriteLine("found driver file " + fileName + " !!!");
                            return true;
                        }
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// File.Create replaces any existing file. UTF8Encoding.GetBytes emits no byte-order mark,
        /// so the file holds just the name with no newline: the single line driversFileExist
        /// compares.
        /// </summary>
        private void createDriversFile(string fileName)
        {
            string currentDir = Directory.GetCurrentDirectory();
            string fileNamePath = currentDir + "\\" + fileName;
            Console.WriteLine("***creating file at  {0} ***", fileNamePath);
            // creating new file to store driver info
            using (FileStream fs = File.Create(fileNamePath))
            {
                Byte[] title = new UTF8Encoding(true).GetBytes(fileName);
                fs.Write(title, 0, title.Length);
            }
        }
        

        /// <summary>
        /// A marker file short-circuits to true. On OS versions other than 6.0 or 6.1 (for example
        /// 6.2 or 10.0), the marker is written and true is returned without reading the log. Only
        /// on 6.0/6.1 is the System log scanned.
        /// </summary>
        private bool isDriverInstalled(string instanceID)
        {
            EventLog eventLog = new EventLog("System",".");
            
            // check already installed driver/device
            bool  vistaOrWin7 = false;
            if (System.Environment.OSVersion.Version.Major == 6 &&
               System.Environment.OSVersion.Version.Minor <= 1)
            {
                vistaOrWin7 = true;
            }


            if (driversFileExist(instanceID))
            {
                 eventLog.Dispose();
                 return true;
            }
            else
            {
                 if (vistaOrWin7)
                {
                }
                else
                 {
                    // not created yet
                    createDriversFile(instanceID);
                    eventLog.Dispose();
                    return true;
                 }
            }

            // check 20001 for win XP, 20003 for Vista or Win7
            bool found = false;
            // On this path vistaOrWin7 is true, so eid holds EventID.
            foreach (EventLogEntry entry in eventLog.Entries)
            {
                long eid;
                if (vistaOrWin7) 
                {
                    eid = entry.EventID;
                }
                else
                {
                    eid = entry.InstanceId;
                }

                // An entry qualifies when its InstanceId is 20001 or its EventID is 20003, and its
                // message contains the instance ID. The first such entry writes the marker so
                // later calls skip the scan.
                if (entry.InstanceId == 20001 || eid ==20003)
                {
                    if (entry.Message.Contains(instanceID))
                    {
                            Console.WriteLine("Entry:\n" + entry.Message + "\n");

                            Console.WriteLine(entry.TimeGenerated.ToLongTimeString());
                            if (vistaOrWin7)
                            {
                                found = true;
                                // create file to read next time a cable prowler needs to be installed
                                createDriversFile(instanceID);
                                break;
                            
                            }
                    }
                }
                    
            }
            eventLog.Dispose();
            // Returning false writes no marker, so the next call scans the log again.
            if (found == false)
            {
                Console.WriteLine("device NOT found ");
                return false;
            }
            return found;
        }



        /// <summary>
        /// Text is appended as given with no line break added, so callers supply their own
        /// newlines. Moving the caret to the end before ScrollToCaret keeps the newest text in
        /// view.
        /// </summary>
        private void updateStatusLog(String s)
        {

            textBox_StatusLog.Text += s;
            textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
            textBox_StatusLog.ScrollToCaret();
            
       
        }
 

        private void exportResultsButton_Click(object sender, EventArgs e)
        {
       
            writeChangesToProwler(false);

        }

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            selectAllCommand();
            
        }

 

        /// <summary>
        /// Saving and Shutdown run on every call, whether disposing is true or false. Saving comes
        /// first, while the form's data is still intact; only the component container's disposal
        /// depends on the flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Changed)
                SaveFile(true);
            Shutdown();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Position, size and text come from the form's resource file through ApplyResources, so
        /// localized resources change the layout. Layout is suspended during setup and resumed at
        /// the end so it is computed once. The test list allows extended multiple selection, and
        /// textBox1 is read-only.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            openFileDialog1 = new OpenFileDialog();
            saveFileDialog1 = new SaveFileDialog();
            statusStrip1 = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            helpProvider1 = new HelpProvider();
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            openFileToolStripMenuItem = new ToolStripMenuItem();
            saveFileToolStripMenuItem = new ToolStripMenuItem();
            printToolStripMenuItem = new ToolStripMenuItem();
            printFileToolStripMenuItem = new ToolStripMenuItem();
            savePDFToolStripMenuItem = new ToolStripMenuItem();
            createCSVReportToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            manualToolStripMenuItem = new ToolStripMenuItem();
            webSiteToolStripMenuItem = new ToolStripMenuItem();
            languageToolStripMenuItem = new ToolStripMenuItem();
            englishToolStripMenuItem = new ToolStripMenuItem();
            españolToolStripMenuItem = new ToolStripMenuItem();
            françaisToolStripMenuItem = new ToolStripMenuItem();
            deutschToolStripMenuItem = new ToolStripMenuItem();
            italianoToolStripMenuItem = new ToolStripMenuItem();
            Begin_Download = new Button();
            groupBox3 = new GroupBox();
            textBox_StatusLog = new TextBox();
            Load_File = new Button();
            label4 = new Label();
            textBox1 = new TextBox();
            groupBox1 = new GroupBox();
            exportResultsButton = new Button();
            selectAllButton = new Button();
            FileSelectValue = new ListBox();
            WriteToCableProwler = new Button();
            Delete_All_Tests = new Button();
            label2 = new Label();
            Delete_Test = new Button();
            ReadFromCableProwler = new Button();
            progressBar1 = new ProgressBar();
            label3 = new Label();
            panel1 = new Panel();
            TestName = new Label();
            toolTip1 = new ToolTip(components);
            printDialog1 = new PrintDialog();
            printDocument1 = new System.Drawing.Printing.PrintDocument();
            statusStrip1.SuspendLayout();
            menuStrip1.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // openFileDialog1
            openFileDialog1.FileName = "openFileDialog1";
            // statusStrip1
            statusStrip1.BackColor = SystemColors.GradientInactiveCaption;
            statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1 });
            resources.ApplyResources(statusStrip1, "statusStrip1");
            statusStrip1.Name = "statusStrip1";
            statusStrip1.SizingGrip = false;
            // toolStripStatusLabel1
            toolStripStatusLabel1.BackColor = SystemColors.GradientInactiveCaption;
            toolStripStatusLabel1.BorderSides = ToolStripStatusLabelBorderSides.Right;
            toolStripStatusLabel1.BorderStyle = Border3DStyle.Bump;
            resources.ApplyResources(toolStripStatusLabel1, "toolStripStatusLabel1");
            toolStripStatusLabel1.ForeColor = Color.MediumBlue;
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Padding = new Padding(0, 0, 20, 0);
            // menuStrip1
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, helpToolStripMenuItem });
            resources.ApplyResources(menuStrip1, "menuStrip1");
            menuStrip1.Name = "menuStrip1";
            helpProvider1.SetShowHelp(menuStrip1, (bool)resources.GetObject("menuStrip1.ShowHelp"));
            // fileToolStripMenuItem
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { openFileToolStripMenuItem, saveFileToolStripMenuItem, printToolStripMenuItem, printFileToolStripMenuItem, savePDFToolStripMenuItem, createCSVReportToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(fileToolStripMenuItem, "fileToolStripMenuItem");
            fileToolStripMenuItem.Click += new EventHandler(fileToolStripMenuItem_Click);
            // openFileToolStripMenuItem
            openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            resources.ApplyResources(openFileToolStripMenuItem, "openFileToolStripMenuItem");
            openFileToolStripMenuItem.Click += new EventHandler(openFileToolStripMenuItem_Click);
            // saveFileToolStripMenuItem
            saveFileToolStripMenuItem.Name = "saveFileToolStripMenuItem";
            resources.ApplyResources(saveFileToolStripMenuItem, "saveFileToolStripMenuItem");
            saveFileToolStripMenuItem.Click += new EventHandler(saveFileToolStripMenuItem_Click);
            // printToolStripMenuItem
            printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(printToolStripMenuItem, "printToolStripMenuItem");
            printToolStripMenuItem.Click += new EventHandler(printToolStripMenuItem_Click);
            // printFileToolStripMenuItem
            printFileToolStripMenuItem.Name = "printFileToolStripMenuItem";
            resources.ApplyResources(printFileToolStripMenuItem, "printFileToolStripMenuItem");
            printFileToolStripMenuItem.Click += new EventHandler(printFileToolStripMenuItem_Click);
            // savePDFToolStripMenuItem
            savePDFToolStripMenuItem.Name = "savePDFToolStripMenuItem";
            resources.ApplyResources(savePDFToolStripMenuItem, "savePDFToolStripMenuItem");
            savePDFToolStripMenuItem.Click += new EventHandler(savePDFToolStripMenuItem_Click);
            // createCSVReportToolStripMenuItem
            createCSVReportToolStripMenuItem.Name = "createCSVReportToolStripMenuItem";
            resources.ApplyResources(createCSVReportToolStripMenuItem, "createCSVReportToolStripMenuItem");
            createCSVReportToolStripMenuItem.Click += new EventHandler(createCSVReportToolStripMenuItem_Click);
            // helpToolStripMenuItem
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { aboutToolStripMenuItem, manualToolStripMenuItem, webSiteToolStripMenuItem, languageToolStripMenuItem });
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(helpToolStripMenuItem, "helpToolStripMenuItem");
            // aboutToolStripMenuItem
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(aboutToolStripMenuItem, "aboutToolStripMenuItem");
            aboutToolStripMenuItem.Click += new EventHandler(aboutToolStripMenuItem_Click);
            // manualToolStripMenuItem
            manualToolStripMenuItem.Name = "manualToolStripMenuItem";
            resources.ApplyResources(manualToolStripMenuItem, "manualToolStripMenuItem");
            manualToolStripMenuItem.Click += new EventHandler(manualToolStripMenuItem_Click);
            // webSiteToolStripMenuItem
            webSiteToolStripMenuItem.Name = "webSiteToolStripMenuItem";
            resources.ApplyResources(webSiteToolStripMenuItem, "webSiteToolStripMenuItem");
            webSiteToolStripMenuItem.Click += new EventHandler(webSiteToolStripMenuItem_Click);
            // languageToolStripMenuItem
            languageToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { englishToolStripMenuItem, españolToolStripMenuItem, françaisToolStripMenuItem, deutschToolStripMenuItem, italianoToolStripMenuItem });
            resources.ApplyResources(languageToolStripMenuItem, "languageToolStripMenuItem");
            languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            // englishToolStripMenuItem
            englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(englishToolStripMenuItem, "englishToolStripMenuItem");
            englishToolStripMenuItem.Click += new EventHandler(englishToolStripMenuItem_Click);
            // españolToolStripMenuItem
            españolToolStripMenuItem.Name = "españolToolStripMenuItem";
            resources.ApplyResources(españolToolStripMenuItem, "españolToolStripMenuItem");
            españolToolStripMenuItem.Click += new EventHandler(españolToolStripMenuItem_Click);
            // françaisToolStripMenuItem
            françaisToolStripMenuItem.Name = "françaisToolStripMenuItem";
            resources.ApplyResources(françaisToolStripMenuItem, "françaisToolStripMenuItem");
            françaisToolStripMenuItem.Click += new EventHandler(françaisToolStripMenuItem_Click);
            // deutschToolStripMenuItem
            deutschToolStripMenuItem.Name = "deutschToolStripMenuItem";
            resources.ApplyResources(deutschToolStripMenuItem, "deutschToolStripMenuItem");
            deutschToolStripMenuItem.Click += new EventHandler(deutschToolStripMenuItem_Click);
            // italianoToolStripMenuItem
            italianoToolStripMenuItem.Name = "italianoToolStripMenuItem";
            resources.ApplyResources(italianoToolStripMenuItem, "italianoToolStripMenuItem");
            italianoToolStripMenuItem.Click += new EventHandler(italianoToolStripMenuItem_Click);
            // Begin_Download
            resources.ApplyResources(Begin_Download, "Begin_Download");
            Begin_Download.ForeColor = Color.RoyalBlue;
            Begin_Download.Name = "Begin_Download";
            helpProvider1.SetShowHelp(Begin_Download, (bool)resources.GetObject("Begin_Download.ShowHelp"));
            toolTip1.SetToolTip(Begin_Download, resources.GetString("Begin_Download.ToolTip"));
            Begin_Download.UseVisualStyleBackColor = true;
            Begin_Download.Click += new EventHandler(Begin_Download_Click);
            // groupBox3
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.BackColor = Color.Transparent;
            groupBox3.Controls.Add(Begin_Download);
            groupBox3.Controls.Add(textBox_StatusLog);
            groupBox3.Controls.Add(Load_File);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(textBox1);
            groupBox3.ForeColor = Color.Gainsboro;
            groupBox3.Name = "groupBox3";
            helpProvider1.SetShowHelp(groupBox3, (bool)resources.GetObject("groupBox3.ShowHelp"));
            groupBox3.TabStop = false;
            // textBox_StatusLog
            resources.ApplyResources(textBox_StatusLog, "textBox_StatusLog");
            textBox_StatusLog.ForeColor = Color.RoyalBlue;
            textBox_StatusLog.Name = "textBox_StatusLog";
            // Load_File
            Load_File.ForeColor = Color.RoyalBlue;
            resources.ApplyResources(Load_File, "Load_File");
            Load_File.Name = "Load_File";
            Load_File.UseVisualStyleBackColor = true;
            Load_File.Click += new EventHandler(Load_File_Click_1);
            // label4
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // textBox1
            resources.ApplyResources(textBox1, "textBox1");
            textBox1.ForeColor = Color.RoyalBlue;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            // groupBox1
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackColor = Color.Transparent;
            groupBox1.Controls.Add(exportResultsButton);
            groupBox1.Controls.Add(selectAllButton);
            groupBox1.Controls.Add(FileSelectValue);
            groupBox1.Controls.Add(WriteToCableProwler);
            groupBox1.Controls.Add(Delete_All_Tests);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(Delete_Test);
            groupBox1.Controls.Add(ReadFromCableProwler);
            groupBox1.ForeColor = Color.Gainsboro;
            groupBox1.Name = "groupBox1";
            helpProvider1.SetShowHelp(groupBox1, (bool)resources.GetObject("groupBox1.ShowHelp"));
            groupBox1.TabStop = false;
            // exportResultsButton
            resources.ApplyResources(exportResultsButton, "exportResultsButton");
            exportResultsButton.ForeColor = Color.RoyalBlue;
            exportResultsButton.Name = "exportResultsButton";
            helpProvider1.SetShowHelp(exportResultsButton, (bool)resources.GetObject("exportResultsButton.ShowHelp"));
            toolTip1.SetToolTip(exportResultsButton, resources.GetString("exportResultsButton.ToolTip"));
            exportResultsButton.UseVisualStyleBackColor = true;
            exportResultsButton.Click += new EventHandler(exportResultsButton_Click);
            // selectAllButton
            resources.ApplyResources(selectAllButton, "selectAllButton");
            selectAllButton.ForeColor = Color.RoyalBlue;
            selectAllButton.Name = "selectAllButton";
            helpProvider1.SetShowHelp(selectAllButton, (bool)resources.GetObject("selectAllButton.ShowHelp"));
            toolTip1.SetToolTip(selectAllButton, resources.GetString("selectAllButton.ToolTip"));
            selectAllButton.UseVisualStyleBackColor = true;
            selectAllButton.Click += new EventHandler(selectAllButton_Click);
            // FileSelectValue
            resources.ApplyResources(FileSelectValue, "FileSelectValue");
            FileSelectValue.ForeColor = Color.RoyalBlue;
            FileSelectValue.FormattingEnabled = true;
            FileSelectValue.Name = "FileSelectValue";
            FileSelectValue.SelectionMode = SelectionMode.MultiExtended;
            helpProvider1.SetShowHelp(FileSelectValue, (bool)resources.GetObject("FileSelectValue.ShowHelp"));
            FileSelectValue.SelectedIndexChanged += new EventHandler(FileSelectValue_SelectedIndexChanged);
            // WriteToCableProwler
            resources.ApplyResources(WriteToCableProwler, "WriteToCableProwler");
            WriteToCableProwler.ForeColor = Color.RoyalBlue;
            WriteToCableProwler.Name = "WriteToCableProwler";
            helpProvider1.SetShowHelp(WriteToCableProwler, (bool)resources.GetObject("WriteToCableProwler.ShowHelp"));
            toolTip1.SetToolTip(WriteToCableProwler, resources.GetString("WriteToCableProwler.ToolTip"));
            WriteToCableProwler.UseVisualStyleBackColor = true;
            WriteToCableProwler.Click += new EventHandler(WriteToCableProwler_Click);
            // Delete_All_Tests
            resources.ApplyResources(Delete_All_Tests, "Delete_All_Tests");
            Delete_All_Tests.ForeColor = Color.RoyalBlue;
            Delete_All_Tests.Name = "Delete_All_Tests";
            helpProvider1.SetShowHelp(Delete_All_Tests, (bool)resources.GetObject("Delete_All_Tests.ShowHelp"));
            toolTip1.SetToolTip(Delete_All_Tests, resources.GetString("Delete_All_Tests.ToolTip"));
            Delete_All_Tests.UseVisualStyleBackColor = true;
            Delete_All_Tests.Click += new EventHandler(Delete_All_Tests_Click);
            // label2
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = Color.Gainsboro;
            label2.Name = "label2";
            helpProvider1.SetShowHelp(label2, (bool)resources.GetObject("label2.ShowHelp"));
            // Delete_Test
            resources.ApplyResources(Delete_Test, "Delete_Test");
            Delete_Test.ForeColor = Color.RoyalBlue;
            Delete_Test.Name = "Delete_Test";
            helpProvider1.SetShowHelp(Delete_Test, (bool)resources.GetObject("Delete_Test.ShowHelp"));
            toolTip1.SetToolTip(Delete_Test, resources.GetString("Delete_Test.ToolTip"));
            Delete_Test.UseVisualStyleBackColor = true;
            Delete_Test.Click += new EventHandler(Delete_Test_Click_1);
            // ReadFromCableProwler
            resources.ApplyResources(ReadFromCableProwler, "ReadFromCableProwler");
            ReadFromCableProwler.ForeColor = Color.RoyalBlue;
            ReadFromCableProwler.Name = "ReadFromCableProwler";
            helpProvider1.SetShowHelp(ReadFromCableProwler, (bool)resources.GetObject("ReadFromCableProwler.ShowHelp"));
            toolTip1.SetToolTip(ReadFromCableProwler, resources.GetString("ReadFromCableProwler.ToolTip"));
            ReadFromCableProwler.UseVisualStyleBackColor = true;
            ReadFromCableProwler.Click += new EventHandler(ReadFromCableProwler_Click);
            // progressBar1
            resources.ApplyResources(progressBar1, "progressBar1");
            progressBar1.Name = "progressBar1";
            helpProvider1.SetShowHelp(progressBar1, (bool)resources.GetObject("progressBar1.ShowHelp"));
            // label3
            resources.ApplyResources(label3, "label3");
            label3.ForeColor = Color.Gainsboro;
            label3.Name = "label3";
            helpProvider1.SetShowHelp(label3, (bool)resources.GetObject("label3.ShowHelp"));
            // panel1
            resources.ApplyResources(panel1, "panel1");
            panel1.BackColor = Color.Transparent;
            panel1.Name = "panel1";
            helpProvider1.SetShowHelp(panel1, (bool)resources.GetObject("panel1.ShowHelp"));
            // TestName
            resources.ApplyResources(TestName, "TestName");
            TestName.ForeColor = Color.Gainsboro;
            TestName.Name = "TestName";
            helpProvider1.SetShowHelp(TestName, (bool)resources.GetObject("TestName.ShowHelp"));
            // toolTip1
            toolTip1.IsBalloon = true;
            toolTip1.ShowAlways = true;
            // printDialog1
            printDialog1.UseEXDialog = true;
            // printDocument1
            printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printDocument1_PrintPage_1);
            // MainForm
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.SteelBlue;
            this.Controls.Add(groupBox1);
            this.Controls.Add(progressBar1);
            this.Controls.Add(label3);
            this.Controls.Add(panel1);
            this.Controls.Add(TestName);
            this.Controls.Add(groupBox3);
            this.Controls.Add(statusStrip1);
            this.Controls.Add(menuStrip1);
            this.ForeColor = Color.RoyalBlue;
            this.HelpButton = true;
            this.MainMenuStrip = menuStrip1;
            this.Name = "MainForm";
            helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
            this.Load += new EventHandler(MainForm_Load);
            this.Paint += new PaintEventHandler(MainForm_Paint);
            this.Resize += new EventHandler(MainForm_Resize);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Pack = 1 removes padding, so fields sit back to back. With the default ANSI character
        /// set the record is 95 bytes: 4 + 8×4 floats + 2 + 22 + 3×2 + 9×2 + 9 + 1 + 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct file_type
        {
            public uint valid;
            public Single pair1_length;
            public Single pair2_length;
            public Single pair3_length;
            public Single pair4_length;
            public Single NVP;
            public Single Enet_volts_min;
            public Single Enet_volts_high;
            public Single Enet_volts_Amps;
            public UInt16 File_Number;
            /// <summary>
            /// Marshalled inline as 22 characters including the terminator, so at most 21
            /// characters of the name survive.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
            public String File_Name;
            public UInt16 mode;
            public UInt16 Port_Status_capability;
            public UInt16 Port_Status_link;
            /// <summary>
            /// Both arrays are stored inline: nine UInt16 values take 18 bytes and nine bytes take
            /// 9.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public UInt16[] x_val;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
            public byte[] Split_wire;
            public byte pair_short;
            public byte ID_found;
        };
    }

}
