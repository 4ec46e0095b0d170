/*
 * Draws the tester's screens onto a Graphics surface passed by ref. These include the fixed
 * layouts for the home, cable, voice and coax views, the pass, fail, warning and ID results, and a
 * wire map with split pairs marked. Setup_wire_positions fills shared x-offset tables (posx,
 * Rposx, Bposx and the rest) from Pair_order and Voice_mode, and the wire-map and label code reads
 * those tables, so after either flag changes the tables are stale until it runs again. Every
 * position is an offset from the shared origin X, Y across a 320 px wide area, and text comes from
 * per-language arrays indexed by Language. Split checks read Split_wire, where each conductor's
 * entry is expected to hold its partner's index plus one.
 */
using CyUSB;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace CableProwler
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Fills the x-offset tables that place conductors, using one of three layouts: Pair_order
        /// (conductors grouped by pair, where Voice_mode only changes Sposx), Voice_mode alone, or
        /// plain sequential order. In every branch Rposx[i] is Bposx[i] + 32 and Mposx[i] is
        /// Bposx[i] + 25. For example, pair order gives Bposx[6] = 60, Rposx[6] = 92 and Mposx[6] =
        /// 85. Keep these offsets when editing one table. Index 0 is 0 in every table, and
        /// conductors start at index 1.
        /// </summary>
        void Setup_wire_positions()
        {
            // In pair order, conductors sharing a pair sit 15 px apart and groups sit 20 px apart.
            // Each Bposx value lies 10 px right of the label Display_bottom_conductors draws for
            // that conductor: the "6" label is at X + 50 and Bposx[6] = 60.
            if (Pair_order)
            {
                // posx holds the same coordinates as Rposx with the two members of each pair
                // swapped: posx[1] = Rposx[2] = 57, posx[3] = Rposx[6] = 92, and the unpaired
                // index 9 stays at 182 in both.
                posx[0] = 0;
                posx[1] = 57;
                posx[2] = 42;
                posx[3] = 92;
                posx[4] = 127;
                posx[5] = 112;
                posx[6] = 77;
                posx[7] = 162;
                posx[8] = 147;
                posx[9] = 182;

                Rposx[0] = 0;
                Rposx[1] = 42;
                Rposx[2] = 57;
                Rposx[3] = 77;
                Rposx[4] = 112;
                Rposx[5] = 127;
                Rposx[6] = 92;
                Rposx[7] = 147;
                Rposx[8] = 162;
                Rposx[9] = 182;

                Bposx[0] = 0;
                Bposx[1] = 10;
                Bposx[2] = 25;
                Bposx[3] = 45;
                Bposx[4] = 80;
                Bposx[5] = 95;
                Bposx[6] = 60;
                Bposx[7] = 115;
                Bposx[8] = 130;
                Bposx[9] = 150;

                // In voice mode Sposx is shifted by one index: entry k lands 10 px right of the
                // label for voice conductor k - 1. So Sposx[2] = 10 lines up with "1" at X, and
                // Sposx[7] = 25 lines up with "6" at X + 15. Indices 0, 1, 8 and 9 stay 0.
                if (Voice_mode)
                {
                    Sposx[0] = 0;
                    Sposx[1] = 0;
                    Sposx[2] = 10;
                    Sposx[3] = 45;
                    Sposx[4] = 80;
                    Sposx[5] = 95;
                    Sposx[6] = 60;
                    Sposx[7] = 25;
                    Sposx[8] = 0;
                    Sposx[9] = 0;
                }
                else
                {
                    // Outside voice mode Sposx holds the same values as Bposx.
                    Sposx[0] = 0;
                    Sposx[1] = 10;
                    Sposx[2] = 25;
                    Sposx[3] = 45;
                    Sposx[4] = 80;
                    Sposx[5] = 95;
                    Sposx[6] = 60;
                    Sposx[7] = 115;
                    Sposx[8] = 130;
                    Sposx[9] = 150;
                }

                Mposx[0] = 0;
                Mposx[1] = 35;
                Mposx[2] = 50;
                Mposx[3] = 70;
                Mposx[4] = 105;
                Mposx[5] = 120;
                Mposx[6] = 85;
                Mposx[7] = 140;
                Mposx[8] = 155;
                Mposx[9] = 175;

                // Tposx and Twposx have only entries 0 to 8. Tposx uses a 30 px pitch in the same
                // conductor order as Bposx (3, then 6, then 4). Twposx[i] is Tposx[i] + 10 in both
                // branches that set them.
                Tposx[0] = 0;
                Tposx[1] = 80;
                Tposx[2] = 110;
                Tposx[3] = 140;
                Tposx[4] = 200;
                Tposx[5] = 230;
                Tposx[6] = 170;
                Tposx[7] = 260;
                Tposx[8] = 290;

                Twposx[0] = 0;
                Twposx[1] = 90;
                Twposx[2] = 120;
                Twposx[3] = 150;
                Twposx[4] = 210;
                Twposx[5] = 240;
                Twposx[6] = 180;
                Twposx[7] = 270;
                Twposx[8] = 300;
            }
            else if (Voice_mode)
            {
                // Voice mode without pair order keeps the plain posx layout but moves conductor 2
                // to a later slot in the R, B and M tables: Bposx[2] = 85 falls between Bposx[6] =
                // 70 and Bposx[7] = 100. This branch does not write Tposx or Twposx, so they keep
                // whatever an earlier call stored.
                posx[0] = 0;
                posx[1] = 57;
                posx[2] = 42;
                posx[3] = 87;
                posx[4] = 72;
                posx[5] = 117;
                posx[6] = 102;
                posx[7] = 147;
                posx[8] = 132;
                posx[9] = 162;

                Rposx[0] = 0;
                Rposx[1] = 42;
                Rposx[2] = 117;
                Rposx[3] = 57;
                Rposx[4] = 72;
                Rposx[5] = 87;
                Rposx[6] = 102;
                Rposx[7] = 132;
                Rposx[8] = 147;
                Rposx[9] = 162;

                Bposx[0] = 0;
                Bposx[1] = 10;
                Bposx[2] = 85;
                Bposx[3] = 25;
                Bposx[4] = 40;
                Bposx[5] = 55;
                Bposx[6] = 70;
                Bposx[7] = 100;
                Bposx[8] = 115;
                Bposx[9] = 130;

                // Voice Sposx is again shifted by one index, here with an even 15 px pitch.
                // Sposx[2] = 10 sits under label "1" at X, and Sposx[7] = 85 sits under "6" at X +
                // 75.
                Sposx[0] = 0;
                Sposx[1] = 0;
                Sposx[2] = 10;
                Sposx[3] = 25;
                Sposx[4] = 40;
                Sposx[5] = 55;
                Sposx[6] = 70;
                Sposx[7] = 85;
                Sposx[8] = 100;
                Sposx[9] = 115;

                Mposx[0] = 0;
                Mposx[1] = 35;
                Mposx[2] = 110;
                Mposx[3] = 50;
                Mposx[4] = 65;
                Mposx[5] = 80;
                Mposx[6] = 95;
                Mposx[7] = 125;
                Mposx[8] = 140;
                Mposx[9] = 155;
            }
            else
            {
                // In plain order each conductor is 15 px from the previous one (Bposx runs 10, 25
                // ... 130). posx swaps each adjacent pair of Rposx values, for example posx[3] =
                // Rposx[4] = 87.
                posx[0] = 0;
                posx[1] = 57;
                posx[2] = 42;
                posx[3] = 87;
                posx[4] = 72;
                posx[5] = 117;
                posx[6] = 102;
                posx[7] = 147;
                posx[8] = 132;
                posx[9] = 162;

                Rposx[0] = 0;
                Rposx[1] = 42;
                Rposx[2] = 57;
                Rposx[3] = 72;
                Rposx[4] = 87;
                Rposx[5] = 102;
                Rposx[6] = 117;
                Rposx[7] = 132;
                Rposx[8] = 147;
                Rposx[9] = 162;

                Bposx[0] = 0;
                Bposx[1] = 10;
                Bposx[2] = 25;
                Bposx[3] = 40;
                Bposx[4] = 55;
                Bposx[5] = 70;
                Bposx[6] = 85;
                Bposx[7] = 100;
                Bposx[8] = 115;
                Bposx[9] = 130;

                Sposx[0] = 0;
                Sposx[1] = 10;
                Sposx[2] = 25;
                Sposx[3] = 40;
                Sposx[4] = 55;
                Sposx[5] = 70;
                Sposx[6] = 85;
                Sposx[7] = 100;
                Sposx[8] = 115;
                Sposx[9] = 130;

                Mposx[0] = 0;
                Mposx[1] = 35;
                Mposx[2] = 50;
                Mposx[3] = 65;
                Mposx[4] = 80;
                Mposx[5] = 95;
                Mposx[6] = 110;
                Mposx[7] = 125;
                Mposx[8] = 140;
                Mposx[9] = 155;

                // Tposx uses an even 30 px pitch here, and Twposx repeats it 10 px to the right.
                Tposx[0] = 0;
                Tposx[1] = 80;
                Tposx[2] = 110;
                Tposx[3] = 140;
                Tposx[4] = 170;
                Tposx[5] = 200;
                Tposx[6] = 230;
                Tposx[7] = 260;
                Tposx[8] = 290;

                Twposx[0] = 0;
                Twposx[1] = 90;
                Twposx[2] = 120;
                Twposx[3] = 150;
                Twposx[4] = 180;
                Twposx[5] = 210;
                Twposx[6] = 240;
                Twposx[7] = 270;
                Twposx[8] = 300;
            }
        }



        /// <summary>
        /// Draws the static coax view: the icon, two horizontal rules spanning 320 px, a single
        /// Coax row label, the VOP readout taken from Coax_NVP, and the bottom menu bar.
        /// </summary>
        void Init_coax_screen(ref Graphics graphicsObj)
        {
            graphicsObj.DrawImageUnscaledAndClipped(CoaxBlack, CoaxBlackRectangle);

            // The rules at Y + 37 and Y + 134 divide the view into a header band, the picture
            // area, and the row labels that start at Y + 136.
            graphicsObj.DrawLine(myPen1, X, Y + 134, X + 320, Y + 134);
            graphicsObj.DrawLine(myPen1, X, Y + 37, X + 320, Y + 37);

            graphicsObj.DrawImageUnscaledAndClipped(CoaxMedium, CoaxMediumRectangle);

            graphicsObj.DrawString("Coax", myFont, myBrushOrange, X + 5, Y + 136);

            // The format puts argument 1 (the VOP label) before argument 0, so a Coax_NVP of 0.66
            // reads as the label followed by "66.0 %". f1 rounds to one decimal place.
            DisplayString1 = string.Format("{1} {0:f1} %", Coax_NVP * 100, VOP[Language]);
            graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 215, Y + 111);
            graphicsObj.DrawImageUnscaledAndClipped(BlueUPdownArrows, UPdownArrowsRectangle);

            // The bottom bar is a 24 px band at Y + 216, split into four 80 px slots by dividers
            // at X + 80, 160 and 240, one icon per slot. The PoE text is drawn beside the network
            // icon in the first slot.
            graphicsObj.FillRectangle(myBrushDarkRoyalBlue, X, Y + 216, 320, 24);
            graphicsObj.DrawImageUnscaled(PhoneWhite, X + 100, Y + 220);
            graphicsObj.DrawImageUnscaled(NetworkWhite, X + 10, Y + 220);
            graphicsObj.DrawImageUnscaled(Loopwhite, X + 188, Y + 220);
            graphicsObj.DrawImageUnscaled(SaveYellow, X + 270, Y + 220);
            graphicsObj.DrawLine(myPen2, X + 80, Y + 216, X + 80, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 160, Y + 216, X + 160, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 240, Y + 216, X + 240, Y + 240);

            graphicsObj.DrawString("PoE", myFont, myBrushWhite, X + 35, Y + 219);
        }


        /// <summary>
        /// Draws the detected ID at X + 180, Y + 90. An ID of 0 produces an empty string, so
        /// nothing is drawn there.
        /// </summary>
        void Display_id(byte ID_found, ref Graphics graphicsObj)
        {
            if (ID_found == 0) DisplayString1 = string.Format("");
            else DisplayString1 = string.Format("ID- {0}", ID_found);

            graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 180, Y + 90);
        }


        /// <summary>
        /// Checks only the SHORT1 bit of pair_short. When it is set, draws a small red tick on the
        /// coax picture and the Short text at X + 270 on the Coax row (Y + 136).
        /// </summary>
        void display_coax_short(ref Graphics graphicsObj)
        {
            if ((pair_short & SHORT1) != 0)
            {
                graphicsObj.DrawLine(myPenRed, X + 96, Y + 59, X + 100, Y + 62);
                graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 136);
            }
        }


        /// <summary>
        /// Fail result: an X mark plus the FAIL text in red at X + 180, Y + 70, the same spot
        /// Display_Good uses for PASS.
        /// </summary>
        void Display_Bad(ref Graphics graphicsObj)
        {
            graphicsObj.DrawImageUnscaledAndClipped(Xmark, FailRectangle);
            graphicsObj.DrawString(FAIL[Language], myFont, myBrushRed, X + 180, Y + 70);
        }

        /// <summary>
        /// Warning for detected voltage. Calls clear_middle_screen first, then draws the icon and a
        /// fixed literal at Y + 9, in the band above the Y + 37 rule, rather than a per-language
        /// string.
        /// </summary>
        void Display_Warning(ref Graphics graphicsObj)
        {
            clear_middle_screen(ref graphicsObj);

            graphicsObj.DrawImageUnscaledAndClipped(Warning, WarningRectangle);
            graphicsObj.DrawString("Voltage Detected", myFont, myBrushRed, X + 90, Y + 9);
        }


        /// <summary>
        /// Pass result at two levels. A green check appears when the far end is confirmed:
        /// remote_found on the twisted-pair screens, or a nonzero ID_found field on coax. Otherwise
        /// an orange check appears with PASS in orange. A crossover replaces the green PASS text
        /// with Xover, and the orange branch ignores crossover.
        /// </summary>
        void Display_Good(ref Graphics graphicsObj)
        {
            if ((!coax_mode && remote_found) || (coax_mode && (ID_found != 0)))
            {
                graphicsObj.DrawImageUnscaledAndClipped(checkmark, PassRectangle);
                if (crossover)
                {
                    graphicsObj.DrawString("Xover", myFont, myBrushDarkGreen, X + 180, Y + 70);
                }
                else
                    graphicsObj.DrawString(PASS[Language], myFont, myBrushDarkGreen, X + 180, Y + 70);
            }
            else
            {
                graphicsObj.DrawImageUnscaledAndClipped(checkmarkorange, PassRectangle);
                graphicsObj.DrawString(PASS[Language], myFont, myBrushOrange, X + 180, Y + 70);
            }
        }



        /// <summary>
        /// Voice view: the same frame as the cable view, but with three pair rows at Y + 136, 156
        /// and 176. These are the rows display_splits marks in voice mode. The VOP readout uses
        /// RJ45_NVP, not Coax_NVP.
        /// </summary>
        void Init_Voice_screen(ref Graphics graphicsObj)
        {
            graphicsObj.DrawImageUnscaledAndClipped(PhoneBlack, PhoneBlackRectangle);

            graphicsObj.DrawLine(myPen1, X, Y + 134, X + 320, Y + 134);
            graphicsObj.DrawLine(myPen1, X, Y + 37, X + 320, Y + 37);

            graphicsObj.DrawString(Pair_1_6[Language], myFont, myBrushDarkGreen, X + 5, Y + 136);
            graphicsObj.DrawString(Pair_2_5[Language], myFont, myBrushOrange, X + 5, Y + 156);
            graphicsObj.DrawString(Pair_3_4[Language], myFont, myBrushBlue, X + 5, Y + 176);

            DisplayString1 = string.Format("{1} {0:f1} %", RJ45_NVP * 100, VOP[Language]);
            graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 215, Y + 111);
            graphicsObj.DrawImageUnscaledAndClipped(BlueUPdownArrows, UPdownArrowsRectangle);

            graphicsObj.FillRectangle(myBrushDarkRoyalBlue, X, Y + 216, 320, 24);
            // The second slot shows the RJ45 icon here, where the coax view shows a phone and the
            // cable view shows coax.
            graphicsObj.DrawImageUnscaled(RJ45white, X + 110, Y + 220);
            graphicsObj.DrawImageUnscaled(NetworkWhite, X + 10, Y + 220);
            graphicsObj.DrawImageUnscaled(Loopwhite, X + 188, Y + 220);
            graphicsObj.DrawImageUnscaled(SaveYellow, X + 270, Y + 220);
            graphicsObj.DrawLine(myPen2, X + 80, Y + 216, X + 80, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 160, Y + 216, X + 160, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 240, Y + 216, X + 240, Y + 240);

            graphicsObj.DrawString("PoE", myFont, myBrushWhite, X + 35, Y + 219);
        }


        /// <summary>
        /// Home view: three tile images, a single rule at Y + 37 with no row area below it, the
        /// arrow and carriage-return icons, and a 91 by 136 outline at X + 5, Y + 45 drawn with
        /// myPen3.
        /// </summary>
        void Init_home_screen(ref Graphics graphicsObj)
        {
            graphicsObj.DrawImageUnscaledAndClipped(HomeBlack, HomeBlackRectangle);


            graphicsObj.DrawImageUnscaledAndClipped(CableTestPlainbackgroundantialising, CableTestPlainbackgroundantialisingRectangle);
            graphicsObj.DrawImageUnscaledAndClipped(Networkplainbackground, NetworkplainbackgroundRectangle);
            graphicsObj.DrawImageUnscaledAndClipped(TonePlainBackground, TonePlainBackgroundRectangle);



            graphicsObj.DrawLine(myPen1, X, Y + 37, X + 320, Y + 37);
            graphicsObj.DrawImageUnscaledAndClipped(BlueLeftRightArrows, BlueLeftRightArrowsRectangle);
            graphicsObj.DrawImageUnscaledAndClipped(carriagereturn, carriagereturnRectangle);


            graphicsObj.DrawRectangle(myPen3, X + 5, Y + 45, 91, 136);
            graphicsObj.FillRectangle(myBrushDarkRoyalBlue, X, Y + 216, 320, 24);
    
            // The bottom bar holds the cable test, network, tone and setup icons. PoE is drawn at
            // X + 115 here because the network icon sits in the second slot (X + 90) rather than
            // the first.
            graphicsObj.DrawImageUnscaled(CableTestWhite, X + 10, Y + 220);
            graphicsObj.DrawImageUnscaled(NetworkWhite, X + 90, Y + 220);
            graphicsObj.DrawImageUnscaled(ToneWhite, X + 188, Y + 220);
            graphicsObj.DrawImageUnscaled(SetupWhite, X + 270, Y + 220);
            graphicsObj.DrawLine(myPen2, X + 80, Y + 216, X + 80, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 160, Y + 216, X + 160, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 240, Y + 216, X + 240, Y + 240);

            graphicsObj.DrawString("PoE", myFont, myBrushWhite, X + 115, Y + 219);
        }

        /// <summary>
        /// Cable view for eight conductors: four pair rows from Y + 136 to Y + 196 in 20 px steps,
        /// the wiring standard name in the header, and the VOP readout from RJ45_NVP.
        /// </summary>
        void Init_cable_screen(ref Graphics graphicsObj)
        {
            graphicsObj.DrawImageUnscaledAndClipped(RJ45Black, RJ45BlackRectangle);

            graphicsObj.DrawLine(myPen1, X, Y + 134, X + 320, Y + 134);
            graphicsObj.DrawLine(myPen1, X, Y + 37, X + 320, Y + 37);

            // Wire_Type true selects T568B and false selects T568A. The two choices swap the
            // colours of the 1-2 and 3-6 rows (orange/green versus green/orange), while 4-5 stays
            // blue and 7-8 stays brown.
            if (Wire_Type) graphicsObj.DrawString("T568B", myFont, myBrushBlack, X + 30, Y + 9);
            else graphicsObj.DrawString("T568A", myFont, myBrushBlack, X + 30, Y + 9);

            if (Wire_Type)
            {
                graphicsObj.DrawString(Pair_1_2[Language], myFont, myBrushOrange, X + 5, Y + 136);
                graphicsObj.DrawString(Pair_3_6[Language], myFont, myBrushDarkGreen, X + 5, Y + 156);
            }
            else
            {
                graphicsObj.DrawString(Pair_1_2[Language], myFont, myBrushDarkGreen, X + 5, Y + 136);
                graphicsObj.DrawString(Pair_3_6[Language], myFont, myBrushOrange, X + 5, Y + 156);
            }

            graphicsObj.DrawString(Pair_4_5[Language], myFont, myBrushBlue, X + 5, Y + 176);
            graphicsObj.DrawString(Pair_7_8[Language], myFont, myBrushBrown, X + 5, Y + 196);

            // Gives the same text as the other screens' VOP line, with arguments in their natural
            // order: the label first, then RJ45_NVP times 100 to one decimal. For example, 0.70
            // gives "70.0 %".
            DisplayString1 = string.Format("{0} {1:f1} %", VOP[Language], RJ45_NVP * 100);
            graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 215, Y + 111);
            graphicsObj.DrawImageUnscaledAndClipped(BlueUPdownArrows, UPdownArrowsRectangle);

            graphicsObj.FillRectangle(myBrushDarkRoyalBlue, X, Y + 216, 320, 24);
            graphicsObj.DrawImageUnscaled(CoaxWhite, X + 100, Y + 220);
            graphicsObj.DrawImageUnscaled(NetworkWhite, X + 10, Y + 220);
            graphicsObj.DrawImageUnscaled(Loopwhite, X + 188, Y + 220);
            graphicsObj.DrawImageUnscaled(SaveYellow, X + 270, Y + 220);
            graphicsObj.DrawLine(myPen2, X + 80, Y + 216, X + 80, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 160, Y + 216, X + 160, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 240, Y + 216, X + 240, Y + 240);

            graphicsObj.DrawString("PoE", myFont, myBrushWhite, X + 35, Y + 219);
        }
        

        /// <summary>
        /// Writes Split in red at X + 260 on each pair row whose two conductors are not mapped to
        /// each other. Split_wire[i] is expected to hold the partner's index plus one. In normal
        /// mode pair 1-2 is intact when Split_wire[0] == 2 and Split_wire[1] == 1. Voice mode uses
        /// indices 1 to 6: its first row expects Split_wire[1] == 7 and Split_wire[6] == 2.
        /// </summary>
        void display_splits(ref Graphics graphicsObj)
        {
            if (Voice_mode)
            {
                // Without a remote, any mismatch in a row's two Split_wire entries flags that row.
                if (remote_found == false)
                {
                    if (Split_wire[1] != 7 || Split_wire[6] != 2)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 136);
                    }

                    if (Split_wire[2] != 6 || Split_wire[5] != 3)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 156);
                    }

                    if (Split_wire[3] != 5 || Split_wire[4] != 4)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 176);
                    }
                }
                else
                {
                    // With a remote, a row is flagged only if Split_wire mismatches and both x_val
                    // entries also equal the Rposx coordinates listed for that row. For example,
                    // the 1-6 row needs x_val[1] == Rposx[1] and x_val[6] == Rposx[2]. If either
                    // conductor ends up elsewhere, no Split is printed for that row.
                    if ((Split_wire[1] != 7 || Split_wire[6] != 2) && x_val[1] == Rposx[1] && x_val[6] == Rposx[2])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 136);
                    }

                    if ((Split_wire[2] != 6 || Split_wire[5] != 3) && x_val[2] == Rposx[3] && x_val[5] == Rposx[6])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 156);
                    }

                    if ((Split_wire[3] != 5 || Split_wire[4] != 4) && x_val[3] == Rposx[4] && x_val[4] == Rposx[5])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 176);
                    }
                }
            }
            else
            {
                // Normal mode checks all four pairs, in the same row order Init_cable_screen uses:
                // 1-2, 3-6, 4-5, 7-8.
                if (remote_found == false)
                {
                    if (Split_wire[0] != 2 || Split_wire[1] != 1)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 136);
                    }

                    if (Split_wire[2] != 6 || Split_wire[5] != 3)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 156);
                    }

                    if (Split_wire[3] != 5 || Split_wire[4] != 4)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 176);
                    }

                    if (Split_wire[6] != 8 || Split_wire[7] != 7)
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 196);
                    }
                }
                else
                {
                    // Same rule as the voice branch with a remote. The first row needs x_val[0] ==
                    // Rposx[1] and x_val[1] == Rposx[2] in addition to a Split_wire mismatch.
                    if ((Split_wire[0] != 2 || Split_wire[1] != 1) && x_val[0] == Rposx[1] && x_val[1] == Rposx[2])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 136);
                    }

                    if ((Split_wire[2] != 6 || Split_wire[5] != 3) && x_val[2] == Rposx[3] && x_val[5] == Rposx[6])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 156);
                    }

                    if ((Split_wire[3] != 5 || Split_wire[4] != 4) && x_val[3] == Rposx[4] && x_val[4] == Rposx[5])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 176);
                    }

                    // The 7-8 row exists only outside voice mode. It compares x_val[6] and
                    // x_val[7] against Rposx[7] and Rposx[8].
                    if ((Split_wire[6] != 8 || Split_wire[7] != 7) && x_val[6] == Rposx[7] && x_val[7] == Rposx[8])
                    {
                        graphicsObj.DrawString(Split[Language], myFont, myBrushRed, X + 260, Y + 196);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 when the 1-based conductor number wire is not paired with its expected
        /// partner, and 0 otherwise, including for numbers outside the mode's range. Normal mode
        /// reads Split_wire[wire - 1], so wire 3 passes only if Split_wire[2] == 6. Voice mode
        /// reads Split_wire[wire] for wires 1 to 6, matching the index layout display_splits uses.
        /// </summary>
        byte split_number_color(int wire)
        {
            byte color = 0;

            if (!Voice_mode)
            {
                switch (wire)
                {
                    case 1: if (Split_wire[0] != 2) color = 1;
                        break;
                    case 2: if (Split_wire[1] != 1) color = 1;
                        break;
                    case 3: if (Split_wire[2] != 6) color = 1;
                        break;
                    case 4: if (Split_wire[3] != 5) color = 1;
                        break;
                    case 5: if (Split_wire[4] != 4) color = 1;
                        break;
                    case 6: if (Split_wire[5] != 3) color = 1;
                        break;
                    case 7: if (Split_wire[6] != 8) color = 1;
                        break;
                    case 8: if (Split_wire[7] != 7) color = 1;
                        break;
                    default: break;
                }
            }
            else
            {
                // In voice mode wire 1 pairs with 6, 2 with 5, and 3 with 4. Each entry stores its
                // partner plus one, so Split_wire[1] must be 7.
                switch (wire)
                {
                    case 1: if (Split_wire[1] != 7) color = 1;
                        break;
                    case 2: if (Split_wire[2] != 6) color = 1;
                        break;
                    case 3: if (Split_wire[3] != 5) color = 1;
                        break;
                    case 4: if (Split_wire[4] != 4) color = 1;
                        break;
                    case 5: if (Split_wire[5] != 3) color = 1;
                        break;
                    case 6: if (Split_wire[6] != 2) color = 1;
                        break;
                    default: break;
                }
            }

            return color;
        }

        /// <summary>
        /// Draws a wire map with a header built from Pairs_Found and No_Remote. Below it, a row of
        /// conductor numbers at Y + 110 is coloured red where split_number_color reports a bad
        /// partner. Each conductor then gets a line from its Rposx slot at Y + 60 down to its Bposx
        /// slot at Y + 103.
        /// </summary>
        void display_split_wires(ref Graphics graphicsObj)
        {
            // wires defaults to 8 and drops to 6 in voice mode. A byte counter is enough because i
            // never exceeds 8.
            byte i, wires = 8;

            Setup_split_wire_positions();

            DisplayString1 = string.Format("{0}        {1}", Pairs_Found[Language], No_Remote[Language]);
            graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 10, Y + 38);

            if (Voice_mode) wires = 6;

            // Normal mode prints x_val[i] + 1, so a stored 0 shows as conductor 1, and uses the
            // same number for the colour check. The offsets 0, 15, 35, 50 ... 120 are the
            // pair-order label columns.
            if (!Voice_mode)
            {
                DisplayString1 = string.Format("{0}", x_val[0] + 1);
                if (split_number_color(x_val[0] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[1] + 1);
                if (split_number_color(x_val[1] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 15, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 15, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[2] + 1);
                if (split_number_color(x_val[2] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 35, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 35, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[3] + 1);
                if (split_number_color(x_val[3] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 50, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 50, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[4] + 1);
                if (split_number_color(x_val[4] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 70, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 70, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[5] + 1);
                if (split_number_color(x_val[5] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 85, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 85, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[6] + 1);
                if (split_number_color(x_val[6] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 105, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 105, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[7] + 1);
                if (split_number_color(x_val[7] + 1) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 120, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 120, Y + 110);
            }
            else
            {
                // Voice mode prints x_val[i] as stored, without adding 1, and passes it unchanged
                // to split_number_color, which in voice mode accepts 1 to 6.
                DisplayString1 = string.Format("{0}", x_val[0]);
                if (split_number_color(x_val[0]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[1]);
                if (split_number_color(x_val[1]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 15, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 15, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[2]);
                if (split_number_color(x_val[2]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 35, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 35, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[3]);
                if (split_number_color(x_val[3]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 50, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 50, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[4]);
                if (split_number_color(x_val[4]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 70, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 70, Y + 110);
                DisplayString1 = string.Format("{0}", x_val[5]);
                if (split_number_color(x_val[5]) == 0) graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 85, Y + 110);
                else graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 85, Y + 110);
            }

            // Each conductor gets a myPenMulti line. When Select_color returns nonzero for
            // x_val[i] + 1, a myPenWhite line is drawn on the same coordinates after it. The ends
            // use Rposx[i + 1] and Bposx[i + 1], and since Rposx is Bposx + 32, every line runs 32
            // px left as it goes down. For example, in plain order i = 0 runs from X + 42 to X +
            // 10.
            for (i = 0; i < wires; i++)
            {
                if (Select_color((byte)(x_val[i] + 1)) != 0)
                {
                    graphicsObj.DrawLine(myPenMulti, X + Rposx[i + 1], Y + 60, X + Bposx[i + 1], Y + 103);
                    graphicsObj.DrawLine(myPenWhite, X + Rposx[i + 1], Y + 60, X + Bposx[i + 1], Y + 103);
                }
                else
                {
                    graphicsObj.DrawLine(myPenMulti, X + Rposx[i + 1], Y + 60, X + Bposx[i + 1], Y + 103);
                }
            }
        }

        /// <summary>
        /// Draws the fixed conductor numbers along Y + 110 for the current mode. Each label sits 10
        /// px left of the matching Bposx value, or the Sposx value in voice mode, from
        /// Setup_wire_positions, so changing one layout means changing the other.
        /// </summary>
        void Display_bottom_conductors(ref Graphics graphicsObj)
        {
            if (Voice_mode)
            {
                // Voice pair order places 1 and 6, 2 and 5, and 3 and 4 side by side, 15 px apart
                // within a pair and 20 px between pairs. The plain voice branch below uses an even
                // 15 px pitch.
                if (Pair_order)
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X, Y + 110);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 15, Y + 110);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 35, Y + 110);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 50, Y + 110);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 70, Y + 110);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 85, Y + 110);
                }
                else
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X, Y + 110);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 15, Y + 110);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 30, Y + 110);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 45, Y + 110);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 60, Y + 110);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 75, Y + 110);
                }
            }
            else
            {
                // Pair order groups 1-2, 3-6, 4-5 and 7-8, then S at X + 140. The plain branch
                // below uses an even 15 px pitch ending with S at X + 120; both S positions sit 10
                // px left of Bposx[9].
                if (Pair_order)
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X, Y + 110);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 15, Y + 110);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 35, Y + 110);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 50, Y + 110);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 70, Y + 110);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 85, Y + 110);
                    graphicsObj.DrawString("7", myFont, myBrushBlack, X + 105, Y + 110);
                    graphicsObj.DrawString("8", myFont, myBrushBlack, X + 120, Y + 110);
                    graphicsObj.DrawString("S", myFont, myBrushBlack, X + 140, Y + 110);
                }
                else
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X, Y + 110);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 15, Y + 110);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 30, Y + 110);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 45, Y + 110);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 60, Y + 110);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 75, Y + 110);
                    graphicsObj.DrawString("7", myFont, myBrushBlack, X + 90, Y + 110);
                    graphicsObj.DrawString("8", myFont, myBrushBlack, X + 105, Y + 110);
                    graphicsObj.DrawString("S", myFont, myBrushBlack, X + 120, Y + 110);
                }
            }
        }
    }
}
