/*
 * Holds the main window's device, report and drawing state, plus a small USB HID transport for a
 * device bootloader built on CyUSB, and the localized status text. OpenConnection, ReadData and
 * WriteData each call GetBootloaderHidDevice first, then move one report through the shared
 * BootloaderHIDDevice field and answer with one of the ERR_ codes. CloseConnection only clears
 * that field. ProgressUpdate moves progressBar1 forward by a fixed step on each call and pumps
 * window messages, so the form keeps repainting during a blocking transfer. initializeProwlerText
 * builds five-entry string arrays around a product-name prefix chosen by Language. The prefix is
 * captured when that method runs, so a later change of Language does not reach the arrays until it
 * runs again.
 */
using CyUSB;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Threading;

namespace CableProwler
{
    public partial class MainForm : Form
    {
        //Bootloader USB Constants
        internal const int ERR_SUCCESS = 0x0000,
                           ERR_OPEN = 0x0001, 
                           ERR_CLOSE = 0x0002,
                           ERR_READ = 0x0003,
                           ERR_WRITE = 0x0004;
        //Bootloader device handle
        public CyUSB.CyHidDevice BootloaderHIDDevice = null; //Ptr to bootloader device handle (set to non-NULL only when firmware application is attached and active).
        private Boolean Cyacd_found;
        //additional attribs
        private int lines;
        /// <summary>
        /// Running percentage for progressBar1. ProgressUpdate adds progressBarStepSize to it on
        /// every call and never resets it, so it has to start from a known value before each
        /// transfer.
        /// </summary>
        private double progressBarProgress;
        /// <summary>
        /// Percentage added per ProgressUpdate call. For example, a step of 2.5 brings
        /// progressBarProgress from 0 to 100 after 40 calls.
        /// </summary>
        private double progressBarStepSize; 
        /// <summary>
        /// USB vendor and product identifiers, held as compile-time 16-bit constants, so matching
        /// other hardware means rebuilding.
        /// </summary>
        private const int myVendorID = 0x27D6;
        private const int myProductID = 0x0001;
        StreamWriter sw;
        private System.Windows.Forms.Timer m_checkDevicesTimer = null;
        /// <summary>
        /// Static, so the value is shared by every MainForm instance. Each call to
        /// initializeProwlerText on any instance overwrites it.
        /// </summary>
        private static string cableProwlerString; // Set in initializeProwlerText
        /// <summary>
        /// Each of these arrays holds five entries, one per language, indexed in the same order as
        /// the Cable_Prowler lookup in initializeProwlerText. They stay null until that method has
        /// run.
        /// </summary>
        private string[] Cable_Prowler_Firmware_Update; //Cable Prowler Firmware Update
        private string[] Cable_Prowler_not_Found;
        private string[] Cable_Prowler_Attached;
        private string[] Cable_Prowler_Removed;
        private string[] Cable_Prowler_Detected;
        private string[] Cable_Prowler_Bootloader_Attached;
        private string[] Cable_Prowler_Bootloader_removed;
        private string[] Cable_Prowler_Controller;
        private string[] Read_Cable_Prowler;
        private string[] Write_Cable_Prowler;
        private string[] Cable_Prowler_Update_Started_at;
        private string[] Firmware_missmatch_with_Cable_Prowler_type;
        private string[] No_Cable_Prowler_Detected;
        private string[] Cable_Prowler_not_connected_or_not_in_update_mode;
        private string[] Cable_Prowler_Update_Success_Finished_at;
        private string[] It_may_be_necessary;
        private Boolean hardware_type_C;
        private Boolean hardware_type_E;
        private byte pair_short = 0;
        private string DisplayString1;
        /// <summary>
        /// Taken together, 256 entries of 96 bytes each come to 24,576 bytes.
        /// </summary>
        const ushort MAX_FILES = 256;
        const ushort FILE_SIZE = 96;
        /// <summary>
        /// Declared ushort rather than byte because a count of MAX_FILES (256) does not fit in a
        /// byte, whose maximum is 255.
        /// </summary>
        ushort Number_of_files;
        file_type Ftemp_data; 
        file_type file_data;
        byte cable_mode_display;
        byte coax_mode_display;
        byte enet_mode_display;
        ushort Data_modes;
        byte PoE_mode;
        bool crossover;
        bool PoE_Plus;
        byte remote_error;
        byte cable_error;
        bool coax_mode;
        bool remote_found;
        /// <summary>
        /// Each constant is a distinct single bit, so several can be OR-ed into one byte and tested
        /// with a bitwise AND. For example, SHORT1 | SHORT3 gives 0x05, and 0x05 &amp; SHORT2 is
        /// zero.
        /// </summary>
        const byte SHORT1 = 0x01;
        const byte SHORT2 = 0x02;
        const byte SHORT3 = 0x04;
        const byte SHORT4 = 0x08;
        /// <summary>
        /// UInt16, so it can only express addresses from 0 to 65535.
        /// </summary>
        UInt16 programBufferMaxAddress = 0;
        Byte[] programBuffer;
        Byte[] FileInputBuffer;

        ushort FastLink_Register;
        ushort Port_Status_capability;
        ushort Port_Status_link;

        /// <summary>
        /// Bit masks over a 16-bit status word, one bit each, tested with a bitwise AND against a
        /// ushort. PORT_HP_MDIX uses the top bit, 0x8000, which fits ushort but would be out of
        /// range for short. No mask here covers 0x4000 or 0x0100. As an example, a word of 0x0620
        /// has the PORT_STAT_SPEED_100MBIT, PORT_STAT_FULL_DUPLEX and PORT_STATUS_LINK_GOOD bits
        /// set.
        /// </summary>
        const ushort PORT_HP_MDIX = 0x8000;
        const ushort PORT_REVERSED_POLARITY = 0x2000; 
        const ushort PORT_RX_FLOW_CTRL = 0x1000;
        const ushort PORT_TX_FLOW_CTRL = 0x0800;
        const ushort PORT_STAT_SPEED_100MBIT = 0x0400;
        const ushort PORT_STAT_FULL_DUPLEX = 0x0200;
        const ushort PORT_MDIX_STATUS = 0x0080;
        const ushort PORT_AUTO_NEG_COMPLETE = 0x0040;
        const ushort PORT_STATUS_LINK_GOOD = 0x0020;
        const ushort PORT_REMOTE_SYM_PAUSE = 0x0010;
        const ushort PORT_REMOTE_100BTX_FD = 0x0008;
        const ushort PORT_REMOTE_100BTX = 0x0004;
        const ushort PORT_REMOTE_10BT_FD = 0x0002;
        const ushort PORT_REMOTE_10BT = 0x0001;
        double Enet_volts_min;
        double Enet_volts_high;
        double Enet_volts_Amps;
        short X = 10;
        short Y = 0;
        /// <summary>
        /// Rectangle is a struct, so each of these starts as an all-zero rectangle until it is
        /// assigned.
        /// </summary>
        System.Drawing.Rectangle myRectangle;
        System.Drawing.Rectangle MidRectangle;
        System.Drawing.Rectangle PassRectangle;
        System.Drawing.Rectangle SetupBlackRectangle;
        System.Drawing.Rectangle RJ45BlackRectangle1;
        System.Drawing.Rectangle RJ45BlackRectangle2;
        System.Drawing.Rectangle RJ45BlackRectangle;
        System.Drawing.Rectangle CoaxBlackRectangle;
        System.Drawing.Rectangle HomeBlackRectangle;
        System.Drawing.Rectangle PhoneBlackRectangle;
        System.Drawing.Rectangle NetworkBlackRectangle;
        System.Drawing.Rectangle CoaxBlackSmallRectangle;
        System.Drawing.Rectangle RulerRectangle;
        System.Drawing.Rectangle PowerRectangle;
        System.Drawing.Rectangle ClockRectangle;
        System.Drawing.Rectangle ClockRectangle1;
        System.Drawing.Rectangle ClockRectangle2;
        System.Drawing.Rectangle LightBulbRectangle;
        System.Drawing.Rectangle ToneBlackRectangle;
        System.Drawing.Rectangle ToneBlackRectangle1;
        System.Drawing.Rectangle UPdownArrowsRectangle;
        System.Drawing.Rectangle UPdownArrowsRectangle1;
        System.Drawing.Rectangle UPdownArrowsRectangle2;
        System.Drawing.Rectangle UPdownArrowsRectangle3;
        System.Drawing.Rectangle UPdownArrowsRectangle4;
        System.Drawing.Rectangle LinkLEDRectangle;
        System.Drawing.Rectangle BlueRightArrowRectangle;
        System.Drawing.Rectangle BlueRightArrowRectangle1;
        System.Drawing.Rectangle FailRectangle;
        System.Drawing.Rectangle CoaxMediumRectangle;
        System.Drawing.Rectangle BatteryLevel1Rectangle;
        System.Drawing.Rectangle WarningRectangle;
        System.Drawing.Rectangle BlueLeftRightArrowsRectangle;
        System.Drawing.Rectangle BlueLeftRightArrowsRectangle1;
        System.Drawing.Rectangle BlueLeftRightArrowsRectangle2;
        System.Drawing.Rectangle carriagereturnRectangle;
        System.Drawing.Rectangle carriagereturnRectangle1;
        System.Drawing.Rectangle CableTestPlainbackgroundantialisingRectangle;
        System.Drawing.Rectangle NetworkplainbackgroundRectangle;
        System.Drawing.Rectangle TonePlainBackgroundRectangle;
        System.Drawing.Rectangle AudioWaveRectangle;
        System.Drawing.Rectangle LinkBlinkRectangle;
        System.Drawing.Font myFont = new System.Drawing.Font("Arial", 10);
        System.Drawing.Font myFont1 = new System.Drawing.Font("Arial", 16);




        private IntPtr deviceNotificationHandle;
        bool exclusiveAccess = false;
        /// <summary>
        /// These stay null until assigned. SafeFileHandle releases its operating-system handle when
        /// it is disposed or finalized.
        /// </summary>
        private SafeFileHandle hidHandle = null;
        private string hidUsage = "";
        private Boolean myDeviceDetected = false;
        private String myDevicePathName;
        private SafeFileHandle readHandle = null;
        private SafeFileHandle writeHandle = null;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private HelpProvider helpProvider1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openFileToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private MenuStrip menuStrip1;
        private ToolTip toolTip1;
        private ToolStripMenuItem saveFileToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private PrintDialog printDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private ToolStripMenuItem printFileToolStripMenuItem;
        private ToolStripMenuItem webSiteToolStripMenuItem;
        private System.Windows.Forms.Button Begin_Download;
        private System.Windows.Forms.TextBox textBox_StatusLog;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button Load_File;
        private System.Windows.Forms.GroupBox groupBox3;
        private Boolean Device_connected_status = false;
        private Boolean Bootloader_connected_status = false;
        private ToolStripMenuItem savePDFToolStripMenuItem;
        private ToolStripMenuItem manualToolStripMenuItem;
        private ToolStripMenuItem createCSVReportToolStripMenuItem;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem españolToolStripMenuItem;
        private ToolStripMenuItem françaisToolStripMenuItem;
        private ToolStripMenuItem deutschToolStripMenuItem;
        private ToolStripMenuItem italianoToolStripMenuItem;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label TestName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button exportResultsButton;
        private System.Windows.Forms.Button selectAllButton;
        private System.Windows.Forms.ListBox FileSelectValue;
        private System.Windows.Forms.Button WriteToCableProwler;
        private System.Windows.Forms.Button Delete_All_Tests;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button Delete_Test;
        private Graphics m_graphicsObj;
        private System.Windows.Forms.Button ReadFromCableProwler;
        private Bitmap memoryImage;

        
        public int OpenConnection()
        {
            // Turns the boolean result of the device lookup into the shared return codes:
            // ERR_SUCCESS (0) when it succeeds, ERR_OPEN (1) otherwise.
            return GetBootloaderHidDevice() ? ERR_SUCCESS : ERR_OPEN; //OK on success, ERR otherwise
        }

        public int CloseConnection()
        {
            // Only drops the reference. Nothing here can fail, so it always returns ERR_SUCCESS,
            // and the next ReadData, WriteData or OpenConnection call goes through
            // GetBootloaderHidDevice again.
            BootloaderHIDDevice = null; //GetBootloaderHidDevice() sets this to non-NULL if attached
            return ERR_SUCCESS;
        }

        //Note: must call CloseConnection after ReadData to return handle back to original state (unattached)
        public int ReadData(IntPtr buffer, int size) //uses array of Byte, so only expects data filling 1 report (64 bytes), but that is all the bootloader uses.
        {
            // Reads one input report into the unmanaged buffer and returns ERR_SUCCESS or ERR_READ
            // (3). If the lookup fails, nothing is written to buffer.
            int rc;
            Boolean result = false;
            if (GetBootloaderHidDevice())
            {
                // Fills BootloaderHIDDevice.Inputs.DataBuf. The boolean is kept so the copy below
                // still runs and the status is decided afterwards.
                result = BootloaderHIDDevice.ReadInput();


                // Byte 0 of the report buffer holds the report ID, so copying starts at index 1.
                // For example, with size 64 and a 65-byte DataBuf, Math.Min(64, 64) copies 64
                // payload bytes. With size 100, only those same 64 are copied, which keeps the
                // copy inside DataBuf.
                byte[] inBuff = BootloaderHIDDevice.Inputs.DataBuf;
                Marshal.Copy(inBuff, 1, buffer, Math.Min(size, inBuff.Length - 1));
                // The copy above has already run even when ReadInput failed, so the caller must
                // check rc before trusting the bytes in buffer.
                rc = result ? ERR_SUCCESS : ERR_READ; //result will be false if device was detached.
            }
            else rc = ERR_READ;

            return rc;
        }

        //Note: must call CloseConnection after WriteData to return 
        public int WriteData(IntPtr buffer, int size) //uses a array of bytes, so only expects data filling 1 report (64 bytes) as well, but that is all the bootloader needs.
        {
            // Staging buffer of 64 bytes. The copy runs before the device lookup, and a size above
            // 64 overruns outBuff, which Marshal.Copy rejects with an exception. So one call
            // carries at most 64 payload bytes.
            byte[] outBuff = new byte[64];
            Marshal.Copy(buffer, outBuff, 0, size);
            if (GetBootloaderHidDevice())
            {
                // Byte 0 of an output report must carry the report ID, which pushes the payload up
                // by one position.
                BootloaderHIDDevice.Outputs.DataBuf[0] = BootloaderHIDDevice.Outputs.ID; //mandated byte
                // Shifts the payload by one. For example, with size 3, outBuff[0..2] lands in
                // DataBuf[1..3]. DataBuf therefore needs a length of at least size + 1.
                for (int i = 1; i <= size; i++)
                {
                    BootloaderHIDDevice.Outputs.DataBuf[i] = outBuff[i - 1];
                }
                // Maps the write outcome to ERR_SUCCESS or ERR_WRITE (4). A failed lookup also
                // returns ERR_WRITE.
                if (BootloaderHIDDevice.WriteOutput()) return ERR_SUCCESS; else return ERR_WRITE;
            }
            else return ERR_WRITE;
        }

        public void ProgressUpdate(Byte arrayID, UInt16 rowNum)
        {
            // Advances the running percentage on every call, whatever arrayID and rowNum hold.
            progressBarProgress += progressBarStepSize;
            // The bar is only updated while the value lies between 0 and 100, since
            // ProgressBar.Value rejects values outside its range. With a step of 2.5, the 41st
            // call reaches 102.5, so the bar is left at 100 instead of throwing.
            if (progressBarProgress >= 0 && progressBarProgress <= 100)
            {
                progressBar1.Value = (int)progressBarProgress;
                // Processes pending window messages so the progress bar repaints while the calling
                // transfer loop blocks the UI thread. Other UI events can also run here.
                Application.DoEvents();
            }
        }

        //Gets the maximum transfer buffer size for HID transmissions
        public UInt32 MaxTransferSize
        {
            get
            {
                // Returns the feature report length of BootloaderHIDDevice. Read this only while
                // that field is set, because a null device makes the access throw.
                return (UInt32)BootloaderHIDDevice.Features.RptByteLen; //This is the size of the HID interrupt report.
            }
        }

        private void initializeProwlerText()
        {
            // Picks the product-name prefix for the current Language index. Every string below is
            // built by plain concatenation with this prefix, so any spacing between the name and
            // the following word must come from the prefix itself or from the literal next to it.
            cableProwlerString = Cable_Prowler[Language];

            // All five entries here carry the same English text, so the language index changes
            // nothing in this message.
            Cable_Prowler_Firmware_Update = new string[] {                                                       
                cableProwlerString + "Firmware Update",
                cableProwlerString + "Firmware Update ",
                cableProwlerString + "Firmware Update ",
                cableProwlerString + "Firmware Update ",
                cableProwlerString + "Firmware Update "
            };
            Cable_Prowler_not_Found = new string[] {
                cableProwlerString + "not Found",
                cableProwlerString + "no encontrado",
                cableProwlerString + "introuvable",
                cableProwlerString + "nicht gefunden",
                cableProwlerString + "non trovato"
            };
            // The Spanish and Italian entries reuse the English word, and the French and German
            // entries share the same word, so two languages can show identical text.
            Cable_Prowler_Attached = new string[] {
                cableProwlerString + "Attached",
                cableProwlerString + "Attached",
                cableProwlerString + "Attaché",
                cableProwlerString + "Attaché",
                cableProwlerString + "Attached"
            };
            Cable_Prowler_Removed = new string[] {
                cableProwlerString + "Removed",
                cableProwlerString + "Eliminado",
                cableProwlerString + "Suppression",
                cableProwlerString + "entfernt",
                cableProwlerString + "Rimosso"
            };
            Cable_Prowler_Detected = new string[] {
                cableProwlerString + "Detected",
                cableProwlerString + "Detectado",
                cableProwlerString + "détecté",
                cableProwlerString + "rkannt",
                cableProwlerString + "Rilevato"
            };
            Cable_Prowler_Bootloader_Attached = new string[] {
                cableProwlerString + "Bootloader Attached",
                cableProwlerString + "Bootloader Attached",
                cableProwlerString + "Bootloader Attaché",
                cableProwlerString + "Bootloader angebaute",
                cableProwlerString + "Bootloader Attached"
            };
            Cable_Prowler_Bootloader_removed = new string[] {
                cableProwlerString + "Bootloader removed",
                cableProwlerString + "Bootloader eliminado",
                cableProwlerString + "Bootloader retiré",
                cableProwlerString + "Bootloader entfernt",
                cableProwlerString + "Bootloader rimosso"
            };
            // The Spanish entry puts the prefix after the word instead of before it. Callers
            // therefore cannot assume the product name always leads the string.
            Cable_Prowler_Controller = new string[] {
                cableProwlerString + "Controller",
                "Controlador " + cableProwlerString,
                cableProwlerString + "contrôleur",
                cableProwlerString + "-Controller",
                cableProwlerString + "Regolatore"
            };
            // The English and Spanish entries omit the product name altogether. Only the French,
            // German and Italian entries include it.
            Read_Cable_Prowler = new string[]{
                "Import Test Results",
                "Importar Resultados",
                "Lire " + cableProwlerString,
                "Lesen " + cableProwlerString,
                "Leggi " + cableProwlerString
            };
            Write_Cable_Prowler = new string[]{
                "Clear Tester Memory",
                "Borrar Aparato",
                "Efface " + cableProwlerString,
                "Schreiben " + cableProwlerString,
                "Scrivi " + cableProwlerString
            };
            Cable_Prowler_Update_Started_at = new string[] {
                cableProwlerString + "Update Started at ",
                cableProwlerString + "actualización Iniciado en ",
                cableProwlerString + " mise à jour en route à ",
                cableProwlerString + "aktualisieren Schritte bei ",
                cableProwlerString + "aggiornamento introduttiva a "
            };
            // Each entry ends with a carriage return, a line feed and a space, so text appended
            // after it to the status log starts on a new line.
            Firmware_missmatch_with_Cable_Prowler_type = new string[]{
                "Firmware missmatch with " + cableProwlerString + "type\r\n ",
                "Missmatch Firmware con el tipo de " + cableProwlerString + "\r\n ",
                "Missmatch du firmware de type " + cableProwlerString + "\r\n ",
                "Firmware missmatch mit " + cableProwlerString + "Typ\r\n ",
                "Missmatch firmware di tipo " + cableProwlerString + "\r\n "
            };
            No_Cable_Prowler_Detected = new string[]{
                "No " + cableProwlerString + "Detected",
                "No " + cableProwlerString + "Detectado",
                "Pas " + cableProwlerString + "détecté",
                "Kein " + cableProwlerString + "erkannt",
                "No " + cableProwlerString + "rilevato"
            };
            Cable_Prowler_not_connected_or_not_in_update_mode = new string[]{
                cableProwlerString + "not connected or not in update mode",
                cableProwlerString + "no está conectado o no en el modo de actualización",
                cableProwlerString + "pas connecté ou pas en mode de mise à jour",
                cableProwlerString + "nicht im Update-Modus angeschlossen ist oder nicht",
                cableProwlerString + "del cavo non collegato o non è in modalità di aggiornamento"
            };
            Cable_Prowler_Update_Success_Finished_at = new string[]{
                cableProwlerString + "Update Success! Finished at ",
                cableProwlerString + "Éxito Update! Terminado en ",
                cableProwlerString + "jour succès! fini à ",
                cableProwlerString + "aktualisieren Erfolg! bei Fertig ",
                cableProwlerString + "Aggiornamento successo! finito a "
            };
            // Only the English, German and Italian entries include the product name. The Spanish
            // and French entries use fixed wording. Every entry ends with a carriage return and
            // line feed, so the status log breaks the line after it.
            It_may_be_necessary = new string[]{
                "It may be necessary to remove a battery from the " + cableProwlerString + ", put it back in, and try again. See Help->Manual for more information\r\n",
                " Puede que sea necesario retirar la batería del probador del cable, lo puso de nuevo, y vuelva a intentarlo. Consulte la Ayuda-> Manual para obtener más información\r\n",
                " Il peut être nécessaire d'enlever la batterie de l'appareil de contrôle de câble, de le remettre dans, et essayez à nouveau. Voir Aide-> Manuel pour plus d'informations\r\n",
                " Es kann notwendig sein, um eine Batterie aus dem " + cableProwlerString + "zu entfernen, setzen Sie es wieder an, und versuchen Sie es erneut. Siehe Hilfe-> Handbuch für weitere Informationen\r\n",
                " Potrebbe essere necessario rimuovere la batteria dal " + cableProwlerString + ", rimetterlo dentro, e riprovare. Vedere Aiuto-> Manuale per maggiori informazioni\r\n"
            };
        }
    }
}
