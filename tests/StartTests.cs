/*
 * Checks the window as it first appears with no tester attached, the language menu and its saved
 * setting, and the F12 debug console. Each test starts a fresh window with default settings. The
 * language test closes and restarts the window to see what the settings carry over.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CableProwler.Tests
{
    public class StartTests : WindowTest
    {
        [Fact]
        public void StartsOnTheHomeScreenAndPollsForTheTester()
        {
            Start();
            Ui.Run(() =>
            {
                Assert.Equal("Cable Tester not Found", form.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
                Assert.Equal(0, form.Get<ushort>("Data_modes"));
                var poll = form.Get<Timer>("m_checkDevicesTimer");
                Assert.True(poll.Enabled);
                // With nothing attached, the window keeps polling for the tester every 2.5
                // seconds.
                Assert.Equal(2500, poll.Interval);
                Assert.Equal(2, form.Get<MenuStrip>("menuStrip1").Items.Count);
                Assert.True(form.Get<GroupBox>("groupBox1").Visible && form.Get<GroupBox>("groupBox3").Visible);
                // The home screen's soft-key bar is painted across the bottom of the screen.
                Panel screen = form.Get<Panel>("panel1");
                var capture = new Bitmap(320, 240);
                // DrawToBitmap renders the panel off-screen, so the pixel check does not depend on
                // what else is on the display.
                screen.DrawToBitmap(capture, new Rectangle(0, 0, 320, 240));
                Assert.Equal(ColorTranslator.FromHtml("#36578c").ToArgb(), capture.GetPixel(60, 230).ToArgb());
            });
        }

        [Fact]
        public void LanguageMenuRelabelsTheWindowAndIsKeptForTheNextStart()
        {
            Start();
            Ui.Run(() => form.Press("deutschToolStripMenuItem"));
            Ui.Run(() =>
            {
                Assert.Equal("Testname:", form.Get<Label>("label3").Text);
                form.Press("aboutToolStripMenuItem");
            });
            // Choosing Deutsch stores language 3 in the settings, which the next start reads back.
            Assert.Equal(3, Properties.Settings.Default.Language);
            // The about box is a message box, so its text is recorded in Ui.Messages.
            Assert.Equal("KabelTester -Controller\r\nVersion 1.0.0.0", Ui.Messages.Single());
            Close();

            Start();
            Ui.Run(() =>
            {
                Assert.Equal("Datei", form.Get<ToolStripMenuItem>("fileToolStripMenuItem").Text);
                Assert.Equal("KabelTester nicht gefunden", form.Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
            });
        }

        [Fact]
        public void F12OpensTheDebugConsole()
        {
            Start();
            TextWriter before = Console.Out;
            Ui.Run(() => form.Call("OnKeyUp", new KeyEventArgs(Keys.F12)));
            Assert.True(form.Get<bool>("m_consoleVisible"));
            // Opening the console replaces Console.Out with another writer.
            Assert.NotSame(before, Console.Out);
        }
    }
}
