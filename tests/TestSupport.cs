using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeltaTix.Tests
{
    /// <summary>
    /// Test plumbing: a settings folder of the tests' own, private members reached by name, and
    /// modal dialogs answered from a timer that runs inside their message loop.
    /// </summary>
    internal static class TestSupport
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "peltatix-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Points the settings at the tests' own folder when the test assembly loads, before any
        /// test runs. UserSettings takes its folder once, from LocalApplicationData, which under
        /// Mono follows XDG_DATA_HOME, and Mono may set that class up as soon as it compiles a test.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseOwnSettingsFolder()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        // A timer ticks in the message loop of the thread that made it.
        [ThreadStatic]
        private static System.Windows.Forms.Timer watchdog;

        // Counts the tests started, so that an answer a test left waiting is dropped in the next.
        private static int test;

        public static string SettingsFile => Path.Combine(Home, "PeltaTix", "PeltaTix.json");

        public static string FirmwareFolder => Path.Combine(AppContext.BaseDirectory, "Firmware");

        /// <summary>
        /// Each test starts here. A dialog that no test answers would stop the run: one that is
        /// still open a whole tick after it was first seen is closed, and the test then fails on
        /// what the dialog did not do.
        /// </summary>
        public static void StartWatchdog()
        {
            test++;
            if (watchdog != null)
                return;
            var seen = new List<Form>();
            watchdog = new System.Windows.Forms.Timer { Interval = 30000 };
            watchdog.Tick += (sender, e) =>
            {
                var modal = Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList();
                foreach (var open in modal.Intersect(seen))
                {
                    Console.WriteLine("Unanswered dialog closed: " + open.Text);
                    open.DialogResult = DialogResult.Cancel;
                }
                seen = modal;
            };
            watchdog.Start();
        }

        /// <summary>
        /// Opens the main window as Program does, from no settings file (or the one the test
        /// wrote) and simulated devices in their starting state.
        /// </summary>
        public static Form1 StartForm1(bool keepSettings = false)
        {
            if (!keepSettings && File.Exists(SettingsFile))
                File.Delete(SettingsFile);
            if (!keepSettings)
                Branelor.Usb.SimulatedDevice.Reset();
            StartWatchdog();
            var form = new Form1();
            form.FirmwarePath = FirmwareFolder;
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Selects the simulated STG by name and clicks Connect.
        /// </summary>
        public static void Connect(Form1 form, string deviceName)
        {
            var devices = Get<ComboBox>(form, "cbDeviceList");
            devices.SelectedItem = devices.Items.Cast<Branelor.Usb.CBranelorUsbListEntryNet>().First(e => e.DeviceName == deviceName);
            Get<Button>(form, "btnConnect").PerformClick();
            Application.DoEvents();
        }

        public static void Click(object form, string name)
        {
            var item = Get<object>(form, name);
            if (item is ToolStripItem menuItem)
                menuItem.PerformClick();
            else
                ((Button)item).PerformClick();
            Application.DoEvents();
        }

        public static string TempFile(string name)
        {
            var folder = Path.Combine(Home, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        private static MemberInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            for (; type != null; type = type.BaseType)
            {
                var member = (MemberInfo)type.GetField(name, flags) ?? type.GetProperty(name, flags);
                if (member != null)
                    return member;
            }
            throw new MissingMemberException(name);
        }

        public static T Get<T>(object target, string name)
        {
            var member = Find(target.GetType(), name);
            return (T)(member is FieldInfo field ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target));
        }

        public static void Set(object target, string name, object value)
        {
            var member = Find(target.GetType(), name);
            if (member is FieldInfo field)
                field.SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException!;
            }
        }

        /// <summary>
        /// Answers the next visible form that matches, as soon as it shows, within this test.
        /// </summary>
        public static void Answer<TForm>(Action<TForm> answer, Func<TForm, bool> match = null) where TForm : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            var owner = test;
            timer.Tick += (sender, e) =>
            {
                var form = owner != test ? null : Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null && owner == test)
                    return;
                timer.Stop();
                timer.Dispose();
                if (form != null)
                    answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box with the result, handing its text to the test.
        /// </summary>
        public static void AnswerMessageBox(DialogResult result, Action<string> text = null)
        {
            Answer<Form>(form =>
            {
                // Mono draws the message itself: it is kept in the field msgbox_text, not in a control.
                text?.Invoke(string.Join("\n", new[] { form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string }.Where(m => m != null).Concat(Texts(form))));
                form.DialogResult = result;
            }, form => form.GetType().Name.Contains("MessageBox"));
        }

        /// <summary>
        /// Answers the next open or save file dialog with the path, as a user types it.
        /// </summary>
        public static void AnswerFileDialog(string path)
        {
            Answer<Form>(form =>
            {
                form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
                form.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }, form => form.GetType().Name == "DialogForm");
        }

        public static IEnumerable<string> Texts(Control control)
        {
            yield return control.Text;
            foreach (Control child in control.Controls)
                foreach (var text in Texts(child))
                    yield return text;
        }

        /// <summary>
        /// Lets the message loop run until the condition holds or the time is up.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
