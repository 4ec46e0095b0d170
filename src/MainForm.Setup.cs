/*
 * Holds the form's fixed resources and its startup and device-removal handling. The five-entry
 * string arrays are indexed by Language, and the pens, brushes and bitmaps are created as field
 * initializers before the constructor body runs. The constructor sizes the programming buffer and
 * lays out drawing rectangles relative to panel1. It then opens a file and looks for the HID
 * device. If the device is found, it sets up communication and reads type and version; otherwise
 * it starts a polling timer. Resizing recomputes the layout, OnDeviceChange reacts to device
 * arrival and removal messages, and two helpers convert between bytes and spaced hex text.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using CyUSB;
using Bootloader_Utils;
using System.IO;
using System.ComponentModel;

namespace CableProwler
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Starts as null.
        /// </summary>
        public CyUSB.USBDeviceList usbHIDDevices = null;
        BinaryFormatter formatter = new BinaryFormatter();
        string Chosen_File_Cyacd = "";
        miniInfo miniInfoForm = new miniInfo();
        CyBtldr_CommunicationsData comm_data;
        /// <summary>
        /// Five colours in order Blue, Green, Black, Orange, Red, picked by index.
        /// </summary>
        Color[] LogMsgTypeColor = { Color.Blue, Color.Green, Color.Black, Color.Orange, Color.Red };

        /// <summary>
        /// Read once when the form is created and used as the index into every localized array
        /// below. Each array has five entries in the order English, Spanish, French, German,
        /// Italian, as Language_select shows, so any stored value above 4 throws
        /// IndexOutOfRangeException on first lookup.
        /// </summary>
        byte Language = Properties.Settings.Default.Language;
        bool m_consoleVisible = false;

        String[] Test_Name = { "Test Name:", "ID prueba:", "Nom d'essai:", "Testname:", "test Nome:", };
        String[] Test_Results = { "Test Results", "Resultados de la prueba", "Résultats des tests", "Prowlergebnisse",
            "risultati del test", };
        String[] Status_Log = { "Status Log", "Registro de estado", "statut Connexion", "Statusprotokoll", "Stato Log", };
        /// <summary>
        /// The French, German and Italian slots hold the same English text, so those languages show
        /// the English label here.
        /// </summary>
        String[] Disk_File_Loaded = { "File Name: ", "Archivo: ", "Disk File Loaded:","Disk File Loaded:", "Disk File Loaded:", };
        String[] Delete_Selected_Tests = { "Delete Selected Tests", "Eliminar pruebas", "Supprimer Tests","Tests Löschen", "Elimina Test", };
        String[] DeleteAllTests = { "Delete All Tests", "Eliminar todas pruebas", "Supprimer tous tests","Löschen Alle Tests", "Elimina tutti test", };

        String[] LoadFile = { "Load File", "Cargar archivo", "Charger un fichier", "Datei laden", "Load File", };
        String[] BeginDownload = { "Update Firmware", "Comience Descargar", "Commencez Télécharger","Download beginnen", "Inizia download", };

        String[] Help = { "Help", "Ayudar", "aider", "Hilfe", "Aiuto", };
        String[] File_menu = { "File", "Aexpediente", "Dossier", "Datei", "File", };

        String[] No_programming_file_chosen = { "No programming file chosen", "Ningún archivo de programación elegido",
                "Aucun fichier de programmation choisi", "Nein ausgewählt Programmierdatei", "Nessun file di programmazione scelto", };

        /// <summary>
        /// Each entry begins with a space and ends with its own CR LF pair, so the text arrives
        /// already terminated as a line.
        /// </summary>
        String[] Please_wait = { " Please wait while looking for Bootloader Attached\r\n", " Por favor, espere mientras se busca Bootloader Attached\r\n",
                " S'il vous plaît patienter pendant que la recherche d'Bootloader Attaché\r\n", " Bitte warten Sie, während der Suche nach Bootloader angebaute\r\n",
                " Si prega di attendere mentre cerca di Bootloader schiera\r\n", };

        /// <summary>
        /// The leading space is part of each entry.
        /// </summary>
        String[] Program_failed_Communication_Error = { " Program failed: Communication Error", " Programa falló: Error de comunicación",
                " Du programme a échoué: Erreur de communication", " Programm fehlgeschlagen: Kommunikationsfehler", 
                " Programma non riuscita: Errore di comunicazione", };

        String[] Program_failed = { " Program failed  ", " Programa falló ", " Du programme a échoué",
                " Programm fehlgeschlagen", " Programma non riuscita", };

        /// <summary>
        /// French, German and Italian reuse the English wording.
        /// </summary>
        String[] firmware_update_groupbox = { "Firmware Update", "Actualizar Aparato", "Firmware Update","Firmware Update", "Firmware Update", };

        // option page
        String[] Option = { "Option     ", "Opcion     ", "Option     ", "Option     ", "Opzione     ", };
        /// <summary>
        /// Option-page labels, one per language in the same five-slot order.
        /// </summary>
        String[] Calibrate = { "calibrate", "calibrar", "etalonner", "Nullen", "Calibrare" };
        String[] defaults = { "defaults", "defecto", "defaut ", "Werkeinst ", "Reset" };
        String[] select = { "Select", "Seleccionar", "Choisir", "Anwahl", "Seleziona" };
        String[] Change = { "Change", "Modificar", "Modifier", "Aendern", "Cambia" };
        String[] Language_Message = { "Language", "Idioma", "Langue", "Sprache", "lingua" };
        String[] Pair_Pin = { "pair/pin", "pares/pin", "paire/pin", "Paar/Pin", "Paio/pin", };
        String[] Pair_Order_Message = { "= Pair", "= Par", "= Paire", "= Paar", "= Paio" };
        /// <summary>
        /// All five entries are identical, trailing spaces included, so the language setting does
        /// not change this label.
        /// </summary>
        String[] Wire_Order = { "= Pin     ", "= Pin     ", "= Pin     ", "= Pin     ", "= Pin     ", };

        // status page
        String[] PASS = { "PASS  ", "PASO  ", "PASSER  ", "PASS  ", "PASS  "};
        /// <summary>
        /// The trailing spaces are part of the text and differ in count between languages.
        /// </summary>
        String[] FAIL = { "FAIL     ", "FALLO     ", "ECHEC     ", "FAIL     ", "FAIL     " };
        String[] Pair_1_2 = { "Pair 1-2", "Par 1-2", "Paire 1-2", "Paar 1-2", "Paio 1-2", };
        String[] Pair_3_6 = { "Pair 3-6", "Par 3-6", "Paire 3-6", "Paar 3-6", "Paio 3-6", };
        String[] Pair_4_5 = { "Pair 4-5", "Par 4-5", "Paire 4-5", "Paar 4-5", "Paio 4-5", };
        String[] Pair_7_8 = { "Pair 7-8", "Par 7-8", "Paire 7-8", "Paar 7-8", "Paio 7-8", };
        String[] Pair_1_6 = { "Pair 1-6", "Par 1-6", "Paire 1-6", "Paar 1-6", "Paio 1-6", };
        String[] Pair_2_5 = { "Pair 2-5", "Par 2-5", "Paire 2-5", "Paar 2-5", "Paio 2-5", };
        String[] Pair_3_4 = { "Pair 3-4", "Par 3-4", "Paire 3-4", "Paar 3-4", "Paio 3-4", };
        String[] Connected_at = { "Connected at", "Conectado en", "Connecte a", "Verbunden mit", "Connesso a", };

        String[] Link_Capability = { "Link Capability", "Enlace Capacidad", "capacite lien", "Link moeglich", "Link", };
        String[] Link_Status = { "Link Status", "Estado del enlace", "Link statut", "Link Status","link stato", };

        String[] Status = { "Status", "Estado", "Statut", "Status", "Stato", };
        String[] Cable_Type = { "Cable Type", "Tipo de cable", "Type de câble", "Kabeltyp", "Tipo di cavo", };
        String[] Files = { "Files", "Archivos", "Fichiers", "Dateien", "Files", };

        String[] View = { "View ", "Ver ", "Voir ", "Details ", "Vista ", };
        String[] Type = { "Type ", "Tipo ", "Type ", "Typ ", "Tipo ", };
        String[] Edit = { "Edit ", "Editar ", "Modifier ", "Andern ", "Modifica ", };

        String[] Feet = { "= Feet     ", "= Pies     ", "= Pieds     ", "= Fuss     ", "= Feet     ", };
        String[] No_Remote = { "No Remote", "No hay remoto", "Sans telecommande", "Remote fehlt", "No Remoto", };

        String[] ID_No_Remote = { "ID, No Remote", "ID, No hay remoto", "ID, Sans telecommande","ID, Remote fehlt", "ID, No Remoto", };
        String[] Pairs_Found = { "Pairs Found", "Pares encontrados", "Paires trouve", "Paare gefunden", "Coppie trovati", };
        String[] Split = { "Split", "rajar", "fendu", "Split", "Divisa" };
        String[] Miswire = { "Miswire", "cableado incorrecto", "erreur de câblage", "Verdrahtungsfehler", "errori di cablaggio", };
        String[] Length = { "Length", "Longitud", "Longueur", "Laenge", "Lunghezza", };
        /// <summary>
        /// Entry lengths differ: English keeps trailing spaces, while Spanish and French have none.
        /// </summary>
        String[] check = { "check   ", "verificar", "verifier", "Test  ", "Test  ", };
        String[] Remote = { "Remote", "Remoto", "Distant", "Remote", "Remoto" };
        String[] ft = { "ft", "pie", "pi", "ft", "ft" };
        String[] Short = { "Short", "Corto", "Court", "Kurzs", "Corto" };
        /// <summary>
        /// The verbatim prefix changes nothing here because the strings contain no escapes; only
        /// the English entry carries the long run of trailing spaces.
        /// </summary>
        String[] Test_Saved = { @"Test Saved             ", "Prueba Guardada", "Essai memorise", "Test gespeichert","Test Salvato " };
        String[] Blink_rate = { "Frequency:", "Frecuencia:", "Frequence:", "Frequenz:", "Frequenza:", };
        String[] Link_Flow_Control = { "Link Flow Control", "Enlace flujo control", "Flow Control Lien", "Link Flow Control", "Controllo Rete", };
        String[] mode = { "mode", "modo", "mode", "mode", "mode", };
        String[] Class = { "class", "clase", "classe", "classe", "clase", };
        String[] load = { "Load", "Carga", "Charger", "Last", "Carico" };
        /// <summary>
        /// Padding varies per language because each entry has its own run of trailing spaces.
        /// </summary>
        String[] No_Room = { @"No Room          ", "No hay espacio       ", "Espace insuffisant ", "Speicher voll ", "No Memoria    "};
        String[] Label = { "Label", "Etiqueta", "Etiquette", "Label", "Etichetta", };
        String[] Cable = { "Cable", "Cable", "Cable", "Verkabelung", "Cavo", };
        String[] Voice = { "Voice", "Voz", "Voix", "Stimme", "Voce" };
        String[] Data = { "Data", "Datos", "Données", "Daten", "Dati" };
        String[] Errors = { "Errors", "Errores", "Erreurs", "Fehler", "Errori" };
        String[] List = { "List", "lista", "liste", "Liste", "Elenco" };
        String[] Network = { "Network", "Red", "Reseau", "Netzwerk", "Rete" };
        String[] Voltage = { "Voltage", "voltaje", "tension", "Spannung", "Tensione" };
        String[] Detect = { "Detected", "Detectado", "Detecte", "erkannt", "Rilevato" };
        /// <summary>
        /// The On and Off entries for other languages carry a trailing space that English lacks, so
        /// their lengths differ.
        /// </summary>
        String[] On = { "On", "Si  ", "Oui ", "An ", "On  ", };
        String[] Off = { "Off", "No ", "Non ", "Aus ", "Off ", };

        // options page
        String[] VOP = { "VoP", "VoP", "VoP", "NVP", "VoP", };
        /// <summary>
        /// The order of these entries defines which Language value selects which language: 0
        /// English through 4 Italian.
        /// </summary>
        String[] Language_select = { "= English", "= español", "= français", "= Deutsch", "= Italiano", };

        // about page
        String[] About = { "About", "Acerca de", "Sur", "Über", "Circa", };

        String[] Open_File = { "Open File", "Abrir Archivo", "Ouvrir le fichier",
                "öffnen Sie die Datei", "Aprire il file", };
        String[] Save_File = { "Save File", "Guardar Archivo", "enregistrer le fichier",
                "Datei speichern", "Salva file" };
        String[] Save_image = { "Save Image", "Guardar Imagen", "enregistrer l'image", "Bild speichern", "Salva l'immagine" };
        String[] Print_image = { "Print Image", "Imprimir Imagen", "Image Imprimer","Bild drucken", "immagine Stampa", };
        String[] Create_Report_Pdf = { "Create PDF Report", "Crear Reporte PDF", "Créer un rapport PDF", "Bericht erstellen Pdf", "Crea rapporto Pdf" };
        String[] Create_CSV_Report = { "Create CSV Report", "Crear Reporte CSV", "Créer un rapport CSV","Neues CSV Bericht", "Crea CSV rapporto" };

        /// <summary>
        /// Only the Spanish slot is translated; the other four share the English text. Only the
        /// English text contains a \n break, so it shows on two lines while the Spanish shows on
        /// one.
        /// </summary>
        String[] erase_device_confirmation = { "Are you sure you want to delete test files on unit?\nThis action cannot be undone.",
            "Esta seguro que quiere borrar los archivos en el aparato? Esta accion no se puede revertir.",
            "Are you sure you want to delete test files on unit?\nThis action cannot be undone.",
            "Are you sure you want to delete test files on unit?\nThis action cannot be undone.",
            "Are you sure you want to delete test files on unit?\nThis action cannot be undone." };

        bool KeyHandled = false;
        bool Changed = false;
        bool Waiting_for_bootloader = false;
        bool Paint_enable = true;
        bool programDataValid = false;
        uint ReadCount = 0;
        uint segment = 0;
        /// <summary>
        /// Initial pair lengths, used until other values replace them.
        /// </summary>
        double pair1_length = 3;
        double pair2_length = 3.2;
        double pair3_length = 3.1;
        double pair4_length = 3.3;
        byte ID_found = 1;
        /// <summary>
        /// Velocity factors as a fraction of the speed of light, starting at 0.68 for both RJ45 and
        /// coax.
        /// </summary>
        double RJ45_NVP = .68;
        double Coax_NVP = .68;
        /// <summary>
        /// Position arrays: the first four hold 9 entries and the last five hold 10, so indexes run
        /// 0..8 and 0..9 respectively.
        /// </summary>
        ushort[] x_val = new ushort[9];
        ushort[] Split_wire = new ushort[9];
        ushort[] Tposx = new ushort[9];
        ushort[] Twposx = new ushort[9];
        ushort[] posx = new ushort[10];
        ushort[] Rposx = new ushort[10];
        ushort[] Mposx = new ushort[10];
        ushort[] Bposx = new ushort[10];
        ushort[] Sposx = new ushort[10];
        bool Voice_mode = false;
        bool vshort = false;
        bool Wshort = false;
        bool Wire_Type = false;
        bool Pair_order = false;
        bool meters = false;
        /// <summary>
        /// One slot per stored test file, sized by MAX_FILES.
        /// </summary>
        UInt16[] File_Numbers = new UInt16[MAX_FILES];

        
        /// <summary>
        /// Drawing pens. The constructor gives round start and end caps to the coloured 4-pixel
        /// pens, the thin red pen and myPen5, so their line ends are drawn rounded rather than
        /// square.
        /// </summary>
        Pen myPenMulti = new Pen(Color.Red, 4);
        Pen myPen1 = new Pen(Color.DarkBlue, 1);
        Pen myPen2 = new Pen(Color.White, 2);
        Pen myPen3 = new Pen(Color.DarkBlue, 2);
        Pen myPen4 = new Pen(Color.Red, 2);
        /// <summary>
        /// Same #36578c colour as myBrushDarkRoyalBlue.
        /// </summary>
        Pen myPen5 = new Pen(ColorTranslator.FromHtml("#36578c"), 2);
        Pen myPenOrange = new Pen(Color.Orange, 4);
        Pen myPenDarkGreen = new Pen(Color.DarkGreen, 4);
        Pen myPenDarkBlue = new Pen(Color.DarkBlue, 4);
        Pen myPenBrown = new Pen(Color.Brown, 4);
        Pen myPenWhite = new Pen(Color.White, 1);
        Pen myPenRed = new Pen(Color.Red, 4);
        Pen myPenthinRed = new Pen(Color.Red, 2);
        Pen myPenBlack = new Pen(Color.Black, 4);

        Brush myBrushWhite = new SolidBrush(Color.White);
        Brush myBrushBlack = new SolidBrush(Color.Black);
        Brush myBrushOrange = new SolidBrush(Color.Orange);
        Brush myBrushDarkGreen = new SolidBrush(Color.DarkGreen);
        Brush myBrushBlue = new SolidBrush(Color.Blue);
        Brush myBrushBrown = new SolidBrush(Color.Brown);
        Brush myBrushDarkRoyalBlue = new SolidBrush(ColorTranslator.FromHtml("#36578c"));
        Brush myBrushRed = new SolidBrush(Color.Red);
        /// <summary>
        /// Image.FromFile resolves these bare names against the current working directory. Any
        /// missing bitmap throws FileNotFoundException during field initialization, before the
        /// constructor body runs, so the form cannot be created.
        /// </summary>
        Image SetupWhite = Image.FromFile("SetupWhite.bmp");
        Image ToneWhite = Image.FromFile("ToneWhite.bmp");
        Image NetworkWhite = Image.FromFile("NetworkWhite.bmp");
        Image CableTestWhite = Image.FromFile("CableTestWhite.bmp");
        Image CoaxWhite = Image.FromFile("CoaxWhite.bmp");
        Image SaveYellow = Image.FromFile("SaveYellow.bmp");
        Image Loopwhite = Image.FromFile("Loopwhite.bmp");
        Image carriagereturn = Image.FromFile("carriagereturn.bmp");
        Image BlueLeftRightArrows = Image.FromFile("BlueLeftRightArrows.bmp");
        Image CableTestPlainbackgroundantialising = Image.FromFile("CableTestPlainbackgroundantialising.bmp");
        Image Networkplainbackground = Image.FromFile("Networkplainbackground.bmp");
        Image TonePlainBackground = Image.FromFile("TonePlainBackground.bmp");
        Image HomeBlack = Image.FromFile("HomeBlack.bmp");
        Image RJ45Black = Image.FromFile("RJ45Black.bmp");
        Image CoaxBlackSmall = Image.FromFile("CoaxBlackSmall.bmp");
        Image AudioWave = Image.FromFile("AudioWave.bmp");
        Image RJ45white = Image.FromFile("RJ45white.bmp");
        Image LinkBlinkWhite = Image.FromFile("LinkBlinkWhite.bmp");
        Image checkmark = Image.FromFile("checkmark.bmp");
        Image Xmark = Image.FromFile("Xmark.bmp");
        Image BlueUPdownArrows = Image.FromFile("BlueUPdownArrows.bmp");
        Image BlueRightArrow = Image.FromFile("BlueRightArrow.bmp");
        Image SetupBlack = Image.FromFile("SetupBlack.bmp");
        Image ToneBlack = Image.FromFile("ToneBlack.bmp");
        Image Ruler = Image.FromFile("Ruler.bmp");
        Image Power = Image.FromFile("Power.bmp");
        Image Clock = Image.FromFile("Clock.bmp");
        Image LightBulb = Image.FromFile("LightBulb.bmp");
        Image LinkBlink = Image.FromFile("LinkBlink.bmp");
        Image LinkLED = Image.FromFile("LinkLED.bmp");
        Image CoaxBlack = Image.FromFile("CoaxBlack.bmp");
        Image CoaxMedium = Image.FromFile("CoaxMedium.bmp");
        Image NetworkBlack = Image.FromFile("NetworkBlack.bmp");
        Image BatteryLevel1 = Image.FromFile("BatteryLevel1.bmp");
        Image checkmarkorange = Image.FromFile("CheckMarkOrange.bmp");
        Image PhoneBlack = Image.FromFile("PhoneBlack.bmp");
        Image PhoneWhite = Image.FromFile("PhoneWhite.bmp");
        Image Warning = Image.FromFile("Warning.bmp");

        int File_size = 96;
        /// <summary>
        /// Packet buffers of 255 bytes each, allocated once and reused.
        /// </summary>
        byte[] InPacketData = new byte[255];
        byte[] OutPacketData = new byte[255];
        /// <summary>
        /// 65-byte report buffers, allocated once.
        /// </summary>
        byte[] OutputReportBuffer = new byte[65];
        byte[] buffer = new byte[65];
        DeviceManagement MyDeviceManagement = new DeviceManagement();
        Hid MyHid = new Hid();
        private IContainer components = null;

        public MainForm()
        {
            // Must run first: every later step touches designer controls such as progressBar1,
            // panel1 and toolTip1.
            InitializeComponent();
            // The console lines bracket Startup, so a hang or crash there shows up between them.
            Console.WriteLine("startup");
            Startup();
            Console.WriteLine("DONE!");

            // Because this line sets the value to zero, the test below always takes its first
            // branch and the buffer becomes 24576 bytes (0x6000); the 24640 branch is not reached
            // from here.
            programBufferMaxAddress = 0;


            if (programBufferMaxAddress == 0)
                programBufferMaxAddress = 24576;
            else
                programBufferMaxAddress = 24640;

            // allocate programming data buffer
            programBuffer = new byte[programBufferMaxAddress];

            // The progress bar starts at zero and hidden, and tooltips start disabled.
            progressBar1.Value = 0;
            progressBar1.Visible = false;
            toolTip1.Active = false;
            // Applies the strings for the current Language to the controls.
            Refresh_Language();

            // X and Y must be taken from panel1 before initialDrawing, because every layout
            // rectangle is an offset from them. The short cast assumes the panel origin fits in 16
            // bits.
            X = (short)panel1.Bounds.X;
            Y = (short)panel1.Bounds.Y;
            initialDrawing();
            myFont = new Font("Helvetica", 10, FontStyle.Bold);
            myFont1 = new Font("Helvetica", 18, FontStyle.Bold);
            // The Graphics object is bound to the form surface; anti-aliasing is set only on this
            // instance, not on Graphics objects supplied by Paint events.
            m_graphicsObj = this.CreateGraphics();
            m_graphicsObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Round caps on both ends of these pens.
            myPenOrange.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenOrange.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenDarkGreen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenDarkGreen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenDarkBlue.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenDarkBlue.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenBrown.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenBrown.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenBlack.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenBlack.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenRed.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenRed.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenthinRed.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPenthinRed.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            myPen5.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            myPen5.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            TestName.Text = "";
            // Runs before device detection, so its work does not depend on the device being
            // present.
            OpenFile();

            // Searches only if nothing has already set myDeviceDetected, and the result is tested
            // again right below.
            if (!myDeviceDetected)
                FindTheProwlerHid();

            if (myDeviceDetected)
            {
                // Order matters: communication is set up first, then the type is read, then the
                // version is updated.
                setupCOM();
                ReadTypeFromCableProwler();
                updateVersion();
            } else
            {
                // With no device, the status bar shows the not-found message and a timer calls
                // TimerEventProcessor every 2500 ms. The timer is created only in this branch.
                toolStripStatusLabel1.Text = Cable_Prowler_not_Found[Language];
                m_checkDevicesTimer = new System.Windows.Forms.Timer();
                m_checkDevicesTimer.Interval = 2500;  //Specify interval time as you want
                m_checkDevicesTimer.Tick += new EventHandler(this.TimerEventProcessor);
                m_checkDevicesTimer.Start();
            }

            // KeyPreview makes the form receive key events before the focused control, so KeyEvent
            // sees every KeyUp on the form.
            this.KeyUp += new KeyEventHandler(KeyEvent);
            this.KeyPreview = true;
        }

        /// <summary>
        /// Builds every drawing rectangle as an offset from X,Y inside a 320 by 216 screen area.
        /// MidRectangle spans Y+40 to Y+216, ending at the bottom edge of myRectangle. The three
        /// plain backgrounds sit at X+10, X+119 and X+228, each 82 wide, leaving 27-pixel gaps. The
        /// battery rectangle at X+320-8-52 = X+260 ends at X+312, 8 pixels inside the right edge.
        /// RJ45BlackRectangle2 works out to X+35.
        /// </summary>
        private void initialDrawing()
        {
            myRectangle = new Rectangle(X, Y, 320, 216);
            MidRectangle = new Rectangle(X, Y + 40, 320, 176);
            PassRectangle = new Rectangle(X + 240, Y + 40, 75, 68);
            SetupBlackRectangle = new Rectangle(X + 5, Y + 8, 20, 20);
            RJ45BlackRectangle = new Rectangle(X + 5, Y + 8, 24, 20);
            RJ45BlackRectangle1 = new Rectangle(X + 180, Y + 48, 24, 20);
            RJ45BlackRectangle2 = new Rectangle(X + 180 - 145, Y + 8, 24, 20);
            CoaxBlackRectangle = new Rectangle(X + 5, Y + 8, 45, 20);
            HomeBlackRectangle = new Rectangle(X + 5, Y + 8, 26, 20);
            PhoneBlackRectangle = new Rectangle(X + 5, Y + 8, 44, 20);
            NetworkBlackRectangle = new Rectangle(X + 5, Y + 8, 24, 20);
            CoaxBlackSmallRectangle = new Rectangle(X + 180 - 8, Y + 73, 32, 14);
            RulerRectangle = new Rectangle(X + 170, Y + 130, 34, 18);
            PowerRectangle = new Rectangle(X + 185, Y + 150, 17, 18);
            ClockRectangle = new Rectangle(X + 150, Y + 150, 17, 18);
            ClockRectangle1 = new Rectangle(X + 150, Y + 170, 17, 18);
            ClockRectangle2 = new Rectangle(X + 150, Y + 50, 17, 18);
            LightBulbRectangle = new Rectangle(X + 185, Y + 170, 17, 18);
            ToneBlackRectangle = new Rectangle(X + 177, Y + 50, 28, 20);
            ToneBlackRectangle1 = new Rectangle(X + 5, Y + 8, 28, 20);
            AudioWaveRectangle = new Rectangle(X + 80, Y + 80, 27, 54);
            UPdownArrowsRectangle = new Rectangle(X + 180, Y + 111, 30, 18);
            UPdownArrowsRectangle1 = new Rectangle(X + 26, Y + 100, 30, 18);
            UPdownArrowsRectangle2 = new Rectangle(X + 10, Y + 50, 30, 18);
            UPdownArrowsRectangle3 = new Rectangle(X + 120, Y + 190, 30, 18);
            UPdownArrowsRectangle4 = new Rectangle(X + 5, Y + 190, 30, 18);
            BlueLeftRightArrowsRectangle = new Rectangle(X + 30, Y + 197, 35, 14);
            BlueLeftRightArrowsRectangle1 = new Rectangle(X + 20, Y + 180, 35, 14);
            BlueLeftRightArrowsRectangle2 = new Rectangle(X + 25, Y + 183, 35, 14);
            carriagereturnRectangle = new Rectangle(X + 70, Y + 195, 24, 17);
            carriagereturnRectangle1 = new Rectangle(X + 120, Y + 195, 24, 17);
            CableTestPlainbackgroundantialisingRectangle = new Rectangle(X + 10, Y + 50, 82, 127);
            NetworkplainbackgroundRectangle = new Rectangle(X + 119, Y + 50, 82, 127);
            TonePlainBackgroundRectangle = new Rectangle(X + 228, Y + 50, 82, 127);
            BlueRightArrowRectangle = new Rectangle(X + 100, Y + 53, 17, 14);
            BlueRightArrowRectangle1 = new Rectangle(X + 5, Y + 73, 17, 14);
            LinkBlinkRectangle = new Rectangle(X + 5, Y + 8, 58, 20);
            LinkLEDRectangle = new Rectangle(X + 120, Y + 80, 86, 86);
            FailRectangle = new Rectangle(X + 250, Y + 40, 65, 68);
            WarningRectangle = new Rectangle(X + 75, Y + 52, 165, 150);
            CoaxMediumRectangle = new Rectangle(X + 40, Y + 45, 66, 80);
            BatteryLevel1Rectangle = new Rectangle(X + 320 - 8 - 52, Y + 8, 52, 20);


        }
        /// <summary>
        /// panel1 may move when the form resizes, so X,Y and every rectangle are recomputed from
        /// its new bounds. Refresh then invalidates the form and repaints at once with the new
        /// layout.
        /// </summary>
        private void MainForm_Resize(object sender, System.EventArgs e)
        {

            X = (short)panel1.Bounds.X;
            Y = (short)panel1.Bounds.Y;
            initialDrawing();
            this.Refresh();
        }

        /// <summary>
        /// Strips spaces, then reads each pair of characters as one base-16 byte. For example, "0A
        /// 1F" becomes "0A1F", giving {0x0A, 0x1F}. An empty string gives an empty array. A non-hex
        /// character throws FormatException. An odd digit count throws ArgumentOutOfRangeException
        /// at the last Substring: with length 3, i=2 asks for two characters where only one
        /// remains.
        /// </summary>
        private byte[] HexStringToByteArray(string s)
        {
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }
        /// <summary>
        /// Writes each byte as two hex digits, zero-padded, followed by a space, then uppercases
        /// the whole string. For example, {0x0A, 0xFF} gives "0a ff " and then "0A FF ", keeping
        /// the trailing space. HexStringToByteArray strips spaces, so it reads this output back to
        /// the same bytes.
        /// </summary>
        private string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data) sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Takes a Windows device-change message and acts only on two WParam codes, arrival and
        /// remove-complete. Each acts only when DeviceNameMatch reports the message's device as
        /// myDevicePathName, and every other code falls through with no effect. Any exception is
        /// passed to HandleException instead of escaping.
        /// </summary>
        internal void OnDeviceChange(Message m)
        {
            try
            {
                //	***
                //	Find out what kind of message this is.
                //	***

                // WParam contains an event type code that indicates whether a device has been attached or removed.
                switch (m.WParam.ToInt32())
                {
                    case 0x8000: // DBT_DEVICEARRIVAL

                        // Other devices arriving leave the status text unchanged.
                        if (MyDeviceManagement.DeviceNameMatch(m, myDevicePathName))
                        {
                            toolStripStatusLabel1.Text = Cable_Prowler_Attached[Language];
                        }

                        break;

                    case 0x8004: // DBT_DEVICEREMOVECOMPLETE
                        if (MyDeviceManagement.DeviceNameMatch(m, myDevicePathName))
                        {
                            // hide the "attached"picture when the device is removed
                            this.miniInfoForm.Visible = false;
                            toolStripStatusLabel1.Text = Cable_Prowler_Removed[Language];
                            // Clears the flag the constructor tests before searching, so later
                            // code treats the device as absent.
                            myDeviceDetected = false;

                            // Each handle is checked on its own for null and validity, so a
                            // missing or already invalid handle does not keep the others from
                            // being closed.
                            if (hidHandle != null)
                                if (!hidHandle.IsInvalid)
                                {
                                    hidHandle.Close();
                                }

                            if (readHandle != null)
                                if (!readHandle.IsInvalid)
                                {
                                    readHandle.Close();
                                }

                            if (writeHandle != null)
                                if (!writeHandle.IsInvalid)
                                {
                                    writeHandle.Close();
                                }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The label joins the form's Name with the MethodBase text, which for this method
                // reads like "Void OnDeviceChange(System.Windows.Forms.Message)".
                HandleException(this.Name + ":" + System.Reflection.MethodBase.GetCurrentMethod(), ex);
            }
        }
    }
}
