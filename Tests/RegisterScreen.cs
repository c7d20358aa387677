using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using CalvaVo.FieldSoftware.LCDEncoder;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.Presenter;
using CalvaVo.FieldSoftware.LCDRegister.View;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using Xunit;
using Xunit.Sdk;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// The LCD Register program's forms run on their own STA thread with their message loop, as a
    /// user sees them: buttons are clicked on that thread, their handlers run on the program's
    /// worker thread, and message boxes are read and answered. Every wait is bounded.
    /// </summary>
    public sealed class RegisterScreen : IDisposable
    {
        private const int Timeout = 20000;

        // The view event each button raises on the worker thread.
        private static readonly Dictionary<string, string> Events = new Dictionary<string, string>
        {
            { "btnRead", "Read" }, { "btnApply", "Program" }, { "btnClearTotal", "Clear" },
            { "btnAlarms", "ViewAlarms" }, { "btnClearAalrm", "ClearAlarm" },
        };

        private readonly Thread thread;
        private Exception failure;

        private RegisterScreen(Action run)
        {
            thread = new Thread(() =>
            {
                try { run(); }
                catch (Exception x) { failure = x; }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            var earlier = Forms();
            thread.Start();
            Main = WaitFor(() => Forms().OfType<MainForm>().FirstOrDefault(form => form.Visible && !earlier.Contains(form)), "the main form");
        }

        public MainForm Main { get; private set; }

        /// <summary>The program as it starts: its own Main, splash and container.</summary>
        public static RegisterScreen StartProgram()
        {
            return new RegisterScreen(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, null));
        }

        /// <summary>The main form and its presenter built as the program builds them, on the register.</summary>
        public static RegisterScreen Open(MemoryRegister register)
        {
            return new RegisterScreen(() =>
            {
                ProgrammingParameters parameters;
                using (var reader = new StreamReader("ProgrammingParameters.xml"))
                {
                    parameters = (ProgrammingParameters)new XmlSerializer(typeof(ProgrammingParameters)).Deserialize(reader);
                }

                Func<ILCDEncoderCommunications> communications = register.Open;
                using (var presenter = new MainFormPresenter(new MainForm(), parameters, communications, new SettingsFormViewModel(),
                    new SplashViewModel(), () => new AlarmFormPresenter(new AlarmForm(), communications)))
                {
                    presenter.Display(new LaunchApplication("tester"));
                }
            });
        }

        public T On<T>(Func<T> action)
        {
            var call = ((Control)Main).BeginInvoke(action);
            if (!call.AsyncWaitHandle.WaitOne(Timeout))
            {
                throw new XunitException("the program's window did not answer");
            }

            return (T)((Control)Main).EndInvoke(call);
        }

        public void On(Action action)
        {
            On<object>(() => { action(); return null; });
        }

        public T Find<T>(string name, Form form = null) where T : Control
        {
            return On(() => (form ?? Main).Controls.Find(name, true).OfType<T>().Single());
        }

        public bool Enabled(string name, Form form = null)
        {
            var control = Find<Control>(name, form);
            return On(() => control.Enabled);
        }

        public string Text(string name)
        {
            var control = Find<Control>(name);
            return On(() => control.Text);
        }

        public string[] Items(string name)
        {
            var combo = Find<ComboBox>(name);
            return On(() => combo.Items.Cast<object>().Select(combo.GetItemText).ToArray());
        }

        public string Selected(string name)
        {
            var combo = Find<ComboBox>(name);
            return On(() => combo.GetItemText(combo.SelectedItem));
        }

        /// <summary>The leading characters of a rich text box that are underlined.</summary>
        public string Underlined(string name)
        {
            var box = Find<RichTextBox>(name);
            return On(() => new string(box.Text.TakeWhile((item, index) =>
            {
                box.Select(index, 1);
                return box.SelectionFont.Underline;
            }).ToArray()));
        }

        /// <summary>The data members of the checked check boxes on the form, sorted.</summary>
        public string[] Checked(Form form)
        {
            return On(() => Descendants(form).OfType<CheckBox>().Where(box => box.Checked)
                .Select(box => box.DataBindings["Checked"].BindingMemberInfo.BindingField).OrderBy(item => item).ToArray());
        }

        /// <summary>Picks the item shown with the text (null: the first), as a user commits a choice.</summary>
        public void Choose(string name, string text)
        {
            var combo = Find<ComboBox>(name);
            On(() =>
            {
                var index = text == null ? 0 : combo.Items.Cast<object>().Select(combo.GetItemText).ToList().IndexOf(text);
                Assert.True(index >= 0, text + " is not offered in " + name);
                combo.SelectedIndex = index;
                try
                {
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
                }
                catch (TargetInvocationException x)
                {
                    throw new XunitException("choosing " + text + " in " + name + " threw " + x.InnerException);
                }
            });
        }

        /// <summary>
        /// Clicks the button, which must be enabled; the action returned waits until the handler
        /// has ended and fails at once on a message box left unanswered.
        /// </summary>
        public Action Press(string name, Form form = null)
        {
            form = form ?? Main;
            var button = Find<Button>(name, form);
            var raised = form.GetType().GetEvent(Events[name]);
            var done = new ManualResetEventSlim();
            EventHandler after = (sender, e) => done.Set();
            On(() =>
            {
                Assert.True(button.Enabled, name + " is disabled");
                // Added after the presenter's handler, so it runs when that one has returned.
                raised.AddEventHandler(form, after);
                button.PerformClick();
            });
            return () =>
            {
                for (var waited = 0; !done.Wait(20); waited += 20)
                {
                    var box = Forms().FirstOrDefault(IsMessageBox);
                    if (box != null || waited > Timeout)
                    {
                        throw new XunitException(box == null ? name + " did not end" : "unexpected message " + Answer(DialogResult.Cancel));
                    }
                }

                On(() => raised.RemoveEventHandler(form, after));
            };
        }

        /// <summary>Waits for a message box, answers it and returns "caption: message".</summary>
        public string Answer(DialogResult result)
        {
            var box = WaitFor(() => Forms().FirstOrDefault(IsMessageBox), "a message box");
            return On(() =>
            {
                // Mono's message box keeps its text in this field.
                var message = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                var text = box.Text + ": " + (message == null ? null : message.GetValue(box));
                box.DialogResult = result;
                return text;
            });
        }

        public T Await<T>() where T : Form
        {
            return WaitFor(() => Forms().OfType<T>().FirstOrDefault(form => form.Visible), typeof(T).Name);
        }

        /// <summary>Closes the main form as the user does; the program must end.</summary>
        public void Close()
        {
            On(() => Main.Close());
            if (!thread.Join(Timeout))
            {
                throw new XunitException("the program did not end when its window was closed");
            }
        }

        public void Dispose()
        {
            // Answers the dialogs still open and closes the forms; a form that will not close has
            // its thread's message loop ended.
            for (var round = 0; round < 100 && thread.IsAlive; round++)
            {
                var force = round > 5;
                try
                {
                    Main.BeginInvoke((Action)(() =>
                    {
                        foreach (var form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                        {
                            if (form.Modal) form.DialogResult = DialogResult.Cancel;
                            else if (force) Application.ExitThread();
                            else form.Close();
                        }
                    }));
                }
                catch (InvalidOperationException)
                {
                }

                thread.Join(100);
            }

            if (thread.IsAlive)
            {
                throw new XunitException("the program's forms would not close");
            }

            if (failure != null)
            {
                throw new XunitException("the program failed: " + failure);
            }
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        private Form[] Forms()
        {
            if (Main != null)
            {
                return On(() => Application.OpenForms.Cast<Form>().ToArray());
            }

            // Before the main form is known the list is read from this thread; a change under way
            // is read again on the next round.
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return new Form[0]; }
        }

        private T WaitFor<T>(Func<T> probe, string what) where T : class
        {
            for (var waited = 0; waited < Timeout; waited += 20)
            {
                if (failure != null || !thread.IsAlive)
                {
                    throw new XunitException("the program ended while waiting for " + what + ": " + failure);
                }

                var found = probe();
                if (found != null)
                {
                    return found;
                }

                Thread.Sleep(20);
            }

            throw new XunitException("timed out waiting for " + what);
        }
    }

    /// <summary>
    /// An LCD register played in memory with real state, as the stand-in device plays it: a read
    /// answers the stored block, a write stores it and answers success, and a silent register
    /// answers nothing. Its blocks are those of stubs/register.json that the program reads: serial
    /// 123456789, version 14, encoder 4-20, the shipped meter and model, unit Gallon, billing 1000,
    /// 9 dials, reading 1234.56, no-usage and leak alarms.
    /// </summary>
    public sealed class MemoryRegister
    {
        public MemoryRegister()
        {
            Blocks = new Dictionary<byte, string>
            {
                { 1, "0000604523010000 0000000000000000" },
                { 2, "40 8967452301 0000005634120000 0C 18 0000 0E 07" },
                { 3, "00001000 00001000 0005 04 04 04 04 0A 18 000000A900000000 000401 02" },
                { 5, "E803 FA00 FA00 0700 00 02 3C 28" },
                { 6, "00100000 CC0C 3333 D703 B0FF1D00 0400 0A00 0200" },
            }.ToDictionary(item => item.Key, item => LCDEncoderTests.Hex(item.Value));
            Written = new List<byte>();
        }

        public Dictionary<byte, byte[]> Blocks { get; private set; }

        /// <summary>The blocks written, in order.</summary>
        public List<byte> Written { get; private set; }

        public bool Silent { get; set; }

        public ILCDEncoderCommunications Open()
        {
            return new LCDEncoderCommunications(new MemoryLink(0x28, Answer));
        }

        private byte[] Answer(byte type, byte[] payload)
        {
            if (Silent)
            {
                return null;
            }

            if (type > 0x10)
            {
                return new[] { (byte)(type - 0x10) }.Concat(Blocks[(byte)(type - 0x10)]).ToArray();
            }

            Blocks[type] = payload;
            Written.Add(type);
            return new byte[] { 0x00, 0x06 };
        }
    }

    /// <summary>
    /// The program's working folder for the form tests: a new folder holding the shipped
    /// ProgrammingParameters.xml, where the program also writes its log, and a new per-user
    /// settings folder (Mono takes the application data folder from XDG_CONFIG_HOME).
    /// </summary>
    public sealed class ProgramFolder : IDisposable
    {
        private readonly string previousFolder = Environment.CurrentDirectory;
        private readonly string previousSettings = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public ProgramFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "lcdregister-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProgrammingParameters.xml"), Path.Combine(Folder, "ProgrammingParameters.xml"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "settings"));
            Environment.CurrentDirectory = Folder;
        }

        public string Folder { get; private set; }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousFolder;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousSettings);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>The form tests share one folder and run one at a time.</summary>
    [CollectionDefinition("Forms")]
    public class FormsCollection : ICollectionFixture<ProgramFolder>
    {
    }
}
