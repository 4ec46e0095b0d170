/*
 * Draws the main form's cable-test and network screens with GDI+. The cable-test part is a wire
 * map running from top positions to bottom slots, plus red bars and labels for shorted wires; the
 * network part shows link status, partner capabilities and PoE readings. Every method draws onto a
 * Graphics passed by reference and offsets its coordinates from the shared X and Y fields. They
 * also read shared form state such as x_val, Split_wire, Voice_mode, Wire_Type, Pair_order and
 * Language, which picks the entry in each localized string array. display_wires calls
 * Display_top_conductors to label the pins, and Init_ntwrk_screen lays out the static frame whose
 * rows Display_link, Display_capability and Display_Poe fill at matching offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;
using CyUSB;
using System.Media;

namespace CableProwler
{
    public partial class MainForm
    {

        /// <summary>
        /// Draws one line per conductor down to its bottom slot Bposx[k] at Y+103. A nonzero x_val
        /// entry starts the line at that x offset on Y+60; a zero entry starts it at Mposx[k] on
        /// Y+70 and adds a 10x4 ellipse cap at Y+67. In data mode x_val[i] feeds slot i+1:
        /// x_val[0]=40 draws from (X+40, Y+60) to (X+Bposx[1], Y+103). Striped conductors are drawn
        /// twice on the same coordinates, the colored pen first and myPenWhite over it.
        /// </summary>
        private void display_wires(ref Graphics graphicsObj)
        {
            // The non-short-circuit | evaluates all eight tests; any nonzero entry among
            // x_val[0..7] counts, and x_val[8] takes no part in this choice.
            if (x_val[0] != 0 | x_val[1] != 0 | x_val[2] != 0 | x_val[3] != 0 |
                x_val[4] != 0 | x_val[5] != 0 | x_val[6] != 0 | x_val[7] != 0)
            {
                // Mating adapter is connected
                Display_top_conductors(ref graphicsObj);
            }
            else
            {
                // Mating adapter is not connected
                graphicsObj.DrawString(No_Remote[Language], myFont, myBrushBlack, X + 10, Y + 40);
            }
            // In voice mode slot 1 is fed from x_val[1] instead of x_val[0] and is always dark
            // green with white, whatever Wire_Type holds.
            if (Voice_mode == true)
            {
                if (x_val[1] != 0)
                {
                    graphicsObj.DrawLine(myPenDarkGreen, X + x_val[1], Y + 60, X + Bposx[1], Y + 103);
                    graphicsObj.DrawLine(myPenWhite, X + x_val[1], Y + 60, X + Bposx[1], Y + 103);
                }
                else
                {
                    graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[1], Y + 70, X + Bposx[1], Y + 103);
                    graphicsObj.DrawLine(myPenWhite, X + Mposx[1], Y + 70, X + Bposx[1], Y + 103);
                    graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[1] - 5, Y + 67, 10, 4);
                }
            }
            else
            {
                // In this branch Voice_mode is already false, so slot 1's color depends on
                // Wire_Type alone: true gives orange, false dark green, and the cap follows the
                // same choice.
                if (x_val[0] != 0)
                {
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.DrawLine(myPenOrange, X + x_val[0], Y + 60, X + Bposx[1], Y + 103);
                    else
                        graphicsObj.DrawLine(myPenDarkGreen, X + x_val[0], Y + 60, X + Bposx[1], Y + 103);
                    graphicsObj.DrawLine(myPenWhite, X + x_val[0], Y + 60, X + Bposx[1], Y + 103);
                }
                else
                {
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.DrawLine(myPenOrange, X + Mposx[1], Y + 70, X + Bposx[1], Y + 103);
                    else
                        graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[1], Y + 70, X + Bposx[1], Y + 103);
                    graphicsObj.DrawLine(myPenWhite, X + Mposx[1], Y + 70, X + Bposx[1], Y + 103);
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.FillEllipse(myBrushOrange, X + Mposx[1] - 5, Y + 67, 10, 4);
                    else
                        graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[1] - 5, Y + 67, 10, 4);
                };
            }
            // In voice mode slot 2 is fed from x_val[6] and drawn solid dark green with no white
            // overlay.
            if (Voice_mode == true)
            {
                if (x_val[6] != 0)
                    graphicsObj.DrawLine(myPenDarkGreen, X + x_val[6], Y + 60, X + Bposx[2], Y + 103);
                else
                {
                    graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[2], Y + 70, X + Bposx[2], Y + 103);
                    graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[2] - 5, Y + 67, 10, 4);
                }
            }
            else
            {
                // Data-mode slot 2 uses the same color choice as slot 1 but is drawn without the
                // white pen.
                if (x_val[1] != 0)
                {
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.DrawLine(myPenOrange, X + x_val[1], Y + 60, X + Bposx[2], Y + 103);
                    else
                        graphicsObj.DrawLine(myPenDarkGreen, X + x_val[1], Y + 60, X + Bposx[2], Y + 103);
                }
                else
                {
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.DrawLine(myPenOrange, X + Mposx[2], Y + 70, X + Bposx[2], Y + 103);
                    else
                        graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[2], Y + 70, X + Bposx[2], Y + 103);
                    if (Wire_Type == true & Voice_mode == false)
                        graphicsObj.FillEllipse(myBrushOrange, X + Mposx[2] - 5, Y + 67, 10, 4);
                    else
                        graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[2] - 5, Y + 67, 10, 4);
                };
            }
            // Slot 3 swaps slot 1's colors. Wire_Type true with voice mode off gives dark green;
            // every other case, voice mode included, gives orange. The white overlay is drawn in
            // both modes.
            if (x_val[2] != 0)
            {
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.DrawLine(myPenDarkGreen, X + x_val[2], Y + 60, X + Bposx[3], Y + 103);
                else
                    graphicsObj.DrawLine(myPenOrange, X + x_val[2], Y + 60, X + Bposx[3], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + x_val[2], Y + 60, X + Bposx[3], Y + 103);
            }
            else
            {
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[3], Y + 70, X + Bposx[3], Y + 103);
                else
                    graphicsObj.DrawLine(myPenOrange, X + Mposx[3], Y + 70, X + Bposx[3], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + Mposx[3], Y + 70, X + Bposx[3], Y + 103);
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[3] - 5, Y + 67, 10, 4);
                else
                    graphicsObj.FillEllipse(myBrushOrange, X + Mposx[3] - 5, Y + 67, 10, 4);
            }
            // Slot 6 is drawn before slots 4 and 5, from x_val[5], with the same colors as slot 3
            // but solid.
            if (x_val[5] != 0)
            {
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.DrawLine(myPenDarkGreen, X + x_val[5], Y + 60, X + Bposx[6], Y + 103);
                else
                    graphicsObj.DrawLine(myPenOrange, X + x_val[5], Y + 60, X + Bposx[6], Y + 103);
            }
            else
            {
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.DrawLine(myPenDarkGreen, X + Mposx[6], Y + 70, X + Bposx[6], Y + 103);
                else
                    graphicsObj.DrawLine(myPenOrange, X + Mposx[6], Y + 70, X + Bposx[6], Y + 103);
                if (Wire_Type == true & Voice_mode == false)
                    graphicsObj.FillEllipse(myBrushDarkGreen, X + Mposx[6] - 5, Y + 67, 10, 4);
                else
                    graphicsObj.FillEllipse(myBrushOrange, X + Mposx[6] - 5, Y + 67, 10, 4);
            }
            // Slots 4 and 5 are blue in every mode: lines use myPenDarkBlue, caps use myBrushBlue,
            // and only slot 5 carries the white overlay.
            if (x_val[3] != 0)
            {
                graphicsObj.DrawLine(myPenDarkBlue, X + x_val[3], Y + 60, X + Bposx[4], Y + 103);
            }
            else
            {
                graphicsObj.DrawLine(myPenDarkBlue, X + Mposx[4], Y + 70, X + Bposx[4], Y + 103);
                graphicsObj.FillEllipse(myBrushBlue, X + Mposx[4] - 5, Y + 67, 10, 4);
            }
                if (x_val[4] != 0)
            {
                graphicsObj.DrawLine(myPenDarkBlue, X + x_val[4], Y + 60, X + Bposx[5], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + x_val[4], Y + 60, X + Bposx[5], Y + 103);
            }
                else
            {
                graphicsObj.DrawLine(myPenDarkBlue, X + Mposx[5], Y + 70, X + Bposx[5], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + Mposx[5], Y + 70, X + Bposx[5], Y + 103);
                graphicsObj.FillEllipse(myBrushBlue, X + Mposx[5] - 5, Y + 67, 10, 4);
            }
                    // Slots 7 and 8 are drawn only with voice mode off. In voice mode both tests
                    // fail and nothing is drawn for them, x_val[6] having already fed slot 2.
                    if (x_val[6] != 0 & Voice_mode == false)
            {
                graphicsObj.DrawLine(myPenBrown, X + x_val[6], Y + 60, X + Bposx[7], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + x_val[6], Y + 60, X + Bposx[7], Y + 103);
            }
                    else if (Voice_mode == false)
            {
                graphicsObj.DrawLine(myPenBrown, X + Mposx[7], Y + 70, X + Bposx[7], Y + 103);
                graphicsObj.DrawLine(myPenWhite, X + Mposx[7], Y + 70, X + Bposx[7], Y + 103);
                graphicsObj.FillEllipse(myBrushBrown, X + Mposx[7] - 5, Y + 67, 10, 4);
            }
            if (x_val[7] != 0 & Voice_mode == false)
            {
                    graphicsObj.DrawLine(myPenBrown, X + x_val[7], Y + 60, X + Bposx[8], Y + 103);
                }
            else if (Voice_mode == false)
            {
                graphicsObj.DrawLine(myPenBrown, X + Mposx[8], Y + 70, X + Bposx[8], Y + 103);
                    graphicsObj.FillEllipse(myBrushBrown, X + Mposx[8] - 5, Y + 67, 10, 4);
                }
                // Slot 9 is drawn only when x_val[8] is nonzero, and its bit 0 picks the style.
                // With the bit set the line starts at Mposx[9] with a cap; with it clear the line
                // starts at posx[9] on Y+60. So 3 gives the capped form, 2 the plain line, and 0
                // draws nothing.
                if (x_val[8] != 0)
            {
                if ((x_val[8] & 1) != 0)
                    {
                    graphicsObj.DrawLine(myPenBlack, X + Mposx[9], Y + 70, X + Bposx[9], Y + 103);
                    graphicsObj.FillEllipse(myBrushBlack, X + Mposx[9] - 5, Y + 67, 10, 4);
                }
                    else
                {
                        graphicsObj.DrawLine(myPenBlack, X + posx[9], Y + 60, X + Bposx[9], Y + 103);
                }
                }
        }

        /// <summary>
        /// When Wshort is set, draws a red bar from each wire to the wire its Split_wire entry
        /// names, then "Short" labels beside the affected pairs. Split_wire[n] holds the 1-based
        /// number of the wire tied to wire n+1, or 0 for none, and Sposx is indexed by the same
        /// 1-based numbers.
        /// </summary>
        private void display_shorts(ref Graphics graphicsObj)
        {
            byte n, t1;
            // wiresFlag[n] is the lane of wire n: 0 means not yet grouped, otherwise 1..4. After
            // subtracting 1 it indexes shiftx_array and Yposarray.
            Int32[] wiresFlag = new Int32[10];
            Int32 offset = 4;
            Int32 shiftx = 1;
            // Lane table: indexes 0..3 give horizontal nudges of 0, 6, 13 and 21 pixels and bar
            // heights of Y+105, 95, 85 and 75, so each group of tied wires sits on its own row.
            // With four entries, four groups is the most this layout places.
            Int32[] shiftx_array =
            {
                0,6,13,21
            };
            Int32[] Yposarray =
            {
                105,95,85,75
            };
            if (Wshort == true)
            {
                // The header is built from two localized words and printed in red in the header
                // band at Y+9.
                DisplayString1 = string.Format("{0} {1}", Short[Language], Detect[Language]);
                graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 90, Y + 9);
                // Grouping pass. Each wire that has a partner and no lane yet opens a new lane,
                // counting down from 4. It then pulls in every ungrouped wire that points at it
                // (Split_wire[t1] == n+1) or at the same partner. Example: with Split_wire =
                // {2,1,0,...}, at n=0 wire 0 gets lane 4 and offset drops to 3. At t1=1,
                // Split_wire[1] is 1, so wire 1 also gets lane 4, and at n=1 it is skipped as
                // already flagged.
                for (n = 0; n < 9; n++)
                {
                    if (Split_wire[n] != 0)
                    {
                        // non zero split wire
                        if (wiresFlag[n] == 0)
                        {
                            // wire not yet plotted
                            wiresFlag[n] = offset;
                            shiftx = wiresFlag[n];
                            offset--;
                            for (t1 = 0; t1 < 9; t1++)
                            {
                                if (wiresFlag[t1] == 0)
                                    if (Split_wire[t1] == n + 1 || Split_wire[t1] == Split_wire[n])
                                        wiresFlag[t1] = shiftx;
                            }
                        }
                    }
                }
                // Each block draws the bar for wire k (0..8) from Sposx[k+1] to
                // Sposx[Split_wire[k]] at its lane's height, with an 8x8 red dot placed over each
                // end by the -3 and -5 offsets. In the example above, wire 0 is in lane 4, index
                // 3, so the bar runs from X+Sposx[1]+21 to X+Sposx[2]+21 at Y+75. Wire 1's block
                // then draws the same bar in reverse.
                if (Split_wire[0] != 0)
                {
                    offset = wiresFlag[0] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[1] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[0]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[1] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[0]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                if (Split_wire[1] != 0)
                {
                    offset = wiresFlag[1] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[2] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[1]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[2] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[1]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                if (Split_wire[2] != 0)
                {
                    offset = wiresFlag[2] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + (Sposx[3] + shiftx_array[offset]), Y + Yposarray[offset],
                        X + (Sposx[Split_wire[2]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[3] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[2]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                   
                if (Split_wire[3] != 0)
                {
                    offset = wiresFlag[3] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[4] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[3]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[4] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[3]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                    
                if (Split_wire[4] != 0)
                {
                    offset = wiresFlag[4] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[5] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[4]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[5] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[4]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    offset++;
                }
                    if (Split_wire[5] != 0)
                {
                    offset = wiresFlag[5] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[6] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[5]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[6] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[5]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                    if (Split_wire[6] != 0)
                {
                    offset = wiresFlag[6] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[7] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[6]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[7] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[6]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                if (Split_wire[7] != 0)
                {
                    offset = wiresFlag[7] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[8] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[7]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[8] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[7]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                    
                if (Split_wire[8] != 0)
                {
                    offset = wiresFlag[8] - 1;
                    graphicsObj.DrawLine(myPenthinRed,
                        X + Sposx[9] + shiftx_array[offset], Y + Yposarray[offset],
                        X + (Sposx[Split_wire[8]] + shiftx_array[offset]), Y + Yposarray[offset]);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[9] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                    graphicsObj.FillEllipse(myBrushRed, X + Sposx[Split_wire[8]] + shiftx_array[offset] - 3,
                        Y + Yposarray[offset] - 5, 8, 8);
                }
                
                // Each "Short" label prints only when its bit in pair_short is set and one of that
                // pair's two wires has a partner. The labels go in rows 20 pixels apart from
                // Y+136. In voice mode three pairs are tested, by 0-based index {1,6}, {2,5} and
                // {3,4}. The inner Wshort test repeats the outer condition and holds here.
                if (Voice_mode == true)
                {
                    if ((pair_short & SHORT1) != 0)
                    {
                        if (Wshort == true && (Split_wire[1] != 0 || Split_wire[6] != 0))
                        graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 136);
                    }
                 
                    if ((pair_short & SHORT2) != 0)
                    {
                        if (Wshort == true && (Split_wire[2] != 0 || Split_wire[5] != 0))
                            graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 156);
                    }

                    if ((pair_short & SHORT3) != 0)
                    {
                        if (Wshort == true && (Split_wire[3] != 0 || Split_wire[4] != 0))
                            graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 176);
                    }
                }
                else
                {
                    // Data mode tests four pairs, by 0-based index {0,1}, {2,5}, {3,4} and {6,7},
                    // with the fourth label at Y+196.
                    if ((pair_short & SHORT1) != 0)
                    {
                        if (Wshort == true && (Split_wire[0] != 0 || Split_wire[1] != 0))
                    graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 136);
                    }

                    if ((pair_short & SHORT2) != 0)
                    {
                        if (Wshort == true && (Split_wire[2] != 0 || Split_wire[5] != 0))
                            graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 156);
                    }

                    if ((pair_short & SHORT3) != 0)
                    {
                        if (Wshort == true && (Split_wire[3] != 0 || Split_wire[4] != 0))
                            graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 176);
                    }

                    if ((pair_short & SHORT4) != 0)
                    {
                        if (Wshort == true && (Split_wire[6] != 0 || Split_wire[7] != 0))
                            graphicsObj.DrawString(Short[Language], myFont, myBrushRed, X + 270, Y + 196);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the fixed frame of the network screen with no readings. Lines at Y+37 and Y+134
        /// split it into a header, a capability area and a lower area. The line at X+140 splits the
        /// lower area into the link column, which Display_link fills from X+5, and the PoE column,
        /// which Display_Poe fills from X+150.
        /// </summary>
        private void Init_ntwrk_screen(ref Graphics graphicsObj)
        {

            graphicsObj.DrawLine(myPen1, X, Y + 134, X + 320, Y + 134);
            graphicsObj.DrawLine(myPen1, X, Y + 37, X + 320, Y + 37);
            graphicsObj.DrawImageUnscaledAndClipped(NetworkBlack, NetworkBlackRectangle);
            graphicsObj.DrawString("PoE", myFont, myBrushBlack, X + 30, Y + 9);
            graphicsObj.DrawLine(myPen1, X + 140, Y + 138, X + 140, Y + 216);
            graphicsObj.DrawString(Connected_at[Language], myFont, myBrushBlue, X + 5, Y + 140);
            graphicsObj.DrawString(Link_Capability[Language], myFont, myBrushBlue, X + 5, Y + 40);
            graphicsObj.DrawString("PoE", myFont, myBrushBlue, X + 145, Y + 140);
            // Bottom band from Y+216 to Y+240, split into four 80-pixel slots by the lines at
            // X+80, X+160 and X+240, with icons and text in white or yellow on the royal-blue
            // fill.
            graphicsObj.FillRectangle(myBrushDarkRoyalBlue, X, Y + 216, 320, 24);
            graphicsObj.DrawImageUnscaled(LinkBlinkWhite, X + 95, Y + 220);
            graphicsObj.DrawImageUnscaled(CableTestWhite, X + 10, Y + 220);
            graphicsObj.DrawString("PoE", myFont, myBrushWhite, X + 172, Y + 221);
            // This slot's circle and diagonal stroke are drawn with myPen4 instead of coming from
            // an image.
            graphicsObj.DrawEllipse(myPen4, X + 210, Y + 221, 14, 14);
            graphicsObj.DrawLine(myPen4, X + 213, Y + 223, X + 222, Y + 234);
            graphicsObj.DrawImageUnscaled(SaveYellow, X + 270, Y + 220);
            graphicsObj.DrawLine(myPen2, X + 80, Y + 216, X + 80, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 160, Y + 216, X + 160, Y + 240);
            graphicsObj.DrawLine(myPen2, X + 240, Y + 216, X + 240, Y + 240);
        }

        /// <summary>
        /// Draws nothing unless the link-good bit is set. It then prints speed on the Y+170 row and
        /// wiring, duplex and polarity on the Y+190 row, each field from one bit of
        /// Port_Status_link. A value with link-good and 100 Mbit set and the other bits clear
        /// prints "100 Base-TX", "MDI-X" and "HDX".
        /// </summary>
        private void Display_link(ushort Port_Status_link, ref Graphics graphicsObj)
        {
            if ((Port_Status_link & PORT_STATUS_LINK_GOOD) != 0)
            {
                if ((Port_Status_link & PORT_STAT_SPEED_100MBIT) != 0)
                    graphicsObj.DrawString("100 Base-TX", myFont, myBrushBlack, X + 5, Y + 170);
                else
                    graphicsObj.DrawString("10 Base-T", myFont, myBrushBlack, X + 5, Y + 170);
                // A set PORT_MDIX_STATUS bit prints "MDI" and a clear one "MDI-X".
                if ((Port_Status_link & PORT_MDIX_STATUS) != 0)
                    graphicsObj.DrawString("MDI", myFont, myBrushBlack, X + 5, Y + 190);
                else
                    graphicsObj.DrawString("MDI-X", myFont, myBrushBlack, X + 5, Y + 190);

                if ((Port_Status_link & PORT_STAT_FULL_DUPLEX) != 0)
                    graphicsObj.DrawString("FDX", myFont, myBrushBlack, X + 60, Y + 190);

                else
                    graphicsObj.DrawString("HDX", myFont, myBrushBlack, X + 60, Y + 190);

                // "Rev" appears only when the bit is set; otherwise that spot stays blank.
                if ((Port_Status_link & PORT_REVERSED_POLARITY) != 0)
                    graphicsObj.DrawString("Rev", myFont, myBrushBlack, X + 100, Y + 190);
            }
        }

        /// <summary>
        /// The 10 and 100 Mbit rows appear only once auto-negotiation is complete, each decided by
        /// a pair of partner bits. Both set prints "Full / Half Duplex", only the plain bit "Half
        /// Duplex", only the _FD bit "Full Duplex", and neither prints nothing.
        /// </summary>
        private void Display_capability(ushort Port_Status_capability, ref Graphics graphicsObj)
        {
            if ((Port_Status_capability & PORT_AUTO_NEG_COMPLETE) != 0)
            {
                if (((Port_Status_capability & PORT_REMOTE_10BT_FD) != 0) & ((Port_Status_capability & PORT_REMOTE_10BT) != 0))
                    graphicsObj.DrawString("  10Base-T     Full / Half Duplex", myFont, myBrushBlack, X + 15, Y + 70);
                else
                    if (((Port_Status_capability & PORT_REMOTE_10BT_FD)) == 0 & ((Port_Status_capability & PORT_REMOTE_10BT)) != 0)
                    graphicsObj.DrawString("  10Base-T     Half Duplex", myFont, myBrushBlack, X + 15, Y + 70);
                else
                    if ((Port_Status_capability & PORT_REMOTE_10BT_FD) != 0 & (Port_Status_capability & PORT_REMOTE_10BT) == 0)
                    graphicsObj.DrawString("  10Base-T     Full Duplex", myFont, myBrushBlack, X + 15, Y + 70);
                if (((Port_Status_capability & PORT_REMOTE_100BTX_FD) != 0) & ((Port_Status_capability & PORT_REMOTE_100BTX) != 0))
                    graphicsObj.DrawString("100Base-TX   Full / Half Duplex", myFont, myBrushBlack, X + 15, Y + 90);
                else
                    if (((Port_Status_capability & PORT_REMOTE_100BTX_FD) == 0) & ((Port_Status_capability & PORT_REMOTE_100BTX) != 0))
                    graphicsObj.DrawString("100Base-TX   Half Duplex", myFont, myBrushBlack, X + 15, Y + 90);
                else
                        if ((Port_Status_capability & PORT_REMOTE_100BTX_FD) != 0 & (Port_Status_capability & PORT_REMOTE_100BTX) == 0)
                    graphicsObj.DrawString("100Base-TX   Full Duplex", myFont, myBrushBlack, X + 15, Y + 90);

            }
            // The 1000Base-T row and the flow-control label are tested outside the
            // auto-negotiation check. The gigabit row reads bit 15 of the FastLink_Register field,
            // not the parameter.
            if ((FastLink_Register & (0x8000)) != 0)

                graphicsObj.DrawString("1000Base-T     Full / Half Duplex", myFont, myBrushBlack, X + 5, Y + 110);
            if ((Port_Status_capability & PORT_REMOTE_SYM_PAUSE) != 0)

                graphicsObj.DrawString(Link_Flow_Control[Language], myFont, myBrushBlack, X + 160, Y + 40);
        }
        /// <summary>
        /// With PoE_mode 2 nothing is drawn. Otherwise this prints the two voltage readings in the
        /// right column, the mode letter, the power limit and the "Min"/"Max" load captions.
        /// </summary>
        private void Display_Poe(double Enet_volts_min, double Enet_volts_high, double Enet_volts_Amps, byte PoE_mode, bool PoE_Plus, ref Graphics graphicsObj)
        {
            if ((PoE_mode != 2))
            {
                // "f1" rounds to one decimal and the trailing spaces widen the string. 52.04 gives
                // "52.0 V    " in dark green because it is at least 48.0; 47.9 would be red.
                DisplayString1 = string.Format("{0:f1} V    ", Enet_volts_min);
                if (Enet_volts_min >= 48.0)
                    graphicsObj.DrawString(DisplayString1, myFont, myBrushDarkGreen, X + 150, Y + 170);
                else
                    graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 150, Y + 170);
                // Mode 1 prints "A" and mode 0 prints "B"; any other value except 2 prints no
                // letter.
                if (PoE_mode == 1)
                    graphicsObj.DrawString("A", myFont, myBrushBlack, X + 195, Y + 140);
                else if (PoE_mode == 0)
                    graphicsObj.DrawString("B", myFont, myBrushBlack, X + 195, Y + 140);
                // PoE_Plus picks the 25.5 W limit and a "+" at X+180 before the mode letter.
                // Otherwise it prints 12.95 W and a blank string at that position.
                if (PoE_Plus)
                {
                    graphicsObj.DrawString("25.5W Max ", myFont, myBrushBlack, X + 215, Y + 140);
                    graphicsObj.DrawString("+", myFont, myBrushBlack, X + 180, Y + 140);
                }
                else
                {
                    graphicsObj.DrawString("12.95W Max ", myFont, myBrushBlack, X + 215, Y + 140);
                    graphicsObj.DrawString(" ", myFont, myBrushBlack, X + 180, Y + 140);
                }
                // The second reading uses the same test on Enet_volts_min, so its color always
                // matches the first line's, whatever Enet_volts_high holds.
                DisplayString1 = string.Format("{0:f1} V    ", Enet_volts_high);
                if (Enet_volts_min >= 48.0)
                    graphicsObj.DrawString(DisplayString1, myFont, myBrushDarkGreen, X + 150, Y + 190);
                else
                    graphicsObj.DrawString(DisplayString1, myFont, myBrushRed, X + 150, Y + 190);
                // The captions pair "Min" with the Y+170 reading and "Max" with the Y+190 reading,
                // using the localized load word.
                DisplayString1 = string.Format("Min {0}", load[Language]);
                graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 215, Y + 170);
                DisplayString1 = string.Format("Max {0}", load[Language]);
                graphicsObj.DrawString(DisplayString1, myFont, myBrushBlack, X + 215, Y + 190);
            }
        }
                /// <summary>
                /// Prints the pin labels along Y+40 above the wire map. With Pair_order the labels
                /// are grouped by pair with wider gaps between pairs; otherwise they run in numeric
                /// order 15 pixels apart from X+40. Voice mode shows six labels and data mode nine,
                /// ending with "S".
                /// </summary>
                private void Display_top_conductors(ref Graphics graphicsObj)
        {
            // Only called when there's a mating adapter connected
            if (Voice_mode == true)
            {
                // Voice mode
                if (Pair_order == true)
                {
                    // The grouped voice order pairs 1 with 6, 2 with 5 and 3 with 4, with steps of
                    // 14 to 17 pixels inside a pair and 19 to 20 between pairs.
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X + 40, Y + 40);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 55, Y + 40);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 75, Y + 40);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 89, Y + 40);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 108, Y + 40);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 125, Y + 40);
                }
                else
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X + 40, Y + 40);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 55, Y + 40);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 70, Y + 40);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 85, Y + 40);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 100, Y + 40);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 115, Y + 40);
                }
            }
            else
            {
                if (Pair_order == true)
                {
                    // The grouped data order is 1-2, 3-6, 4-5, 7-8 and then S, with steps of 14 to
                    // 17 pixels inside a pair and 19 to 20 between pairs.
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X + 40, Y + 40);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 55, Y + 40);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 75, Y + 40);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 89, Y + 40);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 108, Y + 40);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 125, Y + 40);
                    graphicsObj.DrawString("7", myFont, myBrushBlack, X + 145, Y + 40);
                    graphicsObj.DrawString("8", myFont, myBrushBlack, X + 160, Y + 40);
                    graphicsObj.DrawString("S", myFont, myBrushBlack, X + 180, Y + 40);
                }
                else
                {
                    graphicsObj.DrawString("1", myFont, myBrushBlack, X + 40, Y + 40);
                    graphicsObj.DrawString("2", myFont, myBrushBlack, X + 55, Y + 40);
                    graphicsObj.DrawString("3", myFont, myBrushBlack, X + 70, Y + 40);
                    graphicsObj.DrawString("4", myFont, myBrushBlack, X + 85, Y + 40);
                    graphicsObj.DrawString("5", myFont, myBrushBlack, X + 100, Y + 40);
                    graphicsObj.DrawString("6", myFont, myBrushBlack, X + 115, Y + 40);
                    graphicsObj.DrawString("7", myFont, myBrushBlack, X + 130, Y + 40);
                    graphicsObj.DrawString("8", myFont, myBrushBlack, X + 145, Y + 40);
                    graphicsObj.DrawString("S", myFont, myBrushBlack, X + 160, Y + 40);
                }
            }
        }

        /// <summary>
        /// Replaces the shared myPenMulti with a 4-pixel pen in the given wire's color and returns
        /// 1 or 0. The two wires that share a color always get different return values. In voice
        /// mode the switch is on wire-1, so wires 2..7 reach cases 1..6 and wires 1 and 8 match
        /// nothing. In data mode wires 1..8 match directly.
        /// </summary>
        private byte Select_color(byte wire)
        {
            byte solid = 0;
            // previousPen keeps the old pen so it can be disposed once a case has replaced it; the
            // comparison is by reference.
            Pen previousPen = myPenMulti;
            if (Voice_mode == true)
            {
                switch (wire-1)
                {
                    case 1:
                        // Select_color(2) in voice mode lands here, giving dark green and
                        // returning 1; Select_color(7) reaches case 6, the same color returning 0.
                        myPenMulti = new Pen(Color.DarkGreen, 4);
                        solid = 1;
                        break;
                    case 2:
                        myPenMulti = new Pen(Color.Orange, 4);
                        solid = 1;
                        break;
                    case 3:
                        myPenMulti = new Pen(Color.Blue, 4);
                        solid = 0;
                        break;
                    case 4:
                        myPenMulti = new Pen(Color.Blue, 4);
                        solid = 1;
                        break;
                    case 5:
                        myPenMulti = new Pen(Color.Orange, 4);
                        solid = 0;
                        break;
                    case 6:
                        myPenMulti = new Pen(Color.DarkGreen, 4);
                        solid = 0;
                        break;
                }
            }
            else
            {
                switch (wire)
                {
                    // Wire_Type swaps orange and dark green for wires 1, 2, 3 and 6, while wires 4
                    // and 5 are always blue and 7 and 8 always brown. With Wire_Type false,
                    // Select_color(3) gives orange and returns 1.
                    case 1:
                        if (Wire_Type == true)
                            myPenMulti = new Pen(Color.Orange, 4);
                        else
                            myPenMulti = new Pen(Color.DarkGreen, 4);
                        solid = 1;
                        break;
                    case 2:
                        if (Wire_Type == true)
                            myPenMulti = new Pen(Color.Orange, 4);
                        else
                            myPenMulti = new Pen(Color.DarkGreen, 4);
                        solid = 0;
                        break;
                    case 3:
                        if (Wire_Type == true)
                            myPenMulti = new Pen(Color.DarkGreen, 4);
                        else
                            myPenMulti = new Pen(Color.Orange, 4);
                        solid = 1;
                        break;
                    case 4:
                        myPenMulti = new Pen(Color.Blue, 4);
                        solid = 0;
                        break;
                    case 5:
                        myPenMulti = new Pen(Color.Blue, 4);
                        solid = 1;
                        break;
                    case 6:
                        if (Wire_Type == true)
                            myPenMulti = new Pen(Color.DarkGreen, 4);
                        else
                            myPenMulti = new Pen(Color.Orange, 4);
                        solid = 0;
                        break;
                    case 7:
                        myPenMulti = new Pen(Color.Brown, 4);
                        solid = 1;
                        break;
                    case 8:
                        myPenMulti = new Pen(Color.Brown, 4);
                        solid = 0;
                        break;
                }
            }
            // If no case matched, this sets caps on whatever pen myPenMulti already held, and the
            // method returns 0; a pen that a case replaced is released.
            if (myPenMulti != previousPen)
                previousPen.Dispose();
            myPenMulti.EndCap = LineCap.Round;
            myPenMulti.StartCap = LineCap.Round;
            return solid;
        }
        /// <summary>
        /// Fills myRectangle with white and then draws the BatteryLevel1 image, so the fill does
        /// not wipe that image.
        /// </summary>
        private void Clear_Screen(ref Graphics graphicsObj)
        {

            graphicsObj.FillRectangle(myBrushWhite, myRectangle);
            graphicsObj.DrawImageUnscaledAndClipped(BatteryLevel1, BatteryLevel1Rectangle);
        }
        /// <summary>
        /// Whitens only MidRectangle and leaves everything outside it; unlike Clear_Screen, it
        /// draws no image afterward.
        /// </summary>
        private void clear_middle_screen(ref Graphics graphicsObj)
        {

            graphicsObj.FillRectangle(myBrushWhite, MidRectangle);

        }
    }
}
