/*
 * Holds the state that the chip steps share with the window and runs one chip step sequence at a
 * time on a background thread. That state covers serial flags, the RamCode bytes, the decoded hex
 * segments and the auto-number fields. The constructor registers the form in MainForm1 and builds
 * the chip list into the target combo box. The Download and Upload buttons only raise events
 * carrying SelectedMCU, so the handlers decide what runs; they are expected to call RunSequence,
 * which snapshots the settings on the UI thread and does the serial work on a worker. With at
 * least three command-line arguments, Shown fills in the settings and starts a download, and the
 * form closes after the run. The file also keeps the disorder text box in step with checkboxes
 * cb1..cb14 and switches captions between Chinese and English.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TargetFile_SegProcess;

namespace GARLATIX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// 当前的主窗体，芯片类和各步骤通过它访问窗体
        /// </summary>
        public static MainForm MainForm1;
        /// <summary>
        /// Command-line arguments. MainForm_Shown uses the first three, and RunSequence closes the
        /// form after any run whenever at least one argument was given.
        /// </summary>
        public string[] args;
        public bool DevMode = false;
        public bool SerialRecieveFlag = false;
        /// <summary>
        /// Set from the System.Timers.Timer callback on a pool thread and read by the worker
        /// thread, hence volatile. Nothing in this file clears it, so the waiting code has to reset
        /// it before restarting SerialTimer.
        /// </summary>
        public volatile bool SerialTimeOutFlag = false;
        public byte[] ReceiveData = new byte[1];
        public bool Encrypted = false;
        /// <summary>
        /// Filled by RunSequence with the bytes of the selected chip's RamCode file just before the
        /// sequence runs.
        /// </summary>
        public byte[] BinData;
        public SegsInfo segsInfo = new SegsInfo();
        public FileProcesser file_processer = new FileProcesser();
        public List<MCU> MCUList = new List<MCU>();
        public MCU SelectedMCU;
        public string Version;
        /// <summary>
        /// Bootloader的初始波特率
        /// </summary>
        public int Frequency;
        /// <summary>
        /// 晶振频率(HC32L15/F14)或通信时钟(其他芯片)，单位Hz，传给RamCode
        /// </summary>
        public uint Crystal;
        /// <summary>
        /// PPS之后的波特率
        /// </summary>
        public int BaudRate = 230400;
        public uint NumberAdderss, StartNumber, NumberLength, NumberInterval, CurrentNumber, HistoryNumber;
        public bool[] AutoNumIn = new bool[4];
        public ushort high2BytesDealed = 0;
        /// <summary>
        /// 串口接收超时定时器，到时置位SerialTimeOutFlag
        /// </summary>
        public System.Timers.Timer SerialTimer = new System.Timers.Timer();
        /// <summary>
        /// Raised by Button_Download_Click, both from the button and from the command-line path in
        /// MainForm_Shown; with no subscriber a click does nothing.
        /// </summary>
        public event EventHandler<MCUEventArgs> DownloadEvent;
        public event EventHandler<MCUEventArgs> UploadEvent;
        /// <summary>
        /// Backing value, so the getter never touches the ProgressBar control from a worker thread.
        /// </summary>
        private int progressBarValue = 0;
        /// <summary>
        /// True only while TextBox_Disorder_TextChanged is writing the checkboxes, so
        /// cb_CheckedChanged does not rebuild the text from half-updated boxes.
        /// </summary>
        private bool disorderUpdating = false;

        public MainForm(string[] args)
        {
            // Controls must exist before anything below touches them, and MainForm1 is set before
            // MCUInit so code run from there can already reach the form.
            InitializeComponent();
            MainForm1 = this;
            this.args = args;
            // Fires once per Start; the handler only raises SerialTimeOutFlag.
            SerialTimer.AutoReset = false;
            SerialTimer.Elapsed += (sender, e) => SerialTimeOutFlag = true;
            MCUInit();
            // Version is read after MCUInit, so it appears in the title only if it has been set by
            // then; a null Version leaves just "GARLATIX ".
            Text = "GARLATIX " + Version;
            ComboBox_TargetMCU.Items.AddRange(MCUList.Select(mcu => mcu.MCUName).ToArray());
            // Throws if MCUList is empty, because index 0 must exist.
            ComboBox_TargetMCU.SelectedIndex = 0;
        }

        /// <summary>
        /// 进度(0-100)，可在任何线程设置
        /// </summary>
        public int ProgressBarvalue
        {
            get { return progressBarValue; }
            set
            {
                // The field is updated at once, but the control update is only queued, so the
                // setter returns without waiting for the UI thread. A value outside the bar's
                // range makes that queued assignment throw on the UI thread.
                progressBarValue = value;
                ProgressBar_ISP.BeginInvoke(new Action(() => ProgressBar_ISP.Value = value));
            }
        }

        /// <summary>
        /// 在界面线程上显示消息框：Mono下工作线程里的消息框会让界面线程的绘制卡住
        /// </summary>
        public DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Invoke blocks the calling worker until the user closes the box, then passes the
            // button that was pressed back to it.
            return (DialogResult)Invoke(new Func<DialogResult>(() => MessageBox.Show(this, text, caption, buttons, icon)));
        }

        public void Delay(int ms)
        {
            // Blocks the calling thread; called on the UI thread it freezes the window for that
            // time.
            Thread.Sleep(ms);
        }

        /// <summary>
        /// 在窗体上显示运行失败(日志变为红底)，下一次运行时清除
        /// </summary>
        public void RunErrorDisplay()
        {
            // Queued with BeginInvoke so workers can call it; RunSequence resets the colour to
            // white when the next run starts.
            richTextBox_Info.BeginInvoke(new Action(() => richTextBox_Info.BackColor = Color.MistyRose));
        }

        /// <summary>
        /// 只显示所选芯片系列用到的选项
        /// </summary>
        public void ViewSet(MCU mcu)
        {
            // Families are picked by exact chip name, and any other name hides all of these
            // options. For example, "HC32F4A0" shows the read-protect-2, password and
            // write-protect controls but no disorder or duplex panels.
            bool m010 = mcu.MCUName == "HC32F460xExx" || mcu.MCUName == "HC32D391";
            bool m012 = mcu.MCUName == "HC32F120" || mcu.MCUName == "HC32M120";
            bool m020 = mcu.MCUName == "HC32F4A0";
            CheckBox_Encrypt2.Visible = m010 || m012 || m020;
            label_Password.Visible = m010 || m012 || m020;
            TextBox_Password.Visible = m010 || m012 || m020;
            checkBox_Encrypt3.Visible = m020;
            CheckBox_Disorder.Visible = m010;
            TextBox_Disorder.Visible = m010;
            Panel_Disorder.Visible = m010;
            Panel_Duplex.Visible = m012;
        }

        /// <summary>
        /// 在工作线程中运行芯片的步骤：打开串口、读取RamCode，结束时关闭串口
        /// </summary>
        public void RunSequence(Func<byte> sequence)
        {
            // All control values are read here on the UI thread before the worker starts, and the
            // port name is captured in a local. A non-numeric crystal text makes Convert.ToUInt32
            // throw here, before the buttons are disabled, so that exception reaches the caller
            // and not the worker.
            string port = ComboBox_COM.Text;
            Crystal = Convert.ToUInt32(ComboBox_Frequency.Text);
            // Every run opens the port at the chip's bootloader baud rate, whatever BaudRate
            // holds.
            Frequency = SelectedMCU.BootloaderBaudrate;
            Encrypted = false;
            richTextBox_Info.BackColor = Color.White;
            // Disabled so a second run cannot overlap this one; they are re-enabled in the queued
            // action at the end of the worker.
            Button_Download.Enabled = false;
            Button_Upload.Enabled = false;
            ProgressBarvalue = 0;
            new Thread(() =>
            {
                try
                {
                    SerialPort_Communiction.PortName = port;
                    SerialPort_Communiction.BaudRate = Frequency;
                    SerialPort_Communiction.Open();
                    // The RamCode path is relative to the program directory. A missing file throws
                    // after the port is open, lands in the catch, and the port is still closed
                    // below.
                    BinData = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SelectedMCU.RamCodeBinFile));
                    // The byte the sequence returns is ignored; failures are reported only by
                    // exceptions.
                    sequence();
                }
                catch (Exception ex)
                {
                    // Any failure, including a port that cannot be opened, is logged in red and
                    // turns the log background red.
                    LogInfo(ex.Message, InfoColor.Red);
                    RunErrorDisplay();
                }
                // Reached after both success and a caught failure, so the port is free for the
                // next run.
                SerialPort_Communiction.Close();
                // The bar is set to 100 whether or not the run succeeded.
                ProgressBarvalue = 100;
                // Button states and Close must run on the UI thread, so they are queued from the
                // worker.
                BeginInvoke(new Action(() =>
                {
                    Button_Download.Enabled = true;
                    Button_Upload.Enabled = true;
                    //命令行运行时，结束后关闭窗体
                    if (args.Length > 0)
                        Close();
                }));
            }) { IsBackground = true }.Start();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            UpdateSerialPort();
            Timer_SerialPort.Start();
        }

        private void Timer_SerialPort_Tick(object sender, EventArgs e)
        {
            UpdateSerialPort();
        }

        /// <summary>
        /// 命令行：GARLATIX.exe 串口 芯片型号 Hex文件，用窗体的默认选项下载
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // With fewer than three arguments the form stays interactive. Even a single argument
            // still makes RunSequence close the form after the first run.
            if (args.Length < 3)
                return;
            ComboBox_COM.Text = args[0];
            TextBox_HexFile.Text = args[2];
            // Items.Contains compares the exact string, so the chip name must match a list entry
            // character for character.
            if (!ComboBox_TargetMCU.Items.Contains(args[1]))
            {
                LogInfo("请选择正确的目标MCU!", InfoColor.Red);
                // Closing is queued rather than done directly inside the Shown handler.
                BeginInvoke(new Action(Close));
                return;
            }
            ComboBox_TargetMCU.SelectedItem = args[1];
            // The download starts only when DecodeHexFile returns 0; any other result closes the
            // form without a run.
            if (DecodeHexFile() != 0)
                BeginInvoke(new Action(Close));
            else
                Button_Download_Click(sender, e);
        }

        private void Button_Download_Click(object sender, EventArgs e)
        {
            // Also called directly from MainForm_Shown, and with no subscriber nothing happens.
            if (DownloadEvent != null)
                DownloadEvent(this, new MCUEventArgs() { TargetMCU = SelectedMCU });
        }

        private void Button_Upload_Click(object sender, EventArgs e)
        {
            if (UploadEvent != null)
                UploadEvent(this, new MCUEventArgs() { TargetMCU = SelectedMCU });
        }

        private void DevModeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            DevMode = DevModeToolStripMenuItem.Checked;
        }

        #region 乱序页设置
        /// <summary>
        /// TextBox_Disorder中的乱序页设置(十六进制)，只取cb1..cb14对应的第1-14位，空白或无效时为0
        /// </summary>
        public uint DisorderValue()
        {
            // When parsing fails, value is left at 0. HexNumber accepts no "0x" prefix, so "0x10"
            // also gives 0.
            uint value;
            uint.TryParse(TextBox_Disorder.Text, NumberStyles.HexNumber, null, out value);
            // The mask keeps bits 1..14 only. For example, "FFFF" gives 0x7FFE and "0001" gives 0.
            return value & 0x7FFE;
        }

        private void CheckBox_Disorder_CheckedChanged(object sender, EventArgs e)
        {
            // The text box is editable only while disorder is checked.
            Flash_DisorderEnabled(CheckBox_Disorder.Checked);
            TextBox_Disorder.Enabled = CheckBox_Disorder.Checked;
            if (!CheckBox_Disorder.Checked)
                Flash_DisorderChecked(false);
        }

        /// <summary>
        /// cbn对应乱序页设置的第n位
        /// </summary>
        private void cb_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes made by TextBox_Disorder_TextChanged itself.
            if (disorderUpdating)
                return;
            uint value = 0;
            // Rebuilds the value from all fourteen boxes; First throws if a box named cbn is
            // missing. For example, cb1 and cb3 checked gives 0b1010, written as "000A".
            for (int n = 1; n < 15; n++)
            {
                if (((CheckBox)this.Controls.Find("cb" + n.ToString(), true).First()).Checked)
                    value |= 1u << n;
            }
            // Setting Text raises TextBox_Disorder_TextChanged, which writes the same bits back to
            // the boxes under the guard.
            TextBox_Disorder.Text = value.ToString("X4");
        }

        private void TextBox_Disorder_TextChanged(object sender, EventArgs e)
        {
            uint value = DisorderValue();
            // Each Checked assignment raises cb_CheckedChanged, which returns early while this
            // flag is set. For example, typing "6" checks cb1 and cb2 and clears the rest.
            disorderUpdating = true;
            for (int n = 1; n < 15; n++)
            {
                ((CheckBox)this.Controls.Find("cb" + n.ToString(), true).First()).Checked = ((value >> n) & 1) != 0;
            }
            disorderUpdating = false;
        }
        #endregion

        #region 语言切换
        private void ChineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetLanguage(1);
        }

        private void EnglishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetLanguage(2);
        }

        /// <summary>
        /// 控件名、中文、英文
        /// </summary>
        private static readonly string[,] Captions =
        {
            { "ToolStripMenuItem_Language", "语言", "Language" },
            { "DevModeToolStripMenuItem", "开发模式", "DevMode" },
            { "GroupBox_Setting", "设置", "Settings" },
            { "label_Port", "串口", "Port" },
            { "label_TargetMCU", "目标芯片", "Target MCU" },
            { "Label_Frequency", "晶振频率(Hz)", "Crystal (Hz)" },
            { "label_ComFreq", "通信时钟(Hz)", "Clock (Hz)" },
            { "RadioButton_HalfDuplex", "半双工", "Half duplex" },
            { "RadioButton_FullDuplex", "全双工", "Full duplex" },
            { "label_StartAddress", "起始地址", "Start address" },
            { "label_FlashSize", "Flash大小", "Flash size" },
            { "label_PageSize", "页大小", "Page size" },
            { "label_PageCount", "页数", "Page count" },
            { "GroupBox_HexFile", "Hex文件", "Hex file" },
            { "GroupBox_Option", "操作", "Operations" },
            { "CheckBox_Erase", "擦除", "Erase" },
            { "RadioButton_ChipErase", "全片擦除", "Chip erase" },
            { "RadioButton_PageErase", "页擦除", "Page erase" },
            { "CheckBox_BlankCheck", "空白检查", "Blank check" },
            { "CheckBox_Program", "编程", "Program" },
            { "CheckBox_Verify", "校验", "Verify" },
            { "GroupBox_Protect", "加密", "Protection" },
            { "CheckBox_Encrypt", "加密", "Encrypt" },
            { "CheckBox_Encrypt2", "读保护2", "Read protect 2" },
            { "checkBox_Encrypt3", "写保护", "Write protect" },
            { "label_Password", "密码", "Password" },
            { "CheckBox_Disorder", "乱序", "Disorder" },
            { "GroupBox_AutoNumber", "自动编号", "Auto number" },
            { "CheckBox_AutoNumber", "自动编号", "Auto number" },
            { "label_NumberAddress", "地址(Hex)", "Address (hex)" },
            { "label_StartNumber", "起始编号", "Start" },
            { "label_Length", "数量", "Length" },
            { "label_Interval", "间隔", "Interval" },
            { "label_CurrentNumber", "当前编号", "Current" },
            { "label_HistoryNumber", "历史编号", "Last" },
            { "Button_Download", "下载", "Download" },
            { "Button_Upload", "上传", "Upload" },
        };

        /// <summary>
        /// 切换界面语言，language为1时中文，为2时英文
        /// </summary>
        private void SetLanguage(int language)
        {
            // language is used directly as a column of Captions: 1 is Chinese, 2 is English, and
            // any other value throws an index error.
            ChineseToolStripMenuItem.Checked = language == 1;
            EnglishToolStripMenuItem.Checked = language == 2;
            for (int i = 0; i < Captions.GetLength(0); i++)
            {
                // Names are first searched among the form's controls recursively. Names found
                // there are skipped in the menu strip, and a name found in neither makes [0]
                // throw.
                Control[] controls = Controls.Find(Captions[i, 0], true);
                if (controls.Length > 0)
                    controls[0].Text = Captions[i, language];
                else
                    MenuStrip_ISP.Items.Find(Captions[i, 0], true)[0].Text = Captions[i, language];
            }
            // Button_OpenClose is not in the table; its current text in either language decides
            // its state. For example, "Close" becomes "关闭" after switching to Chinese.
            bool open = Button_OpenClose.Text == "Open" || Button_OpenClose.Text == "启用";
            if (language == 1)
                Button_OpenClose.Text = open ? "启用" : "关闭";
            else
                Button_OpenClose.Text = open ? "Open" : "Close";
        }
        #endregion
    }
}
