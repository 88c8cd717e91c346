/*
 * Runs every test body in turn on one background STA thread, and holds a queue of dialog answers
 * that a 50 ms WinForms timer hands out while the test is blocked in a modal dialog. A test queues
 * answers with Answer and its helpers before the click that shows the dialogs. Tick matches each
 * answer to the topmost visible modal form, in queue order. Run collects handler failures, a
 * dialog left open too long and any unused answers, and turns them into test failures on the
 * calling thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LorsaRio;
using LorsaRio.DatabaseModel;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GardeLia.Tests
{
    // Runs each screen test on one UI thread and answers the modal dialogs from a WinForms timer, in order.
    static class Ui
    {
        /// <summary>
        /// Test bodies for the UI thread, which takes them one at a time.
        /// </summary>
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        /// <summary>
        /// Expected dialogs, each a form type with its handler. Only the head is ever matched, so a
        /// dialog of another type makes the queue wait rather than skip ahead.
        /// </summary>
        static readonly Queue<KeyValuePair<Type, Action<Form>>> answers = new Queue<KeyValuePair<Type, Action<Form>>>();
        /// <summary>
        /// The text of each answered dialog, in order: the message box text or the form caption.
        /// Tests check it for Error, and it is listed when a dialog is left open.
        /// </summary>
        public static readonly List<string> Seen = new List<string>();
        /// <summary>
        /// Time since the test started or since the last answer; past 20 seconds, the visible
        /// dialog is closed as stuck.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch idle = new System.Diagnostics.Stopwatch();
        static string stuck;
        /// <summary>
        /// The first exception thrown by a handler. In Run it is chosen over the test's own
        /// exception, because a failed handler closes its dialog and the test can then fail as a
        /// result.
        /// </summary>
        static Exception failure;
        /// <summary>
        /// Dialogs already given their answer but still visible, so later ticks do not hand them
        /// the next answer.
        /// </summary>
        static readonly List<Form> answered = new List<Form>();

        static Ui()
        {
            Program.RegisterFonts();
            // Mono's settings provider reads the entry assembly's .config, and xunit's domain has none: the
            // program's connection string comes from the test's copy of App.config, as the program reads it
            System.Configuration.ApplicationSettingsBase settings = (System.Configuration.ApplicationSettingsBase)typeof(frmMain).Assembly
                .GetType("LorsaRio.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["SimplePOSConnectionString"] = System.Configuration.ConfigurationManager.ConnectionStrings["LorsaRio.Properties.Settings.SimplePOSConnectionString"].ConnectionString;
            // The thread is STA, as WinForms dialogs need, and a background thread, so it does not
            // keep the test process alive.
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // State is reset on the UI thread, so each test starts with no leftover answers, seen
            // texts or failure.
            work.Add(() =>
            {
                answers.Clear();
                answered.Clear();
                Seen.Clear();
                stuck = null;
                failure = null;
                idle.Restart();
                // The timer ticks on the UI thread, also while a modal dialog runs its own message
                // loop, which is how answers reach dialogs the test is blocked on.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) => Tick();
                timer.Start();
                try { test(); }
                catch (Exception ex) { error = ex; }
                error = failure ?? error;
                timer.Dispose();
                // Forms left open are disposed, so the next test finds only its own forms in
                // OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Dispose();
                done.Set();
            });
            done.WaitOne();
            // A stuck dialog is reported first, then the error is rethrown with its original
            // stack, then any answer that no dialog used fails the test.
            Assert.True(stuck == null, stuck);
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            Assert.Empty(answers);
        }

        static void Tick()
        {
            // Forms closed since they were answered are dropped, so answered holds only dialogs
            // still on screen.
            answered.RemoveAll(f => !f.Visible);
            // The last visible modal form in OpenForms is taken as the topmost, so a dialog opened
            // from another dialog is answered before its parent.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (dialog == null)
                return;
            // Message boxes that keep their text in a private msgbox_text field are recorded by
            // that text, and other dialogs by their caption.
            FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            string seen = text != null ? (string)text.GetValue(dialog) : dialog.Text;
            // This check comes before the queue check, so even a dialog with no answer queued is
            // closed after 20 idle seconds.
            if (idle.Elapsed.TotalSeconds > 20)
            {
                stuck = "left open: " + seen + " after " + string.Join(" | ", Seen);
                dialog.Close();
                return;
            }
            // With nothing queued, or with this dialog already answered and not yet closed, the
            // tick does nothing.
            if (answers.Count == 0 || answered.Contains(dialog))
                return;
            if (answers.Peek().Key.IsInstanceOfType(dialog))
            {
                Action<Form> answer = answers.Dequeue().Value;
                answered.Add(dialog);
                Seen.Add(seen);
                idle.Restart();
                // BeginInvoke runs the handler after this tick has returned. A handler that throws
                // records the first failure and closes its dialog, so the test can go on.
                dialog.BeginInvoke((Action)(() =>
                {
                    try { answer(dialog); }
                    catch (Exception ex) { failure = failure ?? ex; dialog.Close(); }
                }));
            }
        }

        // Answers the next dialog with the handler when it is of type T (a screen dialog), or any dialog when T is Form.
        public static void Answer<T>(Action<T> handler) where T : Form
        {
            // The handler is wrapped to take any Form and cast it back to T; Tick checks the type
            // before calling it.
            answers.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), form => handler((T)form)));
        }

        // Presses the button with this text in the next dialog (a MessageBox: "Yes", "No", "OK").
        public static void Press(string button)
        {
            // Mnemonic ampersands are removed, so "&Yes" matches Yes.
            Answer<Form>(form => Find<Button>(form, b => b.Text.Replace("&", "") == button).PerformClick());
        }

        // Types into the next InputBox and presses OK.
        public static void Input(string value)
        {
            // The first text box found depth first gets the value.
            Answer<Form>(form => { Find<TextBox>(form, t => true).Text = value; Find<Button>(form, b => b.Text == "OK").PerformClick(); });
        }

        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            // Depth first: each child is tested before its own children are searched, and the
            // result is null when nothing matches.
            foreach (Control control in parent.Controls)
            {
                if (control is T found && match(found))
                    return found;
                T inner = Find(control, match);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public static T Field<T>(object owner, string name)
        {
            // Fields are looked up by name on the runtime type, public or not. An unknown name
            // fails with a null reference, because GetField returns null.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Click(object owner, string button)
        {
            Field<Button>(owner, button).PerformClick();
        }

        public static void Set(Form form, string box, string text)
        {
            Field<TextBox>(form, box).Text = text;
        }

        public static string Get(Form form, string box)
        {
            return Field<Control>(form, box).Text;
        }

        // Raises a control's event as a key, mouse or click of the user would: OnKeyDown, OnMouseClick, ...
        public static void Raise(Control control, string method, EventArgs e)
        {
            // The protected On methods are looked up on Control, and invoking them runs the
            // override of the actual control.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        // Picks a line of the next frmSearchResult and presses OK
        public static void Choose(int index)
        {
            Answer<frmSearchResult>(list => { list.lsbList.SelectedIndex = index; Find<Button>(list, b => b.Text == "OK").PerformClick(); });
        }

        // Adds a product on the Stock screen of the menu, answering its ADD question
        public static void AddStock(frmMain menu, string code, string desp, string barcode, string price)
        {
            frmStock stock = Open<frmStock>(menu.btnStock);
            Set(stock, "txtProductCode", code);
            Set(stock, "txtDescription", desp);
            Set(stock, "txtBarCode", barcode);
            Set(stock, "txtSellingPrice", price);
            Set(stock, "txtBuyingPrice", "1.00");
            Set(stock, "txtTotalQty", "10");
            // Yes answers the ADD question and OK answers the message that follows; both are
            // queued before btnOK.
            Press("Yes");
            Press("OK");
            Click(stock, "btnOK");
            stock.Close();
        }

        // Answers a check out on the output given: Create, the cash tendered, Done; the print questions follow
        public static void PayCash(frmCashier cashier, string output, string cash)
        {
            // Queues Yes, then the cash typed into frmCashInput with its OK, then the OK after it,
            // in that order.
            Field<RadioButton>(cashier, output).Checked = true;
            Press("Yes");
            Answer<frmCashInput>(input => { Field<TextBox>(input, "txtCash").Text = cash; Click(input, "btnOK"); });
            Press("OK");
        }

        // A fresh data folder named in Setting.ini, and the main menu started on it, as the program starts.
        public static frmMain Start(string username = "tester", bool reset = true)
        {
            // Every start gets its own temporary folder, so tests do not share data.
            string folder = Path.Combine(Path.GetTempPath(), "gardelia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            frmSetting_Preset setting = new frmSetting_Preset(AppDomain.CurrentDomain.BaseDirectory);
            // Setting.ini in the test's base folder is rewritten to point at the new folder before
            // frmMain is created.
            setting.Update(new DataSetting { Datapath = folder, PreviousDatapath = "Default", Currency = "R" });
            frmMain menu = new frmMain();
            menu.Show();
            menu.txtUsername.Text = username;
            menu.txtPassword.Text = "secret";
            // The reset asks Yes and then shows OK, so both answers are queued before the click.
            if (reset)
            {
                Press("Yes");
                Press("OK");
                menu.btnReset.PerformClick();
            }
            return menu;
        }

        public static T Open<T>(Button button) where T : Form
        {
            button.PerformClick();
            // Last picks the form the click just opened, even when earlier forms of the same type
            // are still open.
            return Application.OpenForms.OfType<T>().Last();
        }
    }
}
