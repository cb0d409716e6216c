/*
 * Drives the program's main window from tests. One static STA thread runs a Windows Forms message
 * loop, and every read or change of a control goes to it through OnUi, which blocks the test
 * thread and rethrows any error there. Each Bench makes its own temporary directory, starts socat
 * to join two raw ptys linked inside it, runs a Chip on one end when asked and points the form's
 * port box at the other end. A background thread answers each message box with Answer and records
 * its text in Prompts. Dispose must run to stop that thread, close the form, end socat and remove
 * the directory; the helpers at the end write Intel HEX files into that directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ChipStandIn;
using GARLATIX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARLATIX.Tests
{
    /// <summary>
    /// The program's window on a UI thread, joined to the stand-in chip over a socat pty pair,
    /// with the user's side of dialogs and message boxes.
    /// </summary>
    public sealed class Bench : IDisposable
    {
        /// <summary>
        /// Shared by every Bench in the run; parallel test runs are turned off for the assembly, so
        /// only one test's form uses it at a time.
        /// </summary>
        static readonly SynchronizationContext Ui = StartUiThread();
        /// <summary>
        /// Five directories up from the test binaries; the command-line tests append the build path
        /// of GARLATIX.exe to it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public readonly MainForm Form;
        /// <summary>
        /// Unique per Bench; it holds both pty links and every hex file a test writes, and Dispose
        /// deletes it whole.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "garlatix-" + Guid.NewGuid().ToString("N"));
        public readonly string Port;
        /// <summary>Texts of the message boxes seen, and the answer each one gets.</summary>
        public readonly List<string> Prompts = new List<string>();
        /// <summary>
        /// Read afresh for each message box, so a test can change it between runs.
        /// </summary>
        public DialogResult Answer = DialogResult.OK;
        readonly Process socat;
        FileStream chipStream;
        /// <summary>
        /// Written by Dispose on the test thread and polled by the answering thread, hence
        /// volatile.
        /// </summary>
        volatile bool disposed;

        /// <param name="chip">false: nothing answers on the port</param>
        public Bench(bool chip = true, bool protectedChip = false, string part = "HC32L176KATA")
        {
            Directory.CreateDirectory(Dir);
            Port = Path.Combine(Dir, "port");
            string chipEnd = Path.Combine(Dir, "chip");
            // Two raw ptys with echo off, so bytes pass unchanged both ways and nothing is echoed
            // back; link= puts a symlink to each into Dir.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + chipEnd)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // The links appear only once socat is running; this waits up to 5 seconds and throws
            // TimeoutException otherwise.
            Until(() => File.Exists(Port) && File.Exists(chipEnd), 5000);
            // With chip false this end is never opened, so whatever the program writes to Port
            // gets no answer.
            if (chip)
            {
                chipStream = new FileStream(chipEnd, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                Chip device = new Chip(protectedChip, part);
                // A background thread, so it cannot keep the test process alive once the tests
                // end.
                new Thread(() => device.Run(chipStream)) { IsBackground = true }.Start();
            }
            Form = OnUi(() =>
            {
                MainForm form = new MainForm(new string[0]);
                form.Show();
                form.ComboBox_COM.Text = Port;
                return form;
            });
            new Thread(AnswerMessageBoxes) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            disposed = true;
            OnUi(() => { Form.Close(); return 0; });
            if (!socat.HasExited)
                socat.Kill();
            socat.WaitForExit();
            if (chipStream != null)
                chipStream.Dispose();
            Directory.Delete(Dir, true);
        }

        /// <summary>
        /// Creates one STA thread whose message loop lasts for the life of the process, and returns
        /// the synchronization context bound to it.
        /// </summary>
        static SynchronizationContext StartUiThread()
        {
            SynchronizationContext context = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                // A WindowsFormsSynchronizationContext belongs to the thread that creates it, so
                // it must be made here and not on the caller's thread.
                context = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(context);
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Blocks until the new thread has stored context, so the value returned is never null.
            ready.WaitOne();
            return context;
        }

        /// <summary>
        /// Runs f on the UI thread and waits for it; an exception thrown there, including a failed
        /// xUnit assertion, comes back on the calling thread wrapped, with the original as
        /// InnerException.
        /// </summary>
        public static T OnUi<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            Ui.Send(_ => { try { result = f(); } catch (Exception e) { error = e; } }, null);
            if (error != null)
                throw new Exception("on the UI thread: " + error.Message, error);
            return result;
        }

        public static void OnUi(Action a)
        {
            OnUi(() => { a(); return 0; });
        }

        /// <summary>
        /// Polls every 50 ms, and a condition already true returns at once. Example: with ms =
        /// 5000, a condition that never holds is checked about 100 times before TimeoutException.
        /// </summary>
        public static void Until(Func<bool> condition, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms)
                    throw new TimeoutException();
                Thread.Sleep(50);
            }
        }

        public string Log
        {
            get { return OnUi(() => Form.richTextBox_Info.Text); }
        }

        /// <summary>Raises a control's Click event the way a mouse click does.</summary>
        public static void Click(Control control)
        {
            // OnClick is protected, so it is reached by reflection; it raises Click on any
            // control, such as a radio button or a picture box, and the caller must already be on
            // the UI thread.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Types a key into a control; true when the control's filter lets it through.</summary>
        public static bool Key(Control control, char key)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(key);
            // The handlers run synchronously on the UI thread, so Handled is final when it is read
            // below.
            OnUi(() => typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e }));
            return !e.Handled;
        }

        public void Select(string mcuName)
        {
            OnUi(() => Form.ComboBox_TargetMCU.SelectedItem = mcuName);
        }

        /// <summary>Clicks the hex-file picture box and picks the file in the dialog.</summary>
        public void OpenHex(string path)
        {
            // The click opens a modal file dialog, so it is posted, not sent: a blocking call
            // would return only after the dialog closed, leaving nothing to answer it.
            Ui.Post(_ => Click(Form.PictureBox_hexFile), null);
            FileDialog(Form.OpenFileDialog_ISP, path);
            // An empty round trip through the UI thread; it returns only after work queued ahead
            // of it, including the rest of the click handler, has run.
            OnUi(() => 0);
        }

        /// <summary>Answers the file dialog once it shows: the path, or Cancel for null.</summary>
        public void FileDialog(FileDialog dialog, string path)
        {
            Form form = (Form)Field(dialog, "form");
            // Polled through OnUi, which still gets through while the dialog's modal loop runs;
            // the dialog has up to 60 seconds to appear.
            Until(() => OnUi(() => form.Visible), 60000);
            OnUi(() =>
            {
                if (path == null)
                {
                    ((Button)Field(dialog, "cancelButton")).PerformClick();
                    return;
                }
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
                ((Button)Field(dialog, "openSaveButton")).PerformClick();
            });
            Until(() => OnUi(() => !form.Visible), 5000);
        }

        /// <summary>A private field of the runtime's own dialog classes.</summary>
        public static object Field(object o, string name)
        {
            // Starts at the object's own type and walks up, since the field may be declared on a
            // base class.
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(o);
            }
        }

        /// <summary>Clicks a button and waits until the run it starts has ended.</summary>
        public string Run(Button button)
        {
            OnUi(() => button.PerformClick());
            // The end of a run is read from Button_Download being enabled; if it is still enabled
            // when PerformClick returns, this returns at once.
            Until(() => OnUi(() => Form.Button_Download.Enabled), 120000);
            return Log;
        }

        /// <summary>Ticks auto numbering, fills its four fields and clicks Open.</summary>
        public void AutoNumber(string address, string start, string length, string interval)
        {
            OnUi(() =>
            {
                Form.CheckBox_AutoNumber.Checked = true;
                Form.TextBox_NumberAddress.Text = address;
                Form.TextBox_StartNumber.Text = start;
                Form.TextBox_Length.Text = length;
                Form.TextBox_Interval.Text = interval;
                Form.Button_OpenClose.PerformClick();
            });
        }

        public string Download()
        {
            return Run(Form.Button_Download);
        }

        /// <summary>Uploads and saves to path (null: cancels the save dialog).</summary>
        public string Upload(string path)
        {
            OnUi(() => Form.Button_Upload.PerformClick());
            FileDialog(Form.SaveFileDialog_ISP, path);
            Until(() => OnUi(() => Form.Button_Download.Enabled), 10000);
            return Log;
        }

        public bool Failed
        {
            // Any background other than white counts as a failed run.
            get { return OnUi(() => Form.richTextBox_Info.BackColor != System.Drawing.Color.White); }
        }

        /// <summary>
        /// Runs on its own background thread until Dispose: every 50 ms it looks for a visible
        /// message box, records its text and clicks the button Answer selects.
        /// </summary>
        void AnswerMessageBoxes()
        {
            while (!disposed)
            {
                Thread.Sleep(50);
                Form box;
                try
                {
                    // OpenForms is read from this thread while the UI thread may add or remove
                    // forms; the enumeration then throws InvalidOperationException and the pass is
                    // simply tried again.
                    box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (box == null)
                    continue;
                // Locked because this thread adds to Prompts while the test thread reads it.
                lock (Prompts)
                    Prompts.Add((string)Field(box, "msgbox_text"));
                // A box without the answer's button gets its first button.
                Button[] buttons = ((Button[])Field(box, "buttons")).Where(b => b != null).ToArray();
                Button answer = buttons.FirstOrDefault(b => b.DialogResult == Answer) ?? buttons[0];
                box.Invoke(new Action(answer.PerformClick));
                // Waits for the box to close, so the next pass does not record and answer the same
                // box twice.
                Until(() => OnUi(() => !box.Visible), 5000);
            }
        }

        #region Intel HEX files for the tests
        public static string Record(int type, uint address, params byte[] data)
        {
            // Byte count, the low 16 bits of address big-endian, then the type; higher address
            // bits need a type 04 or 02 record, and data longer than 255 bytes does not fit the
            // count byte.
            List<byte> record = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            record.AddRange(data);
            // The checksum is the two's complement of the low byte of the sum. Example: Record(1,
            // 0) sums to 0x01, so the checksum is 0xFF and the line reads :00000001FF.
            record.Add((byte)-record.Sum(b => b));
            return ":" + string.Concat(record.Select(b => b.ToString("X2")));
        }

        /// <summary>Data records of 16 bytes, with a type 04 record where the upper address changes.</summary>
        public static string Segment(uint address, byte[] data)
        {
            StringBuilder text = new StringBuilder(Record(4, 0, (byte)(address >> 24), (byte)(address >> 16)) + "\n");
            for (int i = 0; i < data.Length; i += 16)
            {
                uint a = address + (uint)i;
                // A further 04 record comes only where a line starts exactly on a 64 KiB boundary.
                // Example: 32 bytes at 0x1FFF0 give a second line at 0x20000, preceded by a record
                // for 0x0002 and written at offset 0.
                if ((a & 0xFFFF) == 0 && i > 0)
                    text.Append(Record(4, 0, (byte)(a >> 24), (byte)(a >> 16)) + "\n");
                text.Append(Record(0, a, data.Skip(i).Take(16).ToArray()) + "\n");
            }
            return text.ToString();
        }

        public string HexFile(string name, params string[] parts)
        {
            string path = Path.Combine(Dir, name);
            // Lines are joined by newlines and end with the end-of-file record; when nothing is
            // passed, the file holds only that record, and an empty string leaves a blank line.
            File.WriteAllText(path, string.Join("\n", parts) + "\n" + Record(1, 0) + "\n");
            return path;
        }

        public static byte[] Data(int length, int seed)
        {
            byte[] data = new byte[length];
            // A seeded Random gives the same bytes on every run, so tests can rebuild expected
            // data and sums.
            new Random(seed).NextBytes(data);
            return data;
        }
        #endregion
    }
}
