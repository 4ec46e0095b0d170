/*
 * Handles the main window's painting, the stored-test list, image, print, PDF and CSV export,
 * firmware download, USB attach and detach, language choice and keyboard events. MainForm_Paint
 * and Paint_image both turn the shared Data_modes bit field plus the length, remote and ID fields
 * into a home, coax, cable or network screen. The image, print and PDF paths capture panel1 into
 * memoryImage after forcing a repaint, so the wanted test's data must be loaded before capture.
 * Firmware download runs in two stages linked by Waiting_for_bootloader: Begin_Download asks the
 * device to restart into its bootloader, and the attach handler calls Do_Update once a HID device
 * with product ID 2 appears. Paint_enable is cleared while programming, so the paint handler draws
 * nothing.
 */
using System;   
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;   
using System.Drawing.Imaging;
using CyUSB;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Bootloader_Utils;
using System.Linq;
using CableProwler.Code;

namespace CableProwler
{
    public partial class MainForm : Form
    {
        //==============================================================
        //	This file contains the event handlers for the user interface and Paint routine.
        //==============================================================


        //==============================================================
        //  The main paint routine.  Redraws all required objects
        //==============================================================

        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphicsObj = e.Graphics;
            // Paint_enable gates the whole handler, including the clear; Do_Update sets it false
            // while programming, so no screen content is drawn until it is set again.
            if(Paint_enable) 
            {
                Clear_Screen (ref graphicsObj);

                // A Data_modes of zero means no test data is loaded; the delete handlers set it to
                // fall back to this home screen.
                if (Data_modes == 0) Init_home_screen(ref graphicsObj);				// default startup

                else
                {
                    // Setup_wire_positions runs for every nonzero Data_modes before any result
                    // screen, even one whose low bits match no branch below.
                    Setup_wire_positions ();

                    // The low three bits of Data_modes pick the screen: 1 coax, 2 cable, 3
                    // network, while 4 to 7 draw nothing after the clear. Example: Data_modes 274
                    // (256 + 16 + 2) gives 2, a cable screen with bits 16 and 256 also set.
                    if ((Data_modes & 7) == 1 ) 		// COAX test results
                    {
                        Init_coax_screen(ref graphicsObj);

                            // Lengths are held in feet and multiplied by 0.3048 for meters, so 100
                            // ft shows as 30.5 m with the f1 format; {1} is the label and {2} the
                            // feet unit, both taken from arrays indexed by Language.
                            if (meters)DisplayString1 = string.Format("{1} = {0:f1} m",pair1_length * 0.3048, Length[Language]);
                            else DisplayString1 = string.Format("{1} = {0:f1} {2}",pair1_length, Length[Language],ft[Language]);

                        graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 136 );
                        // A zero pair1 length leaves the pass or fail mark off the coax screen;
                        // otherwise bit 16 of Data_modes chooses Bad over Good.
                        if(pair1_length != 0)
                        {
                            if((Data_modes & 16) != 0)											// if NG
                            {
                                Display_Bad (ref graphicsObj);
                            }
                            else
                            {
                                Display_Good (ref graphicsObj);
                            }
                            
                        }

                        // The ID result and the coax short are drawn whatever the length is.
                        Display_id (ID_found, ref graphicsObj); 
                        display_coax_short(ref graphicsObj);
                    }



                    else if ((Data_modes & 7) == 2 ) 		// Cable test results
                    {
                        // Voice mode uses its own layout and, further down, leaves out the fourth
                        // pair length.
                        if(Voice_mode)Init_Voice_screen(ref graphicsObj); 		// Voice or Data mode?
                        else Init_cable_screen(ref graphicsObj); 
                        // When vshort is set only the warning is shown: no lengths, wires or
                        // verdict are drawn for the cable.
                        if(vshort == true)
                        {
                            Display_Warning (ref graphicsObj);
                        }

                        else
                        {
                            // check for ID remote and if remote is not found, return "-----------" for the lengths, unless remote and main match,
                            // in which case, return the lengths for pair1.

                            Display_id (ID_found, ref graphicsObj);
                            if(meters) DisplayString1 = string.Format("{1} = {0:f1} m",pair1_length * 0.3048, Length[Language]);
                            else DisplayString1 = string.Format("{1} = {0:f1} {2}",pair1_length, Length[Language],ft[Language]);

                            graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 136 );
                            // Only the pair 2 row is masked with dashes when an ID was found
                            // (ID_found 1) but the remote was not; pairs 1, 3 and 4 still show
                            // their values.
                            if(remote_found == false && ID_found == 1)DisplayString1 = string.Format("{0} = -------", Length[Language]);
                            else
                            {
                                if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair2_length * 0.3048, Length[Language]);
                                else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair2_length, Length[Language],ft[Language]);
                            }
                            graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 156 );

                            if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair3_length * 0.3048, Length[Language]);
                            else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair3_length, Length[Language],ft[Language]);
                            graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 176);

                            // The fourth length row at Y + 196 is drawn only in data mode.
                            if(Voice_mode == false)
                            { 
                                if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair4_length * 0.3048, Length[Language]);
                                else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair4_length, Length[Language],ft[Language]);
                                graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 196);
                            }

                            // Bit 256 of Data_modes adds the split display; the split wires are
                            // added only when no remote was found.
                            if((Data_modes & 256) != 0)
                            {
                                display_splits(ref graphicsObj);
                                if(remote_found == false) display_split_wires(ref graphicsObj);
                            }

                            // Conductors are drawn unless the split bit is set with no remote;
                            // inside, wires and shorts need a found remote or ID_found 0,
                            // otherwise the no-remote ID message is written at X + 10, Y + 40.
                            if(((Data_modes & 256) == 0)  || remote_found == true)
                            {   
                                Display_bottom_conductors (ref graphicsObj);
                                if(remote_found == true || ID_found == 0)
                                {
                                    display_wires (ref graphicsObj);     
                                    display_shorts(ref graphicsObj);
                                }
                                else if(ID_found != 0) graphicsObj.DrawString(ID_No_Remote[Language], myFont, myBrushBlack, X + 10, Y + 40);
                            }

						    // The Good or Bad verdict uses the same condition as the wire drawing,
						    // so an ID test without its remote shows no verdict.
						    if(remote_found == true || ID_found == 0)							// if NG
						    {
						    if((Data_modes & 16) != 0)Display_Bad (ref graphicsObj);
						    else Display_Good (ref graphicsObj);
						    }
                        }
                    }

                    else if ((Data_modes & 7) == 3)		// Network test results
                    {
                        // Network screens draw link, capability and PoE fields straight from the
                        // stored port status and voltage values, with no length or verdict.
                        Init_ntwrk_screen(ref graphicsObj);
                        Display_link (Port_Status_link, ref graphicsObj);
                        Display_capability (Port_Status_capability, ref graphicsObj);
                        Display_Poe (Enet_volts_min, Enet_volts_high, Enet_volts_Amps, PoE_mode, PoE_Plus, ref graphicsObj);
                    }
                }
            }
        } // end MainForm_Paint
        
        //==============================================================
        //  similar to main paint, except it draws the screen in the graphics object passed
        //==============================================================
        private void Paint_image(ref Graphics graphicsObj)
        {

            // Follows MainForm_Paint step for step but draws on the Graphics it is given and does
            // not check Paint_enable; a layout change in either routine must be repeated in the
            // other for screen and image to match.
            Clear_Screen (ref graphicsObj);

            if (Data_modes == 0) Init_home_screen(ref graphicsObj);				// default startup

            else
            {
                Setup_wire_positions ();

                if ((Data_modes & 7) == 1 ) 		// COAX test results
                {
                    Init_coax_screen(ref graphicsObj);

                        if (meters)DisplayString1 = string.Format("{1} = {0:f1} m",pair1_length * 0.3048, Length[Language]);
                        else DisplayString1 = string.Format("{1} = {0:f1} {2}",pair1_length, Length[Language],ft[Language]);

                    graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 136 );
                    if(pair1_length != 0)
                    {
                        if((Data_modes & 16) != 0)											// if NG
                        {
                            Display_Bad (ref graphicsObj);
                        }
                        else
                        {
                            Display_Good (ref graphicsObj);
                        }
                            
                    }

                    Display_id (ID_found, ref graphicsObj); 
                    display_coax_short(ref graphicsObj);
                }

				else if ((Data_modes & 7) == 2 ) 		// Cable test results
                {
                    if(Voice_mode)Init_Voice_screen(ref graphicsObj); 		// Voice or Data mode?
                    else Init_cable_screen(ref graphicsObj); 
                    if(vshort == true)
                    {
                        Display_Warning (ref graphicsObj);
                    }

                    else
                    {
                        // check for ID remote and if remote is not found, return "-----------" for the lengths, unless remote and main match,
                        // in which case, return the lengths for pair1.

                        Display_id (ID_found, ref graphicsObj);
                        if(meters) DisplayString1 = string.Format("{1} = {0:f1} m",pair1_length * 0.3048, Length[Language]);
                        else DisplayString1 = string.Format("{1} = {0:f1} {2}",pair1_length, Length[Language],ft[Language]);

                        graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 136 );
                        if(remote_found == false && ID_found == 1)DisplayString1 = string.Format("{0} = -------", Length[Language]);
                        else
                        {
                            if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair2_length * 0.3048, Length[Language]);
                            else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair2_length, Length[Language],ft[Language]);
                        }
                        graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 156 );

                        if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair3_length * 0.3048, Length[Language]);
                        else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair3_length, Length[Language],ft[Language]);
                        graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 176);

                        if(Voice_mode == false)
                        { 
                            if(meters)DisplayString1 = string.Format("{1} = {0:f1} m", pair4_length * 0.3048, Length[Language]);
                            else DisplayString1 = string.Format("{1} = {0:f1} {2}", pair4_length, Length[Language],ft[Language]);
                            graphicsObj.DrawString (DisplayString1, myFont, myBrushBlack, X + 105, Y + 196);
                        }

                        if((Data_modes & 256) != 0)
                        {
                            display_splits(ref graphicsObj);
                            if(remote_found == false) display_split_wires(ref graphicsObj);
                        }

                        if(((Data_modes & 256) == 0)  || remote_found == true)
                        {   
                            Display_bottom_conductors (ref graphicsObj);
                            if(remote_found == true || ID_found == 0)
                            {
                                display_wires (ref graphicsObj);     
                                display_shorts(ref graphicsObj);
                            }
                            else if(ID_found != 0) graphicsObj.DrawString(ID_No_Remote[Language], myFont, myBrushBlack, X + 10, Y + 40);
                        }

						if(remote_found == true || ID_found == 0)							// if NG
						{
						    if((Data_modes & 16) != 0)Display_Bad (ref graphicsObj);
						    else Display_Good (ref graphicsObj);
						}
                    }
                }

                else if ((Data_modes & 7) == 3)		// Network test results
                {
                    Init_ntwrk_screen(ref graphicsObj);
                    Display_link (Port_Status_link, ref graphicsObj);
                    Display_capability (Port_Status_capability, ref graphicsObj);
                    Display_Poe (Enet_volts_min, Enet_volts_high, Enet_volts_Amps, PoE_mode, PoE_Plus, ref graphicsObj);
                }
            }


        } // end Paint_image

		// this is what displays files in the file selection listbox and loads the appropriate test results
		// at startup or on change of file to be viewed
		
		private void FileSelectValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The directory is read again before restore_file_data loads the selected entry, and
			// Refresh then repaints from that data. The index is cast to byte, so with no
			// selection the -1 index becomes 255 under C#'s default unchecked conversion.
			Get_File_Directory();
			restore_file_data((byte)FileSelectValue.SelectedIndex);
			Refresh();
		}		
		
		// deletes the file(s) selected
		
		private void Delete_Test_Click_1(object sender, EventArgs e)
		
		{
			
			// disableButtons and enableButtons bracket the whole deletion.
			disableButtons();
			Get_File_Directory();
			// Each selected row is passed to delete_file by its list position cast to byte,
			// walking the list from index 0 upward.
			for (int x = 0; x < FileSelectValue.Items.Count; x ++)
			{
				if (FileSelectValue.GetSelected(x))
				
				delete_file((byte)x);
				
			}
			
			
			// After deleting, the list is rebuilt and the screen reset to the home view; the
			// second Count check guards against the rebuilt list being empty, where setting
			// SelectedIndex 0 would throw. If the list was empty before rebuilding, the screen and
			// test name are left as they were.
			if (FileSelectValue.Items.Count != 0)
			{
				Display_files(); 															// refreshes the file selection list box
				Data_modes = 0;
				TestName.Text = "";														// blank the page
				if (FileSelectValue.Items.Count != 0)FileSelectValue.SelectedIndex = 0;  						// select the first file if it exists
                Refresh();
			}

			
			enableButtons();
			
		}
		
		
		// deletes all the stored test results
		
		private void Delete_All_Tests_Click(object sender, EventArgs e)
		
		{
			// deletes all the stored files
			
			disableButtons();
			// Resetting Data_modes to 0 makes the next paint show the home screen instead of a
			// deleted test.
			delete_all_files();
			Display_files();
			Data_modes = 0;
			TestName.Text = "";
            Refresh();
			enableButtons();
			
			
			
		}

        /// <summary>
        /// Captures the panel into memoryImage at 320 x 240 and returns an enlarged copy for
        /// high-resolution output; the caller owns the returned bitmap and must dispose it.
        /// </summary>
        private System.Drawing.Bitmap setupBitmap()
        {
            int bitmapWidth = 320;  //output1.jpg numbers
            int bitmapHeight = 240;  //output1.jpg numbers
            float resizeScale = 0;
            float resizeX;
            float resizeY;
            // Both ratios are 12 (3840 / 320 and 2880 / 240); taking the smaller keeps the aspect
            // ratio, giving a 3840 x 2880 result.
            resizeX = 3840f / bitmapWidth;
            resizeY = 2880f / bitmapHeight;

            if (resizeY < resizeX)
            {
                resizeScale = resizeY;
            }
            else
            {
                resizeScale = resizeX;
            }
            int bitmapWidth1 = (int)(bitmapWidth * resizeScale);
            int bitmapHeight1 = (int)(bitmapHeight * resizeScale);

            // Invalidate followed by DoEvents lets the pending paint run before DrawToBitmap, so
            // the capture shows the current data; the panel is drawn into the 320 x 240 rectangle
            // at the bitmap's top left.
            Bitmap tracedImage = new Bitmap(panel1.Bounds.Width, panel1.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            this.Invalidate();
            System.Windows.Forms.Application.DoEvents();
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, 320, 240);
            panel1.DrawToBitmap(tracedImage, rect);
            Graphics g = Graphics.FromImage(tracedImage);
            // The myPen5 lines frame the top edge and both sides, down to y 217, of the 320 x 240
            // capture.
            g.DrawLine(myPen5, 1, 1, 319, 1);
            g.DrawLine(myPen5, 1, 1, 1, 217);
            g.DrawLine(myPen5, 319, 1, 319, 217);
            // The previous capture is disposed before being replaced; memoryImage keeps the 320 x
            // 240 clone after the working bitmap is disposed, and the print page handler later
            // draws from it.
            if (memoryImage != null) memoryImage.Dispose();
            memoryImage = tracedImage.Clone(rect, tracedImage.PixelFormat);
            g.Dispose();
            tracedImage.Dispose();

            Bitmap img2 = new Bitmap(bitmapWidth1, bitmapHeight1);
            // Setting 1200 dpi changes only the stored resolution, not the pixel count; bicubic
            // interpolation smooths the twelvefold enlargement.
            img2.SetResolution(1200, 1200);  //high resolution output1.jpg 
            Graphics hrGraphics = Graphics.FromImage(img2);  //trace image is now 3840 x 2880, output1.jpg is 6.4 x 4.8"
            hrGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            hrGraphics.DrawImage(memoryImage, 0, 0, bitmapWidth1, bitmapHeight1);
            hrGraphics.Dispose();

            return (img2);
        }


        // initializes a bitmap and saves as a jpg file
        private void printToolStripMenuItem_Click(object sender, EventArgs e)

        {
            // The suggested file name is the current test name, and the bitmap is disposed whether
            // the dialog is accepted or cancelled.
            Bitmap img2 = setupBitmap();

            SaveFileDialog outputFileDialog1 = new SaveFileDialog();
            outputFileDialog1.Title = "Select output file:";
            outputFileDialog1.Filter = "JPeg Image|*.jpg";
            outputFileDialog1.FileName = TestName.Text;
            if (outputFileDialog1.ShowDialog() == DialogResult.OK)
            {
                img2.Save(outputFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            img2.Dispose();

        }
		
		// setup printing.  Capture the screen bitmap and call the printing functions.
		
		private void printFileToolStripMenuItem_Click(object sender, EventArgs e)
		
		{
            // setupBitmap is called only to refresh memoryImage for the page handler; its enlarged
            // return value is disposed at once.
            setupBitmap().Dispose();
			
			PrintDialog pd = new PrintDialog();		
			pd.Document = printDocument1; 
			DialogResult result = pd.ShowDialog();
			
			if(result == DialogResult.OK)
			{
				// Print raises PrintPage for printDocument1; the page handler in this file draws
				// from memoryImage.
				printDocument1.Print();
			}
		}
		
		// let printing actually occur.
		
			
		private void printDocument1_PrintPage_1(object sender, System.Drawing.Printing.PrintPageEventArgs e)  //graphics object is 100, 100, 640, 480 (x,y,w,h)
        {
            // Rebuilds the same 3840 x 2880, 1200 dpi enlargement as setupBitmap, but from
            // memoryImage without a new capture, and draws it at 100, 100 on the page; memoryImage
            // must have been captured before Print was called.
            int bitmapWidth = 320;  //output1.jpg numbers
            int bitmapHeight = 240;  //output1.jpg numbers
            float resizeScale = 0;
            float resizeX;
            float resizeY;
            resizeX = 3840f / bitmapWidth;
            resizeY = 2880f / bitmapHeight;

            if (resizeY < resizeX)
            {
                resizeScale = resizeY;
            }
            else
            {
                resizeScale = resizeX;
            }
            int bitmapWidth1 = (int)(bitmapWidth * resizeScale);
            int bitmapHeight1 = (int)(bitmapHeight * resizeScale);

            Bitmap img2 = new Bitmap(bitmapWidth1, bitmapHeight1);
            img2.SetResolution(1200, 1200);  //high resolution output1.jpg 
            Graphics hrGraphics = Graphics.FromImage(img2);  //trace image is now 3840 x 2880, output1.jpg is 6.4 x 4.8"
            hrGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            hrGraphics.DrawImage(memoryImage, 0, 0, bitmapWidth1, bitmapHeight1);
            e.Graphics.DrawImage(img2, 100, 100);
            hrGraphics.Dispose();
            img2.Dispose();
            
        }

		private void webSiteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Process.Start hands the link to the shell's default handler; any failure is shown in
			// a message box rather than thrown.
			string webSite = "http://www.cable-tester.example/";
			try
			{
				System.Diagnostics.Process.Start(webSite);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		//===================================================================
		//	Hit the firmware update go button...
		//===================================================================
		
		// this is what downloads the firmware to the cable prowler.  It calls device_connected() first to see which firmware
		// download program we should use.  The Cable Prowler USB must be plugged in BEFORE firmware download is selected.
		
		private void Begin_Download_Click(object sender, EventArgs e)
		{

            // With a device already connected, a hardware version mismatch aborts before anything
            // is sent; true is passed here, while Load_File_Click_1 passes false.
            if (myDeviceDetected)
            {
                if (!matchesHardwareVersion(true))
                {
                    return;
                }
            }


            // On the path that asks the device to enter its bootloader the buttons stay disabled
            // here; Do_Update, started later by the attach handler, calls enableButtons, as do the
            // missing-driver branches below.
            disableButtons();

            if (Cyacd_found)
			{
                
                // One more search for the device is made before the connected and unconnected
                // paths split.
                if (!myDeviceDetected)
                {
                    myDeviceDetected = FindTheProwlerHid();
                }
                if (myDeviceDetected)
                {
                    // Only the first byte of the 16-byte command is set; value 2 is the bootloader
                    // request listed in the inline comment.
                    byte[] sendDataBuffer = new byte[16];
                    sendDataBuffer[0] = 2;   //0 is program version, 1 is update firmware, 2 is run flash bootloader, 3 is setUpPUA, 4 is writeLog
                    WriteToUSB(sendDataBuffer);

                    updateStatusLog(Please_wait[Language]);

                    // Setting Waiting_for_bootloader before the device restarts lets
                    // usbHIDDevices_DeviceAttached start Do_Update when the bootloader appears.
                    // The driver ID uses the vendor ID in hex, e.g. 0x1A2B gives
                    // VID_1A2B&PID_0002, and the X format adds no leading zeros.
                    Waiting_for_bootloader = true;
                    string idTemp = "VID_" + myVendorID.ToString("X") + "&PID_0002";
                    if (!isDriverInstalled(idTemp))
                    {
                        System.Console.WriteLine("no bootloader driver found");
                        Waiting_for_bootloader = false;
                        enableButtons();
                        MessageBox.Show("Please wait for PSOC Bootloader drivers to install.");
                    }
                }
                else
                {

                    // No device answered, so the handler checks for the product ID 1 driver, then
                    // for a bootloader already attached, which is programmed directly; otherwise
                    // it reports which driver or device is missing.
                    string idTemp = "VID_" + myVendorID.ToString("X") + "&PID_0001";
                    if (!isDriverInstalled(idTemp))
                    {
                        System.Console.WriteLine("no cp driver found");
                        enableButtons();
                        MessageBox.Show("Please wait for" + Cable_Prowler[Language] + "drivers to install.");
                    }
                    else if (GetBootloaderHidDevice())
                    {
                        // GetBootloaderHidDevice has already set this field and
                        // Waiting_for_bootloader; the flag is cleared here because Do_Update is
                        // called directly rather than through the attach event.
                        BootloaderHIDDevice = usbHIDDevices[myVendorID, 2] as CyUSB.CyHidDevice;
                        if (BootloaderHIDDevice != null)
                        {
                            System.Console.WriteLine("laod fw button clicked, found  bootloader");
                            Waiting_for_bootloader = false;
                            Do_Update();
                        }
                        else
                        {
                            System.Console.WriteLine("laod fw button clicked, but no bootloader");
                        }
                    }
                    else
                    {
                        // Reached when the product ID 1 driver exists but no bootloader is
                        // attached: a missing bootloader driver gets its own message, otherwise no
                        // device was found at all.
                        idTemp = "VID_" + myVendorID.ToString("X") + "&PID_0002";
                        if (!isDriverInstalled(idTemp))
                        {
                            System.Console.WriteLine("no bootloader driver found");
                            
                            Waiting_for_bootloader = false;
                            MessageBox.Show("Please wait for PSOC Bootloader drivers to install.");
                        }
                        else
                        {
                            MessageBox.Show(No_Cable_Prowler_Detected[Language]);
                        }
                        enableButtons();
                        
                    }
                }

			}
			else 
			{
				MessageBox.Show("No programming file chosen.");
				enableButtons();
			}
		}
	
		// this function just checks to see if a device is attached.

		public bool GetBootloaderHidDevice()
		{
			// Finding the device updates the status bar and sets Waiting_for_bootloader as side
			// effects; any exception during the lookup shows a message and returns false.
			bool found = false;
			try
			{
				// A null result, whether no device matched or it is not a CyHidDevice, counts as
				// not found.
				BootloaderHIDDevice = usbHIDDevices[myVendorID, 2] as CyUSB.CyHidDevice;
				if (BootloaderHIDDevice != null)
				{
					found = true;
					toolStripStatusLabel1.Text = Cable_Prowler_Bootloader_Attached[Language];
					Waiting_for_bootloader = true;
				}
				else
				{
					found = false;
				}
			}
			catch {
				MessageBox.Show(Cable_Prowler_not_connected_or_not_in_update_mode[Language]);
			}
			return found;
		}

        // when a CP device is removed, update the statusbar message.

        private void usbHIDDevices_DeviceRemoved(object sender, EventArgs e)
        {
            // Detaching while myDeviceDetected is true leaves the status bar unchanged.
            if(!myDeviceDetected)toolStripStatusLabel1.Text = Cable_Prowler_Bootloader_removed[Language];  
            // myDeviceDetected is false when device is put in bootloader mode and we have to detach to update.
        }
		
		// this fucntion runs when a CP device is attached.  It updates the statusbar and tries to run an update if it
		// has been commanded to.
		
		private void usbHIDDevices_DeviceAttached(object sender, EventArgs e)
		{
			// Attach events are sorted by what is present now: a product ID 2 HID device takes the
			// bootloader path, anything else is treated as the main device.
			BootloaderHIDDevice = usbHIDDevices[myVendorID, 2] as CyUSB.CyHidDevice;
			if (BootloaderHIDDevice != null)
			{
				System.Console.WriteLine("\n***device attached****\n");
                string idTemp = "VID_" + myVendorID.ToString("X") + "&PID_0002";
                // Without the bootloader driver the update is abandoned: once the message box is
                // closed the waiting flag is cleared, so a later attach does not start Do_Update
                // until it is set again.
                if (!isDriverInstalled(idTemp))
                {
                    System.Console.WriteLine("no bootloader driver found");
                    if (MessageBox.Show("Computer not ready to update, please wait until driver is finished installing.\nOnce installed, do NOT reboot computer. You may attempt firmware update once again after driver install.", "Driver installation", MessageBoxButtons.OK, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        Waiting_for_bootloader = false;                     
                        return;
                    }
                }
                toolStripStatusLabel1.Text = Cable_Prowler_Bootloader_Attached[Language]; 
				// Do_Update runs only if Begin_Download or GetBootloaderHidDevice set
				// Waiting_for_bootloader.
				if (Waiting_for_bootloader) Do_Update();
			}
			else 
			{
                // For the main device, a search is made only if it is not already marked found;
                // once found, its type is read and the version refreshed.
                if (!myDeviceDetected)
                {
                    System.Console.WriteLine("usb attached, detect device");
                    myDeviceDetected = FindTheProwlerHid();
                }
                if (myDeviceDetected) 
                {
                    ReadTypeFromCableProwler();
                    updateVersion();
                }
                else
                {
                    System.Console.WriteLine("usb device attached : BootloaderHIDDevice is NULL");
                }
			}
		}
		
		void RefreshDeviceTree() 
		{
			
		}


		private void Load_File_Click_1(object sender, EventArgs e)

			{
				// setupCOM runs before the dialog opens, whether or not a file is then chosen.
				disableButtons();
				openFileDialog1.Title = "Open CYACD File";
				openFileDialog1.FileName = "";
				openFileDialog1.Filter = "cyacd file|*.cyacd"; 
				
                setupCOM();
                
				if (openFileDialog1.ShowDialog() == DialogResult.OK)
				{	
					Chosen_File_Cyacd = openFileDialog1.FileName;
                               
					textBox1.Text = Path.GetFileName (Chosen_File_Cyacd);
			
					// The progress step is 100 divided by the line count minus one, computed in
					// double; a 201-line file gives 200 and a step of 0.5 per line.
					lines = System.IO.File.ReadAllLines(Chosen_File_Cyacd).Length - 1;  // needed for progress dialog

					progressBarStepSize = 100 / (double)lines;

					// Cyacd_found lets Begin_Download and Do_Update proceed, and the path is also
					// saved to the user settings.
					Cyacd_found = true;
                        
                    Properties.Settings.Default.DefaultProgramFileName = Chosen_File_Cyacd;
                    Properties.Settings.Default.Save();

                    // With a device connected, its type is read and checked against the file; the
                    // check's result is ignored here, unlike in Begin_Download, where false
                    // aborts.
                    if (myDeviceDetected)
                    {
                        ReadTypeFromCableProwler();

                        matchesHardwareVersion(false);
                    }
                    
				}

			enableButtons();
                
			}

        /// <summary>
        /// Programs the chosen file into the attached bootloader device, logging start and finish
        /// times to the status log and reporting failures by category. It needs both a loaded file
        /// and a present bootloader; Waiting_for_bootloader is cleared whenever a file is loaded,
        /// and enableButtons runs at the end of every path.
        /// </summary>
        public void Do_Update()
        {
            System.Console.WriteLine("do update starting");
            ReturnCodes result = ReturnCodes.CYRET_SUCCESS;
            progressBarProgress = 0;

            // The delegate wraps ProgressUpdate so the bootloader library can report progress
            // while it programs.
            Bootloader_Utils.CyBtldr_ProgressUpdate update = new CyBtldr_ProgressUpdate(ProgressUpdate);


            if (Cyacd_found)
            {
                if (GetBootloaderHidDevice())
                {
                    DateTime now = DateTime.Now;
                    String date = now.ToString();

                    textBox_StatusLog.Text += Cable_Prowler_Update_Started_at[Language] + date + "\r\n";
                    textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
                    textBox_StatusLog.ScrollToCaret();


                    progressBar1.Value = 0;
                    progressBar1.Visible = true;

                    // Refresh draws the shown progress bar before Paint_enable is cleared;
                    // MainForm_Paint draws nothing from then until the flag is set again.
                    Refresh();
                    Paint_enable = false;

                    System.Console.Write("program NOW! ...  ");

                    // comm_data is passed by ref to the library; the result is cast to ReturnCodes
                    // and checked as soon as the call returns.
                    result = (ReturnCodes)Bootloader_Utils.Bootloader_Utils.CyBtldr_Program(Chosen_File_Cyacd, ref comm_data, update);

                    System.Console.WriteLine("Done!");
                    now = DateTime.Now;

                    if (result == ReturnCodes.CYRET_SUCCESS)
                    {
                        date = now.ToString();
                        textBox_StatusLog.Text += Cable_Prowler_Update_Success_Finished_at[Language] + date + "\r\n";
                        textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
                        textBox_StatusLog.ScrollToCaret();

                        progressBar1.Visible = false;


                        Paint_enable = true;
                    }
                    else
                    {
                        // A communication error is recognised when every bit of
                        // CYRET_ERR_COMM_MASK is set in the result; a device error gets the
                        // firmware-type message, and any other code is shown by its enum name.
                        if (ReturnCodes.CYRET_ERR_COMM_MASK == (result & ReturnCodes.CYRET_ERR_COMM_MASK))
                        {
                            textBox_StatusLog.Text += It_may_be_necessary[Language];
                            textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
                            textBox_StatusLog.ScrollToCaret();
                            
                            MessageBox.Show(Program_failed_Communication_Error[Language]);
                        }
                        else if (result == ReturnCodes.CYRET_ERR_DEVICE )
                        {
                            textBox_StatusLog.Text += Firmware_missmatch_with_Cable_Prowler_type[Language];
                            textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
                            textBox_StatusLog.ScrollToCaret();
                            MessageBox.Show(Firmware_missmatch_with_Cable_Prowler_type[Language]);
                        }
                        else
                        {
                            textBox_StatusLog.Text += It_may_be_necessary[Language];
                            textBox_StatusLog.SelectionStart = textBox_StatusLog.Text.Length;
                            textBox_StatusLog.ScrollToCaret();
                            MessageBox.Show(Program_failed[Language] + result.ToString());
                        }
                        // Every failure resets and hides the progress bar and restores painting,
                        // as the success path does.
                        progressBarProgress = 0;
                        progressBar1.Value = 0;
                        progressBar1.Visible = false;
                        Refresh();
                        Paint_enable = true;
                    }
                }
                else {
                    MessageBox.Show(Cable_Prowler_not_connected_or_not_in_update_mode[Language]);
                }
                Waiting_for_bootloader = false;
            }
            else { MessageBox.Show(No_programming_file_chosen[Language]); }
            enableButtons();
        }

        /// <summary>
        /// Loads the stored test at index file, repaints, replaces memoryImage with the new capture
        /// and writes a 960 x 720 JPEG of it to temp.jpg in the current directory for the PDF
        /// report.
        /// </summary>
        private void get_next_image(byte file) 
        {
            int bitmapWidth = 320;  //output1.jpg numbers
            int bitmapHeight = 240;  //output1.jpg numbers

            float resizeScale = 0;
            float resizeX;
            float resizeY;
            // Both ratios are 3 here (960 / 320 and 720 / 240), a quarter of the linear size
            // setupBitmap produces.
            resizeX = 960f / bitmapWidth;
            resizeY = 720f / bitmapHeight;

            if (resizeY < resizeX)
            {
                resizeScale = resizeY;
            }
            else
            {
                resizeScale = resizeX;
            }
            int bitmapWidth1 = (int)(bitmapWidth * resizeScale);
            int bitmapHeight1 = (int)(bitmapHeight * resizeScale);
            
            
            // restore_file_data must run before the Invalidate and DoEvents below so the captured
            // panel shows this file's results.
            restore_file_data(file);
            
            Bitmap tracedImage = new Bitmap(panel1.Bounds.Width, panel1.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            this.Invalidate();
            System.Windows.Forms.Application.DoEvents();
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, 320, 240);
            panel1.DrawToBitmap(tracedImage, rect);
            Graphics g = Graphics.FromImage(tracedImage);
            g.DrawLine(myPen5, 1, 1, 319, 1);
            g.DrawLine(myPen5, 1, 1, 1, 217);
            g.DrawLine(myPen5, 319, 1, 319, 217);
            if (memoryImage != null) memoryImage.Dispose();
            memoryImage = tracedImage.Clone(rect, tracedImage.PixelFormat);
            g.Dispose();
            tracedImage.Dispose();

            Bitmap img2 = new Bitmap(bitmapWidth1, bitmapHeight1);
            img2.SetResolution(1200, 1200);  //high resolution output1.jpg 
            Graphics hrGraphics = Graphics.FromImage(img2);  //trace image is now 960 x 720
            hrGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            hrGraphics.DrawImage(memoryImage, 0, 0, bitmapWidth1, bitmapHeight1);

            // The fixed relative name is overwritten for each test; savePDFToolStripMenuItem_Click
            // reads it back through Path.GetFullPath, which resolves against the same current
            // directory.
            img2.Save("temp.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
            hrGraphics.Dispose();
            img2.Dispose();

        }

        // this generates a test report pdf from the selected tests.
        private void savePDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog outputFileDialog1 = new SaveFileDialog();
            outputFileDialog1.Title = "Select Pdf output file:";
            outputFileDialog1.Filter = "PDF|*.Pdf";
            outputFileDialog1.FileName = "Test Results.Pdf";
            
            // Nothing is written when no test is selected, even after the dialog is accepted.
            if (outputFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (FileSelectValue.SelectedIndices.Count != 0)
                {
                    // DoEvents before and after a one-second sleep let pending window messages run
                    // before the first capture.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1000);
                    Application.DoEvents();
                    Document document = new Document(PageSize.Letter, 0, 0, 0, 0);
                    PdfWriter docWriter = PdfWriter.GetInstance(document, new FileStream(outputFileDialog1.FileName, FileMode.Create));

                    document.Open();
                    // The layout has three columns 205 points apart (x 10, 215, 420) and four rows
                    // with picture tops at 160, 355, 545 and 735 points from the page top, twelve
                    // tests per page.
                    float pictureLeft = 10;
                    float textLeft = 10;
                    float pictureTop = 160;
                    float textTop = 20;
                    int counter = 0;
                    for (int x = 0; x < FileSelectValue.Items.Count; x++) 
                    {
                        if (FileSelectValue.GetSelected(x)) 
                        {
                            // Counters 3, 6 and 9 start the next row and reset the columns;
                            // textTop gives a row's first caption its vertical spacing, and later
                            // captions in the row get 0.
                            if (counter == 3)
                            {
                                pictureLeft = 10;
                                textLeft = 10;
                                pictureTop = 355;
                                textTop = 195;
                                
                            }
                            else if (counter == 6)
                            {
                                
                                pictureLeft = 10;
                                textLeft = 10;
                                pictureTop = 545;
                                textTop = 190; 
                            }
                            else if (counter == 9)
                            {
                                
                                pictureLeft = 10;
                                textLeft = 10;
                                pictureTop = 735;
                                textTop = 190;
                                
                            }
                            // The thirteenth selected test on a page starts a new page and resets
                            // the layout to the first row.
                            if (counter == 12)
                            {
                                document.NewPage();
                                counter = 0;
                                pictureLeft = 10;
                                textLeft = 10;
                                pictureTop = 160;
                                textTop = 20;
                                           
                            }
                            
                            get_next_image((byte)x);
                            // ScaleToFit keeps the 4:3 shape, so the 960 x 720 image becomes 180 x
                            // 135 points; SetAbsolutePosition measures its lower edge from the
                            // page bottom, so the first row on a 792-point Letter page sits at
                            // 632.
                            iTextSharp.text.Image jpg = iTextSharp.text.Image.GetInstance(Path.GetFullPath("temp.jpg"));
                            jpg.ScaleToFit(180f, 270f);
                            jpg.SetAbsolutePosition(pictureLeft, document.PageSize.Height - pictureTop);
                            document.Add(jpg);
                            
                            // The caption is whatever TestName holds after get_next_image ran for
                            // this test, placed in the normal text flow with zero leading.
                            Paragraph p = new Paragraph(TestName.Text);
                            p.SpacingBefore = textTop;
                            p.IndentationLeft = textLeft;
                            p.SetLeading(0, 0);
                            document.Add(p);

                            

                            pictureLeft += 205;
                            textLeft += 205;
                            textTop = 0;
                            counter ++;
                        }
                    }
                    document.Close();
                    try
                    {
                        // The finished PDF is opened with its default application; a failure to
                        // launch is reported in a message box.
                        System.Diagnostics.Process.Start(outputFileDialog1.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                    // The test at SelectedIndex is reloaded so the screen no longer shows the last
                    // one captured.
                    restore_file_data((byte)FileSelectValue.SelectedIndex);
                    Paint_enable = true;
                }
            }
        }

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {

            
        }

        private void manualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opened the same way as the web site item, with failures shown in a message box.
            string manual = "http://www.cable-tester.example/manuals/cable-prowler-user-manual.pdf";
            try
            {
                System.Diagnostics.Process.Start(manual);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

 
		
        private void createCSVReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // All CSV report work is done in SaveCSV.
            SaveCSV();
        }

        /// <summary>
        /// initializeProwlerText runs first, then every caption is reassigned from the string
        /// arrays at index Language; groupBox1 and groupBox3 are each set twice, and the later
        /// value is the one shown.
        /// </summary>
        private void Refresh_Language()
        {
            initializeProwlerText();

            groupBox1.Text = Cable_Prowler[Language];
            label3.Text = Test_Name[Language];
            groupBox3.Text = Cable_Prowler_Firmware_Update[Language]; 
            label2.Text = Test_Results[Language];
            label4.Text = Status_Log[Language];
            groupBox1.Text = Disk_File_Loaded[Language];
 
            ReadFromCableProwler.Text = Read_Cable_Prowler[Language]; 
            WriteToCableProwler.Text = Write_Cable_Prowler[Language];
            Delete_Test.Text = Delete_Selected_Tests[Language];
            Delete_All_Tests.Text = DeleteAllTests[Language];
            Load_File.Text = LoadFile[Language];
            Begin_Download.Text = BeginDownload[Language]; 

            this.Text = Cable_Prowler_Controller[Language];
            helpToolStripMenuItem.Text = Help[Language];
 
            fileToolStripMenuItem.Text = File_menu[Language];
            aboutToolStripMenuItem.Text = About[Language];
            languageToolStripMenuItem.Text = Language_Message[Language];
            openFileToolStripMenuItem.Text = Open_File[Language];
            saveFileToolStripMenuItem.Text = Save_File[Language];
            printToolStripMenuItem.Text = Save_image[Language];
            printFileToolStripMenuItem.Text = Print_image[Language];
            savePDFToolStripMenuItem.Text = Create_Report_Pdf[Language];
            createCSVReportToolStripMenuItem.Text = Create_CSV_Report[Language];

            groupBox3.Text = firmware_update_groupbox[Language];


        }

        // Sets the language to english
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Language values 0 to 4 index every text array; the choice is saved to the user
            // settings after the captions are refreshed.
            Language = 0;
            Refresh_Language(); 
            Properties.Settings.Default.Language = Language;
            Properties.Settings.Default.Save();
        }
        // Sets the language to spanish
        private void españolToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Language = 1;
            Refresh_Language(); 
            Properties.Settings.Default.Language = Language;
            Properties.Settings.Default.Save();
        }
        
        // Sets the language to french
        private void françaisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Language = 2;
            Refresh_Language(); 
            Properties.Settings.Default.Language = Language;
            Properties.Settings.Default.Save();
        }

        // Sets the language to german
        private void deutschToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Language = 3;
            Refresh_Language(); 
            Properties.Settings.Default.Language = Language;
            Properties.Settings.Default.Save();
        }

        // Sets the language to italian
        private void italianoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Language = 4;
            Refresh_Language(); 
            Properties.Settings.Default.Language = Language;
            Properties.Settings.Default.Save();
        }

        // opens a console for debugging.

        private void KeyEvent(object sender, KeyEventArgs e)
        {

            // F12 opens the debug console only once per run; m_consoleVisible stops a second
            // AllocConsole.
            if (e.KeyCode == Keys.F12)
            {
                // bring up a debug console if one has not already been created.  
                if (m_consoleVisible == false)
                {
                    Program.AllocConsole();
                    System.Console.WriteLine("Debug Console");
                    // Console.Out is closed and replaced by an auto-flushing writer on the new
                    // console's standard output, so later Console.Write calls appear there at
                    // once.
                    System.Console.Out.Close();
                    sw = new StreamWriter(Console.OpenStandardOutput());
                    sw.AutoFlush = true;
                    Console.SetOut(sw);
                    m_consoleVisible = true;

                }
            }
            else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
            {
                // Ctrl+A selects every entry in the test list.
                selectAllCommand();
            }

        }
        private void selectAllCommand()
        {
            // Focus moves to the list, then Home and Shift+End are sent as keystrokes;
            // SendKeys.Send queues them without waiting, so they are handled after EndUpdate and,
            // in a list using extended selection, select from the first item to the last.
            FileSelectValue.BeginUpdate();
            FileSelectValue.Select();
            SendKeys.Send("{Home}");
            SendKeys.Send("+{End}");
            FileSelectValue.EndUpdate();
        }

        // timer to see if comm port is not showing up
        private void TimerEventProcessor(Object myObject,
                                            EventArgs myEventArgs)
        {
            // Each tick searches for the device again, printing a dot per failed search; on
            // success m_checkDevicesTimer is stopped before setupCOM, so setup runs once.
            if (FindTheProwlerHid())
            {
                System.Console.WriteLine("found device, proceeding");
                m_checkDevicesTimer.Stop();
                setupCOM();
            } else System.Console.Write(".");
        }
        
    }
}
