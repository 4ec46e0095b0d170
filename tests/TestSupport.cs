/*
 * Supplies the harness that the window tests share. Ui owns one background STA thread running a
 * message loop. It marshals each test action onto that thread with Invoke, rethrows the action's
 * exception on the test thread, and answers modal dialogs from a timer on the same thread. Private
 * reaches MainForm's private members by reflection. WindowTest resets the environment, settings
 * and files before each test and starts and closes the window through Ui.Run. Ui is static, and
 * the tests share environment variables and settings, so parallel runs are turned off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CableProwler;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CableProwler.Tests
{
    /// <summary>
    /// Runs the window on one UI thread and answers its modal dialogs, so no test waits on one:
    /// a message box gets the button named Answer, a file dialog gets FileName (or Cancel).
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Holds every dialog answered, in order: a file dialog's title or a message box's text.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        public static string Answer = "Yes";
        public static string FileName;
        /// <summary>
        /// A control created on the UI thread, used to Invoke work onto that thread.
        /// </summary>
        static Control invoker;
        /// <summary>
        /// Records when each open file dialog was first seen, so a dialog is answered only after it
        /// has been open for 1.5 seconds.
        /// </summary>
        static readonly Dictionary<Form, DateTime> opened = new Dictionary<Form, DateTime>();

        static void Started()
        {
            // The thread is started once and then shared by every test.
            if (invoker != null) return;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                // Exceptions from event handlers are not caught by the Windows Forms
                // thread-exception handler, so they reach Run's catch instead of an error dialog.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                invoker = new Control();
                invoker.CreateControl();
                // Timer ticks are also dispatched inside a modal dialog's own message loop, so
                // dialogs get answered while the code that opened them waits.
                var answering = new System.Windows.Forms.Timer { Interval = 50 };
                answering.Tick += delegate { AnswerDialogs(); };
                answering.Start();
                // Set only after invoker exists, so Started never returns before Invoke can be
                // used.
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread, it does not keep the test process alive once the tests end.
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        static void AnswerDialogs()
        {
            // ToArray takes a snapshot first, because clicking a button closes the dialog and
            // changes OpenForms.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                var buttons = dialog.Controls.OfType<Button>().ToList();
                // A file dialog is recognised by its editable combo box, which is the file name
                // field.
                ComboBox name = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name != null)
                {
                    // Mono's file dialog deadlocks when closed while it still makes thumbnails.
                    if (!opened.ContainsKey(dialog)) opened[dialog] = DateTime.Now;
                    if (DateTime.Now - opened[dialog] < TimeSpan.FromSeconds(1.5)) continue;
                    opened.Remove(dialog);
                    Messages.Add(dialog.Text);
                    if (FileName != null) name.Text = FileName;
                    // With no FileName set the dialog is cancelled; otherwise whichever of Save or
                    // Open it has is clicked.
                    buttons.First(b => FileName == null ? b.Text == "Cancel" : b.Text == "Save" || b.Text == "Open").PerformClick();
                    continue;
                }
                // The message text is read from the dialog's private msgbox_text field when that
                // field exists; otherwise the dialog's title is recorded.
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(text != null ? (string)text.GetValue(dialog) : dialog.Text);
                (buttons.FirstOrDefault(b => b.Text == Answer) ?? buttons.First()).PerformClick();
            }
        }

        public static void Run(Action action)
        {
            Started();
            Exception error = null;
            invoker.Invoke((MethodInvoker)delegate
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            // Capture keeps the original stack trace, so a failed assertion inside the action
            // reports where it failed.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Run(() => { result = function(); });
            return result;
        }

        [DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11.so.6")]
        static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Gives the window the keyboard focus, as a window manager does when the user clicks it
        /// (Xvfb runs none; SendKeys goes to the focused window).
        /// </summary>
        public static void Focus(Form window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(display, window.Handle, 1, IntPtr.Zero);
            XCloseDisplay(display);
        }

        /// <summary>On the UI thread: handles events until the condition holds.</summary>
        public static void Pump(Func<bool> until, int milliseconds = 10000)
        {
            var clock = Stopwatch.StartNew();
            // The loop ends silently on timeout, and the callers assert afterwards.
            while (!until() && clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>Reaches MainForm's private members, as its own handlers do.</summary>
    static class Private
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Get<T>(this object target, string name)
        {
            FieldInfo field = target.GetType().GetField(name, Any);
            // A field wins over a property of the same name. A name that is neither makes
            // GetProperty return null, and the call throws a NullReferenceException.
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Any).GetValue(target));
        }

        public static void Set(this object target, string name, object value)
        {
            target.GetType().GetField(name, Any).SetValue(target, value);
        }

        public static object Call(this object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        /// <summary>Clicks a button or menu item of the form.</summary>
        public static void Press(this MainForm form, string name)
        {
            object item = form.Get<object>(name);
            // Anything that is not a Button must be a ToolStripItem, or the cast throws.
            if (item is Button) ((Button)item).PerformClick();
            else ((ToolStripItem)item).PerformClick();
        }

        public static void Select(this MainForm form, params int[] indexes)
        {
            ListBox list = form.Get<ListBox>("FileSelectValue");
            // The old selection is cleared first, so the given indexes end up as the only ones
            // selected.
            list.ClearSelected();
            foreach (int index in indexes) list.SetSelected(index, true);
        }

        public static string[] Listed(this MainForm form)
        {
            return form.Get<ListBox>("FileSelectValue").Items.Cast<string>().ToArray();
        }
    }

    /// <summary>
    /// Each test starts the window from the build folder with no tester, no saved list, default
    /// settings and no dialog answers, and closes it at the end.
    /// </summary>
    public abstract class WindowTest : IDisposable
    {
        protected static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        protected static readonly string SavedList = Path.Combine(Folder, "TestResults.dat");
        protected readonly string Temp = Path.Combine(Path.GetTempPath(), "prowler-test-" + Guid.NewGuid().ToString("N"));
        protected MainForm form;

        protected WindowTest()
        {
            Directory.CreateDirectory(Temp);
            // Relative paths then resolve in the build folder, where SavedList also lies.
            Directory.SetCurrentDirectory(Folder);
            File.Delete(SavedList);
            foreach (string name in new[] { "TESTER_MEMORY", "TESTER_TYPE", "TESTER_MODE" })
                Environment.SetEnvironmentVariable(name, null);
            CableProwler.Properties.Settings.Default.Reset();
            Ui.Messages.Clear();
            Ui.Answer = "Yes";
            Ui.FileName = null;
        }

        protected MainForm Start()
        {
            form = Ui.Run(() =>
            {
                var window = new MainForm();
                window.Show();
                // DoEvents lets the window finish showing before it is given the focus.
                Application.DoEvents();
                Ui.Focus(window);
                return window;
            });
            return form;
        }

        /// <summary>Closes the window as the user does; it saves a changed list then.</summary>
        protected void Close()
        {
            Ui.Run(() => form.Close());
            form = null;
        }

        public virtual void Dispose()
        {
            // Closes a window the test left open, so the next test starts without one.
            if (form != null) Close();
            File.Delete(SavedList);
            CableProwler.Properties.Settings.Default.Reset();
            Directory.Delete(Temp, true);
        }
    }
}
