/*
 * Checks the main window before any download. It covers the chip list and its default, the port
 * list kept current, what each chip selection shows, the auto-number fields and key filters, the
 * language switch, the layout of the duplex and protection options, dev-mode frame logging and the
 * disorder boxes. Most tests use a Bench without a chip; one starts the program by itself under
 * mono to see how it starts with no serial port at all.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace GARLATIX.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The target list's items, in the order the combo box holds them.
        /// </summary>
        static readonly string[] Chips =
        {
            "HC32L15xxA", "HC32L15xx8", "HC32F146xA/HC32M140xA", "HC32F146x8/HC32M140x8", "HC32L110x4xx", "HC32L110x6xx",
            "HC32L13xx8", "HC32F460xExx", "HC32D391", "HC32xx7xxAxx", "HC32x19xxCxx", "HC32F120", "HC32M120", "HC32F4A0",
        };

        [Fact]
        public void WindowOpensWithItsChipsAndKeepsThePortChoiceAcrossRefreshes()
        {
            // Two names made under /dev for this test, which needs the right to write there.
            string[] links = { "/dev/ttyUSB97", "/dev/ttyUSB98" };
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                Assert.Equal("GARLATIX V2.07", Bench.OnUi(() => form.Text));
                Assert.Equal(Chips, Bench.OnUi(() => form.ComboBox_TargetMCU.Items.Cast<string>().ToArray()));
                Assert.Equal("HC32L15xxA", Bench.OnUi(() => form.ComboBox_TargetMCU.Text));
                try
                {
                    // Copying /dev/null makes ordinary empty files with these names.
                    foreach (string link in links)
                        File.Copy("/dev/null", link);
                    // The form refreshes its port list with no action from the test; this waits up
                    // to 5 seconds for it to match SerialPort.GetPortNames.
                    Bench.Until(() => Bench.OnUi(() => form.ComboBox_COM.Items.Count) == SerialPort.GetPortNames().Length, 5000);
                    Assert.Equal(SerialPort.GetPortNames().OrderBy(p => p), Bench.OnUi(() => form.ComboBox_COM.Items.Cast<string>().OrderBy(p => p)));
                    Bench.OnUi(() => form.ComboBox_COM.SelectedItem = links[1]);
                    // Gives the refresh time to run again; the chosen port must still be the box's
                    // text afterwards.
                    Thread.Sleep(2500);
                    Assert.Equal(links[1], Bench.OnUi(() => form.ComboBox_COM.Text));
                }
                finally
                {
                    // Removed even when an assert fails, so no stray names stay in /dev.
                    foreach (string link in links)
                        File.Delete(link);
                }
                // Once removed, the name must leave the list within 5 seconds.
                Bench.Until(() => !Bench.OnUi(() => form.ComboBox_COM.Items.Contains(links[1])), 5000);
            }
        }

        [Fact]
        public async Task WithNoSerialPortTheLogSaysSoAndTheProgramKeepsRunning()
        {
            // The program runs in a mount namespace whose /dev holds no tty devices.
            string exe = Path.Combine(Bench.Root, "src/bin/Debug/net48/GARLATIX.exe");
            // The script mounts a tmpfs, bind-mounts null, zero, random, urandom, pts and shm into
            // it and binds it over /dev; set -e stops at the first mount that fails.
            string script = "set -e; d=$(mktemp -d); mount -t tmpfs none $d; " +
                "for n in null zero random urandom; do touch $d/$n; mount --bind /dev/$n $d/$n; done; " +
                "mkdir $d/pts $d/shm; mount --bind /dev/pts $d/pts; mount --bind /dev/shm $d/shm; mount --bind $d /dev; " +
                "exec mono \"" + exe + "\" log";
            // unshare -m keeps these mounts in a new mount namespace, apart from the rest of the
            // system; mounting there needs the usual privileges.
            ProcessStartInfo start = new ProcessStartInfo("unshare", "-m sh -c '" + script + "'") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process program = Process.Start(start))
            {
                Task<string> line = program.StandardOutput.ReadLineAsync();
                // Task.WhenAny against a 30-second delay serves as a timeout: Assert.Same fails if
                // the delay finishes first.
                Assert.Same(line, await Task.WhenAny(line, Task.Delay(30000)));
                Assert.Equal("没有串口! 请给本计算机安装一个串口！", await line);
                // After 1.5 seconds the program must still be running, and the test then kills it.
                Thread.Sleep(1500);
                Assert.False(program.HasExited);
                program.Kill();
            }
        }

        [Fact]
        public void ChoosingAChipShowsItsSettingsAndOptions()
        {
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                // Auto numbering is ticked first, so the asserts can see that choosing a chip
                // clears it.
                Bench.OnUi(() => form.CheckBox_AutoNumber.Checked = true);
                bench.Select("HC32F460xExx");
                Assert.Equal(new[] { "00000000", "8192", "64", "512KB" }, Bench.OnUi(() => new[] { form.TextBox_StartAddress.Text, form.TextBox_PageSize.Text, form.TextBox_PageCount.Text, form.TextBox_FlashSize.Text }));
                Assert.Equal(new[] { "8000000", "16000000", "20000000" }, Bench.OnUi(() => form.ComboBox_Frequency.Items.Cast<string>().ToArray()));
                Assert.StartsWith("ISP连接", bench.Log);
                Assert.False(Bench.OnUi(() => form.CheckBox_AutoNumber.Checked));
                // The seven flags come in the order Visible lists them.
                Assert.Equal(new[] { true, false, true, true, true, false, false }, Visible(form));

                bench.Select("HC32L15xx8");
                Assert.Equal(new[] { "128", "64KB", "4000000" }, Bench.OnUi(() => new[] { form.TextBox_PageCount.Text, form.TextBox_FlashSize.Text, form.ComboBox_Frequency.Text }));
                Assert.Equal(new[] { false, true, false, false, false, false, false }, Visible(form));
                bench.Select("HC32M120");
                Assert.Equal(new[] { true, false, true, true, false, false, true }, Visible(form));
                bench.Select("HC32F4A0");
                Assert.Equal(new[] { true, false, true, true, false, true, false }, Visible(form));
            }
        }

        /// <summary>label_ComFreq, Label_Frequency, Encrypt2, password, disorder, Encrypt3, duplex.</summary>
        static bool[] Visible(MainForm form)
        {
            return Bench.OnUi(() => new[] { form.label_ComFreq.Visible, form.Label_Frequency.Visible, form.CheckBox_Encrypt2.Visible,
                form.TextBox_Password.Visible, form.CheckBox_Disorder.Visible, form.checkBox_Encrypt3.Visible, form.Panel_Duplex.Visible });
        }

        [Fact]
        public void AutoNumberingIsCheckedWhenOpenedAndUnlockedWhenClosed()
        {
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                bench.Select("HC32L110x6xx");
                Bench.OnUi(() => form.CheckBox_AutoNumber.Checked = true);
                Assert.True(Bench.OnUi(() => form.TextBox_NumberAddress.Enabled && form.TextBox_StartNumber.Enabled && form.TextBox_Length.Enabled && form.TextBox_Interval.Enabled && form.Button_OpenClose.Enabled));
                // An empty start number, an over-long length and address 0x7FFD each give an error
                // and the button keeps its open caption; 0x7FFC with the same length is accepted
                // below.
                bench.AutoNumber("7F00", "", "3", "1");
                Assert.EndsWith("错误: 参数不能为空，请填写", bench.Log);
                bench.AutoNumber("7F00", "1", "99999999999", "1");
                Assert.EndsWith("错误: 参数格式错误，请重新填写", bench.Log);
                bench.AutoNumber("7FFD", "1", "3", "1");
                Assert.EndsWith("错误: 参数格式错误，请重新填写", bench.Log);
                Assert.Equal("启用", Bench.OnUi(() => form.Button_OpenClose.Text));

                bench.AutoNumber("7FFC", "120", "3", "1");
                // Once open, the start number shows as current, the button turns to its close
                // caption and the address box locks; another click unlocks it.
                Assert.Equal(new object[] { "120", "关闭", false }, Bench.OnUi(() => new object[] { form.Label_CurrentNumbers.Text, form.Button_OpenClose.Text, form.TextBox_NumberAddress.Enabled }));
                Bench.OnUi(() => form.Button_OpenClose.PerformClick());
                Assert.Equal(new object[] { "启用", true }, Bench.OnUi(() => new object[] { form.Button_OpenClose.Text, form.TextBox_NumberAddress.Enabled }));

                // The space is dropped first; the address box lets hex digits and backspace
                // through and blocks G.
                Assert.Equal(new[] { true, true, true, false, true }, "0aF G\b".Where(c => c != ' ').Select(c => Bench.Key(form.TextBox_NumberAddress, c)));
                // The interval box takes decimal digits and backspace only, so A is blocked.
                Assert.Equal(new[] { true, false, true }, "9A\b".Select(c => Bench.Key(form.TextBox_Interval, c)));
            }
        }

        [Fact]
        public void TheLanguageMenuSwitchesTheCaptions()
        {
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                Bench.OnUi(() => form.EnglishToolStripMenuItem.PerformClick());
                // Captions switch to English, and the English item is ticked while the Chinese one
                // is not.
                Assert.Equal(new object[] { "Download", "Upload", "Open", "Language", true, false }, Captions(form));
                bench.AutoNumber("0", "1", "1", "1");
                // Open auto numbering shows the English close caption, and after switching back
                // the button keeps that state in Chinese.
                Assert.Equal("Close", Bench.OnUi(() => form.Button_OpenClose.Text));
                Bench.OnUi(() => form.ChineseToolStripMenuItem.PerformClick());
                Assert.Equal(new object[] { "下载", "上传", "关闭", "语言", false, true }, Captions(form));
            }
        }

        [Fact]
        public void DuplexAndProtectionOptionsShowWholeInBothLanguages()
        {
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                foreach (ToolStripMenuItem language in new[] { form.EnglishToolStripMenuItem, form.ChineseToolStripMenuItem })
                {
                    // Each pass switches the language before selecting the chips, so the layout is
                    // checked in both.
                    Bench.OnUi(() => language.PerformClick());
                    bench.Select("HC32F120");
                    AssertWhole(form.RadioButton_HalfDuplex, form.RadioButton_FullDuplex, form.RadioButton_ChipErase, form.RadioButton_PageErase);
                    // The duplex radio buttons exclude each other: a click on one clears the
                    // other.
                    Bench.OnUi(() => Bench.Click(form.RadioButton_HalfDuplex));
                    Assert.False(Bench.OnUi(() => form.RadioButton_FullDuplex.Checked));
                    Bench.OnUi(() => Bench.Click(form.RadioButton_FullDuplex));
                    Assert.False(Bench.OnUi(() => form.RadioButton_HalfDuplex.Checked));
                    bench.Select("HC32F4A0");
                    AssertWhole(form.CheckBox_Encrypt, form.CheckBox_Encrypt2, form.checkBox_Encrypt3);
                }
            }
        }

        /// <summary>Each control is wide enough for its caption, and a click on its circle or box reaches it.</summary>
        static void AssertWhole(params Control[] controls)
        {
            Bench.OnUi(() =>
            {
                foreach (Control c in controls)
                {
                    // PreferredSize is the width the caption needs; the control must be at least
                    // that wide and stay inside its parent's client area.
                    Assert.True(c.PreferredSize.Width <= c.Width && c.Right <= c.Parent.ClientSize.Width, c.Name);
                    // Hit-tests 6 pixels in from the left edge at mid-height, where the circle or
                    // box sits, so no sibling may lie over it.
                    Assert.Same(c, c.Parent.GetChildAtPoint(new System.Drawing.Point(c.Left + 6, c.Top + c.Height / 2)));
                }
            });
        }

        static object[] Captions(MainForm form)
        {
            return Bench.OnUi(() => new object[] { form.Button_Download.Text, form.Button_Upload.Text, form.Button_OpenClose.Text,
                form.ToolStripMenuItem_Language.Text, form.EnglishToolStripMenuItem.Checked, form.ChineseToolStripMenuItem.Checked });
        }

        [Fact]
        public void DevModeLogsTheRawFrames()
        {
            using (Bench bench = new Bench())
            {
                bench.Select("HC32L110x4xx");
                // Turns dev mode on; raw frames then appear in the log after |:--> and |:<--.
                Bench.OnUi(() => bench.Form.DevModeToolStripMenuItem.PerformClick());
                string log = bench.Download();
                Assert.Contains("|:-->18", log);
                Assert.Contains("|:<--11", log);
                // A second click turns dev mode off, and once the log is cleared the next run logs
                // no raw frame.
                Bench.OnUi(() => bench.Form.DevModeToolStripMenuItem.PerformClick());
                Bench.OnUi(() => bench.Form.richTextBox_Info.Clear());
                Assert.DoesNotContain("|:-->", bench.Download());
            }
        }

        [Fact]
        public void DisorderBoxesAndTheirValueFollowEachOther()
        {
            using (Bench bench = new Bench(chip: false))
            {
                MainForm form = bench.Form;
                bench.Select("HC32D391");
                // cb1 to cb14, found by name anywhere in the form.
                CheckBox[] boxes = Bench.OnUi(() => Enumerable.Range(1, 14).Select(n => (CheckBox)form.Controls.Find("cb" + n, true)[0]).ToArray());
                Assert.DoesNotContain(Bench.OnUi(() => boxes.Select(b => b.Enabled).ToArray()), e => e);
                Bench.OnUi(() => form.CheckBox_Disorder.Checked = true);
                Assert.True(Bench.OnUi(() => boxes.All(b => b.Enabled) && form.TextBox_Disorder.Enabled));
                Bench.OnUi(() => { boxes[0].Checked = true; boxes[13].Checked = true; });
                // Box n stands for bit n: cb1 is 0x0002 and cb14 is 0x4000, together 4002.
                Assert.Equal("4002", Bench.OnUi(() => form.TextBox_Disorder.Text));
                Bench.OnUi(() => form.TextBox_Disorder.Text = "0006");
                // 0006 sets bits 1 and 2, so cb1 and cb2 are ticked while cb3 and cb14 are
                // cleared.
                Assert.Equal(new[] { true, true, false, false }, Bench.OnUi(() => boxes.Take(3).Concat(boxes.Skip(13)).Select(b => b.Checked).ToArray()));
                Bench.OnUi(() => form.CheckBox_Disorder.Checked = false);
                // Unticking Disorder disables every box and clears it.
                Assert.True(Bench.OnUi(() => boxes.All(b => !b.Enabled && !b.Checked)));
            }
        }
    }
}
