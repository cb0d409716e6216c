namespace GARLATIX
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MenuStrip_ISP = new System.Windows.Forms.MenuStrip();
            this.ToolStripMenuItem_Language = new System.Windows.Forms.ToolStripMenuItem();
            this.ChineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EnglishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DevModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GroupBox_Setting = new System.Windows.Forms.GroupBox();
            this.label_Port = new System.Windows.Forms.Label();
            this.ComboBox_COM = new System.Windows.Forms.ComboBox();
            this.label_TargetMCU = new System.Windows.Forms.Label();
            this.ComboBox_TargetMCU = new System.Windows.Forms.ComboBox();
            this.Label_Frequency = new System.Windows.Forms.Label();
            this.label_ComFreq = new System.Windows.Forms.Label();
            this.ComboBox_Frequency = new System.Windows.Forms.ComboBox();
            this.Panel_Duplex = new System.Windows.Forms.Panel();
            this.RadioButton_HalfDuplex = new System.Windows.Forms.RadioButton();
            this.RadioButton_FullDuplex = new System.Windows.Forms.RadioButton();
            this.label_StartAddress = new System.Windows.Forms.Label();
            this.TextBox_StartAddress = new System.Windows.Forms.TextBox();
            this.label_FlashSize = new System.Windows.Forms.Label();
            this.TextBox_FlashSize = new System.Windows.Forms.TextBox();
            this.label_PageSize = new System.Windows.Forms.Label();
            this.TextBox_PageSize = new System.Windows.Forms.TextBox();
            this.label_PageCount = new System.Windows.Forms.Label();
            this.TextBox_PageCount = new System.Windows.Forms.TextBox();
            this.GroupBox_HexFile = new System.Windows.Forms.GroupBox();
            this.TextBox_HexFile = new System.Windows.Forms.TextBox();
            this.PictureBox_hexFile = new System.Windows.Forms.PictureBox();
            this.GroupBox_Option = new System.Windows.Forms.GroupBox();
            this.CheckBox_Erase = new System.Windows.Forms.CheckBox();
            this.RadioButton_ChipErase = new System.Windows.Forms.RadioButton();
            this.RadioButton_PageErase = new System.Windows.Forms.RadioButton();
            this.CheckBox_BlankCheck = new System.Windows.Forms.CheckBox();
            this.CheckBox_Program = new System.Windows.Forms.CheckBox();
            this.CheckBox_Verify = new System.Windows.Forms.CheckBox();
            this.GroupBox_Protect = new System.Windows.Forms.GroupBox();
            this.CheckBox_Encrypt = new System.Windows.Forms.CheckBox();
            this.CheckBox_Encrypt2 = new System.Windows.Forms.CheckBox();
            this.checkBox_Encrypt3 = new System.Windows.Forms.CheckBox();
            this.label_Password = new System.Windows.Forms.Label();
            this.TextBox_Password = new System.Windows.Forms.TextBox();
            this.CheckBox_Disorder = new System.Windows.Forms.CheckBox();
            this.TextBox_Disorder = new System.Windows.Forms.TextBox();
            this.Panel_Disorder = new System.Windows.Forms.Panel();
            this.cb1 = new System.Windows.Forms.CheckBox();
            this.cb2 = new System.Windows.Forms.CheckBox();
            this.cb3 = new System.Windows.Forms.CheckBox();
            this.cb4 = new System.Windows.Forms.CheckBox();
            this.cb5 = new System.Windows.Forms.CheckBox();
            this.cb6 = new System.Windows.Forms.CheckBox();
            this.cb7 = new System.Windows.Forms.CheckBox();
            this.cb8 = new System.Windows.Forms.CheckBox();
            this.cb9 = new System.Windows.Forms.CheckBox();
            this.cb10 = new System.Windows.Forms.CheckBox();
            this.cb11 = new System.Windows.Forms.CheckBox();
            this.cb12 = new System.Windows.Forms.CheckBox();
            this.cb13 = new System.Windows.Forms.CheckBox();
            this.cb14 = new System.Windows.Forms.CheckBox();
            this.GroupBox_AutoNumber = new System.Windows.Forms.GroupBox();
            this.CheckBox_AutoNumber = new System.Windows.Forms.CheckBox();
            this.label_NumberAddress = new System.Windows.Forms.Label();
            this.TextBox_NumberAddress = new System.Windows.Forms.TextBox();
            this.label_StartNumber = new System.Windows.Forms.Label();
            this.TextBox_StartNumber = new System.Windows.Forms.TextBox();
            this.label_Length = new System.Windows.Forms.Label();
            this.TextBox_Length = new System.Windows.Forms.TextBox();
            this.label_Interval = new System.Windows.Forms.Label();
            this.TextBox_Interval = new System.Windows.Forms.TextBox();
            this.Button_OpenClose = new System.Windows.Forms.Button();
            this.label_CurrentNumber = new System.Windows.Forms.Label();
            this.Label_CurrentNumbers = new System.Windows.Forms.Label();
            this.label_HistoryNumber = new System.Windows.Forms.Label();
            this.Label_HistoryNumbers = new System.Windows.Forms.Label();
            this.Button_Download = new System.Windows.Forms.Button();
            this.Button_Upload = new System.Windows.Forms.Button();
            this.ProgressBar_ISP = new System.Windows.Forms.ProgressBar();
            this.richTextBox_Info = new System.Windows.Forms.RichTextBox();
            this.OpenFileDialog_ISP = new System.Windows.Forms.OpenFileDialog();
            this.SaveFileDialog_ISP = new System.Windows.Forms.SaveFileDialog();
            this.SerialPort_Communiction = new System.IO.Ports.SerialPort(this.components);
            this.Timer_SerialPort = new System.Windows.Forms.Timer(this.components);
            this.MenuStrip_ISP.SuspendLayout();
            this.GroupBox_Setting.SuspendLayout();
            this.Panel_Duplex.SuspendLayout();
            this.GroupBox_HexFile.SuspendLayout();
            this.GroupBox_Option.SuspendLayout();
            this.GroupBox_Protect.SuspendLayout();
            this.Panel_Disorder.SuspendLayout();
            this.GroupBox_AutoNumber.SuspendLayout();
            this.SuspendLayout();
            // 
            // MenuStrip_ISP
            // 
            this.MenuStrip_ISP.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_Language,
            this.DevModeToolStripMenuItem});
            this.MenuStrip_ISP.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip_ISP.Name = "MenuStrip_ISP";
            this.MenuStrip_ISP.Size = new System.Drawing.Size(757, 24);
            this.MenuStrip_ISP.TabIndex = 0;
            // 
            // ToolStripMenuItem_Language
            // 
            this.ToolStripMenuItem_Language.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ChineseToolStripMenuItem,
            this.EnglishToolStripMenuItem});
            this.ToolStripMenuItem_Language.Name = "ToolStripMenuItem_Language";
            this.ToolStripMenuItem_Language.Text = "语言";
            // 
            // ChineseToolStripMenuItem
            // 
            this.ChineseToolStripMenuItem.Checked = true;
            this.ChineseToolStripMenuItem.Name = "ChineseToolStripMenuItem";
            this.ChineseToolStripMenuItem.Text = "中文";
            this.ChineseToolStripMenuItem.Click += new System.EventHandler(this.ChineseToolStripMenuItem_Click);
            // 
            // EnglishToolStripMenuItem
            // 
            this.EnglishToolStripMenuItem.Name = "EnglishToolStripMenuItem";
            this.EnglishToolStripMenuItem.Text = "English";
            this.EnglishToolStripMenuItem.Click += new System.EventHandler(this.EnglishToolStripMenuItem_Click);
            // 
            // DevModeToolStripMenuItem
            // 
            this.DevModeToolStripMenuItem.CheckOnClick = true;
            this.DevModeToolStripMenuItem.Name = "DevModeToolStripMenuItem";
            this.DevModeToolStripMenuItem.Text = "开发模式";
            this.DevModeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.DevModeToolStripMenuItem_CheckedChanged);
            // 
            // GroupBox_Setting
            // 
            this.GroupBox_Setting.Controls.Add(this.label_Port);
            this.GroupBox_Setting.Controls.Add(this.ComboBox_COM);
            this.GroupBox_Setting.Controls.Add(this.label_TargetMCU);
            this.GroupBox_Setting.Controls.Add(this.ComboBox_TargetMCU);
            this.GroupBox_Setting.Controls.Add(this.Label_Frequency);
            this.GroupBox_Setting.Controls.Add(this.label_ComFreq);
            this.GroupBox_Setting.Controls.Add(this.ComboBox_Frequency);
            this.GroupBox_Setting.Controls.Add(this.Panel_Duplex);
            this.GroupBox_Setting.Controls.Add(this.label_StartAddress);
            this.GroupBox_Setting.Controls.Add(this.TextBox_StartAddress);
            this.GroupBox_Setting.Controls.Add(this.label_FlashSize);
            this.GroupBox_Setting.Controls.Add(this.TextBox_FlashSize);
            this.GroupBox_Setting.Controls.Add(this.label_PageSize);
            this.GroupBox_Setting.Controls.Add(this.TextBox_PageSize);
            this.GroupBox_Setting.Controls.Add(this.label_PageCount);
            this.GroupBox_Setting.Controls.Add(this.TextBox_PageCount);
            this.GroupBox_Setting.Location = new System.Drawing.Point(12, 30);
            this.GroupBox_Setting.Name = "GroupBox_Setting";
            this.GroupBox_Setting.Size = new System.Drawing.Size(360, 165);
            this.GroupBox_Setting.TabIndex = 1;
            this.GroupBox_Setting.Text = "设置";
            // 
            // label_Port
            // 
            this.label_Port.AutoSize = true;
            this.label_Port.Location = new System.Drawing.Point(10, 25);
            this.label_Port.Name = "label_Port";
            this.label_Port.TabIndex = 2;
            this.label_Port.Text = "串口";
            // 
            // ComboBox_COM
            // 
            this.ComboBox_COM.FormattingEnabled = true;
            this.ComboBox_COM.Items.AddRange(new object[] {
            "COM1"});
            this.ComboBox_COM.Location = new System.Drawing.Point(90, 22);
            this.ComboBox_COM.Name = "ComboBox_COM";
            this.ComboBox_COM.Size = new System.Drawing.Size(120, 24);
            this.ComboBox_COM.TabIndex = 3;
            // 
            // label_TargetMCU
            // 
            this.label_TargetMCU.AutoSize = true;
            this.label_TargetMCU.Location = new System.Drawing.Point(10, 53);
            this.label_TargetMCU.Name = "label_TargetMCU";
            this.label_TargetMCU.TabIndex = 4;
            this.label_TargetMCU.Text = "目标芯片";
            // 
            // ComboBox_TargetMCU
            // 
            this.ComboBox_TargetMCU.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_TargetMCU.Location = new System.Drawing.Point(90, 50);
            this.ComboBox_TargetMCU.Name = "ComboBox_TargetMCU";
            this.ComboBox_TargetMCU.Size = new System.Drawing.Size(255, 24);
            this.ComboBox_TargetMCU.TabIndex = 5;
            this.ComboBox_TargetMCU.SelectedIndexChanged += new System.EventHandler(this.ComboBox_TargetMCU_SelectedIndexChanged);
            // 
            // Label_Frequency
            // 
            this.Label_Frequency.AutoSize = true;
            this.Label_Frequency.Location = new System.Drawing.Point(10, 81);
            this.Label_Frequency.Name = "Label_Frequency";
            this.Label_Frequency.TabIndex = 6;
            this.Label_Frequency.Text = "晶振频率(Hz)";
            // 
            // label_ComFreq
            // 
            this.label_ComFreq.AutoSize = true;
            this.label_ComFreq.Location = new System.Drawing.Point(10, 81);
            this.label_ComFreq.Name = "label_ComFreq";
            this.label_ComFreq.TabIndex = 7;
            this.label_ComFreq.Text = "通信时钟(Hz)";
            // 
            // ComboBox_Frequency
            // 
            this.ComboBox_Frequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_Frequency.Location = new System.Drawing.Point(90, 78);
            this.ComboBox_Frequency.Name = "ComboBox_Frequency";
            this.ComboBox_Frequency.Size = new System.Drawing.Size(85, 24);
            this.ComboBox_Frequency.TabIndex = 8;
            // 
            // Panel_Duplex
            // 
            this.Panel_Duplex.Controls.Add(this.RadioButton_HalfDuplex);
            this.Panel_Duplex.Controls.Add(this.RadioButton_FullDuplex);
            this.Panel_Duplex.Location = new System.Drawing.Point(178, 78);
            this.Panel_Duplex.Name = "Panel_Duplex";
            this.Panel_Duplex.Size = new System.Drawing.Size(180, 24);
            this.Panel_Duplex.TabIndex = 9;
            // 
            // RadioButton_HalfDuplex
            // 
            this.RadioButton_HalfDuplex.AutoSize = true;
            this.RadioButton_HalfDuplex.Location = new System.Drawing.Point(0, 2);
            this.RadioButton_HalfDuplex.Name = "RadioButton_HalfDuplex";
            this.RadioButton_HalfDuplex.Size = new System.Drawing.Size(92, 20);
            this.RadioButton_HalfDuplex.TabIndex = 10;
            this.RadioButton_HalfDuplex.Text = "半双工";
            // 
            // RadioButton_FullDuplex
            // 
            this.RadioButton_FullDuplex.AutoSize = true;
            this.RadioButton_FullDuplex.Location = new System.Drawing.Point(92, 2);
            this.RadioButton_FullDuplex.Checked = true;
            this.RadioButton_FullDuplex.Name = "RadioButton_FullDuplex";
            this.RadioButton_FullDuplex.Size = new System.Drawing.Size(88, 20);
            this.RadioButton_FullDuplex.TabIndex = 11;
            this.RadioButton_FullDuplex.Text = "全双工";
            // 
            // label_StartAddress
            // 
            this.label_StartAddress.AutoSize = true;
            this.label_StartAddress.Location = new System.Drawing.Point(10, 109);
            this.label_StartAddress.Name = "label_StartAddress";
            this.label_StartAddress.TabIndex = 12;
            this.label_StartAddress.Text = "起始地址";
            // 
            // TextBox_StartAddress
            // 
            this.TextBox_StartAddress.Location = new System.Drawing.Point(90, 106);
            this.TextBox_StartAddress.Name = "TextBox_StartAddress";
            this.TextBox_StartAddress.Size = new System.Drawing.Size(80, 23);
            this.TextBox_StartAddress.ReadOnly = true;
            this.TextBox_StartAddress.TabIndex = 13;
            // 
            // label_FlashSize
            // 
            this.label_FlashSize.AutoSize = true;
            this.label_FlashSize.Location = new System.Drawing.Point(185, 109);
            this.label_FlashSize.Name = "label_FlashSize";
            this.label_FlashSize.TabIndex = 14;
            this.label_FlashSize.Text = "Flash大小";
            // 
            // TextBox_FlashSize
            // 
            this.TextBox_FlashSize.Location = new System.Drawing.Point(265, 106);
            this.TextBox_FlashSize.Name = "TextBox_FlashSize";
            this.TextBox_FlashSize.Size = new System.Drawing.Size(80, 23);
            this.TextBox_FlashSize.ReadOnly = true;
            this.TextBox_FlashSize.TabIndex = 15;
            // 
            // label_PageSize
            // 
            this.label_PageSize.AutoSize = true;
            this.label_PageSize.Location = new System.Drawing.Point(10, 137);
            this.label_PageSize.Name = "label_PageSize";
            this.label_PageSize.TabIndex = 16;
            this.label_PageSize.Text = "页大小";
            // 
            // TextBox_PageSize
            // 
            this.TextBox_PageSize.Location = new System.Drawing.Point(90, 134);
            this.TextBox_PageSize.Name = "TextBox_PageSize";
            this.TextBox_PageSize.Size = new System.Drawing.Size(80, 23);
            this.TextBox_PageSize.ReadOnly = true;
            this.TextBox_PageSize.TabIndex = 17;
            // 
            // label_PageCount
            // 
            this.label_PageCount.AutoSize = true;
            this.label_PageCount.Location = new System.Drawing.Point(185, 137);
            this.label_PageCount.Name = "label_PageCount";
            this.label_PageCount.TabIndex = 18;
            this.label_PageCount.Text = "页数";
            // 
            // TextBox_PageCount
            // 
            this.TextBox_PageCount.Location = new System.Drawing.Point(265, 134);
            this.TextBox_PageCount.Name = "TextBox_PageCount";
            this.TextBox_PageCount.Size = new System.Drawing.Size(80, 23);
            this.TextBox_PageCount.ReadOnly = true;
            this.TextBox_PageCount.TabIndex = 19;
            // 
            // GroupBox_HexFile
            // 
            this.GroupBox_HexFile.Controls.Add(this.TextBox_HexFile);
            this.GroupBox_HexFile.Controls.Add(this.PictureBox_hexFile);
            this.GroupBox_HexFile.Location = new System.Drawing.Point(12, 200);
            this.GroupBox_HexFile.Name = "GroupBox_HexFile";
            this.GroupBox_HexFile.Size = new System.Drawing.Size(360, 55);
            this.GroupBox_HexFile.TabIndex = 20;
            this.GroupBox_HexFile.Text = "Hex文件";
            // 
            // TextBox_HexFile
            // 
            this.TextBox_HexFile.Location = new System.Drawing.Point(10, 22);
            this.TextBox_HexFile.Name = "TextBox_HexFile";
            this.TextBox_HexFile.Size = new System.Drawing.Size(300, 23);
            this.TextBox_HexFile.ReadOnly = true;
            this.TextBox_HexFile.TabIndex = 21;
            // 
            // PictureBox_hexFile
            // 
            this.PictureBox_hexFile.BackColor = System.Drawing.Color.SteelBlue;
            this.PictureBox_hexFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PictureBox_hexFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PictureBox_hexFile.Location = new System.Drawing.Point(318, 21);
            this.PictureBox_hexFile.Name = "PictureBox_hexFile";
            this.PictureBox_hexFile.Size = new System.Drawing.Size(30, 25);
            this.PictureBox_hexFile.TabIndex = 22;
            this.PictureBox_hexFile.Click += new System.EventHandler(this.PictureBox_hexFile_Click);
            // 
            // GroupBox_Option
            // 
            this.GroupBox_Option.Controls.Add(this.CheckBox_Erase);
            this.GroupBox_Option.Controls.Add(this.RadioButton_ChipErase);
            this.GroupBox_Option.Controls.Add(this.RadioButton_PageErase);
            this.GroupBox_Option.Controls.Add(this.CheckBox_BlankCheck);
            this.GroupBox_Option.Controls.Add(this.CheckBox_Program);
            this.GroupBox_Option.Controls.Add(this.CheckBox_Verify);
            this.GroupBox_Option.Location = new System.Drawing.Point(12, 260);
            this.GroupBox_Option.Name = "GroupBox_Option";
            this.GroupBox_Option.Size = new System.Drawing.Size(360, 80);
            this.GroupBox_Option.TabIndex = 23;
            this.GroupBox_Option.Text = "操作";
            // 
            // CheckBox_Erase
            // 
            this.CheckBox_Erase.AutoSize = true;
            this.CheckBox_Erase.Location = new System.Drawing.Point(10, 22);
            this.CheckBox_Erase.Checked = true;
            this.CheckBox_Erase.Name = "CheckBox_Erase";
            this.CheckBox_Erase.TabIndex = 24;
            this.CheckBox_Erase.Text = "擦除";
            // 
            // RadioButton_ChipErase
            // 
            this.RadioButton_ChipErase.AutoSize = true;
            this.RadioButton_ChipErase.Location = new System.Drawing.Point(90, 22);
            this.RadioButton_ChipErase.Checked = true;
            this.RadioButton_ChipErase.Name = "RadioButton_ChipErase";
            this.RadioButton_ChipErase.Size = new System.Drawing.Size(96, 20);
            this.RadioButton_ChipErase.TabIndex = 25;
            this.RadioButton_ChipErase.Text = "全片擦除";
            // 
            // RadioButton_PageErase
            // 
            this.RadioButton_PageErase.AutoSize = true;
            this.RadioButton_PageErase.Location = new System.Drawing.Point(190, 22);
            this.RadioButton_PageErase.Name = "RadioButton_PageErase";
            this.RadioButton_PageErase.TabIndex = 26;
            this.RadioButton_PageErase.Text = "页擦除";
            // 
            // CheckBox_BlankCheck
            // 
            this.CheckBox_BlankCheck.AutoSize = true;
            this.CheckBox_BlankCheck.Location = new System.Drawing.Point(10, 50);
            this.CheckBox_BlankCheck.Checked = true;
            this.CheckBox_BlankCheck.Name = "CheckBox_BlankCheck";
            this.CheckBox_BlankCheck.TabIndex = 27;
            this.CheckBox_BlankCheck.Text = "空白检查";
            // 
            // CheckBox_Program
            // 
            this.CheckBox_Program.AutoSize = true;
            this.CheckBox_Program.Location = new System.Drawing.Point(110, 50);
            this.CheckBox_Program.Checked = true;
            this.CheckBox_Program.Name = "CheckBox_Program";
            this.CheckBox_Program.TabIndex = 28;
            this.CheckBox_Program.Text = "编程";
            // 
            // CheckBox_Verify
            // 
            this.CheckBox_Verify.AutoSize = true;
            this.CheckBox_Verify.Location = new System.Drawing.Point(190, 50);
            this.CheckBox_Verify.Checked = true;
            this.CheckBox_Verify.Name = "CheckBox_Verify";
            this.CheckBox_Verify.TabIndex = 29;
            this.CheckBox_Verify.Text = "校验";
            // 
            // GroupBox_Protect
            // 
            this.GroupBox_Protect.Controls.Add(this.CheckBox_Encrypt);
            this.GroupBox_Protect.Controls.Add(this.CheckBox_Encrypt2);
            this.GroupBox_Protect.Controls.Add(this.checkBox_Encrypt3);
            this.GroupBox_Protect.Controls.Add(this.label_Password);
            this.GroupBox_Protect.Controls.Add(this.TextBox_Password);
            this.GroupBox_Protect.Controls.Add(this.CheckBox_Disorder);
            this.GroupBox_Protect.Controls.Add(this.TextBox_Disorder);
            this.GroupBox_Protect.Controls.Add(this.Panel_Disorder);
            this.GroupBox_Protect.Location = new System.Drawing.Point(12, 345);
            this.GroupBox_Protect.Name = "GroupBox_Protect";
            this.GroupBox_Protect.Size = new System.Drawing.Size(360, 170);
            this.GroupBox_Protect.TabIndex = 30;
            this.GroupBox_Protect.Text = "加密";
            // 
            // CheckBox_Encrypt
            // 
            this.CheckBox_Encrypt.AutoSize = true;
            this.CheckBox_Encrypt.Location = new System.Drawing.Point(10, 22);
            this.CheckBox_Encrypt.Name = "CheckBox_Encrypt";
            this.CheckBox_Encrypt.TabIndex = 31;
            this.CheckBox_Encrypt.Text = "加密";
            // 
            // CheckBox_Encrypt2
            // 
            this.CheckBox_Encrypt2.AutoSize = true;
            this.CheckBox_Encrypt2.Location = new System.Drawing.Point(110, 22);
            this.CheckBox_Encrypt2.Name = "CheckBox_Encrypt2";
            this.CheckBox_Encrypt2.TabIndex = 32;
            this.CheckBox_Encrypt2.Text = "读保护2";
            // 
            // checkBox_Encrypt3
            // 
            this.checkBox_Encrypt3.AutoSize = true;
            this.checkBox_Encrypt3.Location = new System.Drawing.Point(225, 22);
            this.checkBox_Encrypt3.Name = "checkBox_Encrypt3";
            this.checkBox_Encrypt3.TabIndex = 33;
            this.checkBox_Encrypt3.Text = "写保护";
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(10, 53);
            this.label_Password.Name = "label_Password";
            this.label_Password.TabIndex = 34;
            this.label_Password.Text = "密码";
            // 
            // TextBox_Password
            // 
            this.TextBox_Password.Location = new System.Drawing.Point(90, 50);
            this.TextBox_Password.MaxLength = 12;
            this.TextBox_Password.Name = "TextBox_Password";
            this.TextBox_Password.Size = new System.Drawing.Size(150, 23);
            this.TextBox_Password.TabIndex = 35;
            // 
            // CheckBox_Disorder
            // 
            this.CheckBox_Disorder.AutoSize = true;
            this.CheckBox_Disorder.Location = new System.Drawing.Point(10, 81);
            this.CheckBox_Disorder.Name = "CheckBox_Disorder";
            this.CheckBox_Disorder.TabIndex = 36;
            this.CheckBox_Disorder.Text = "乱序";
            this.CheckBox_Disorder.CheckedChanged += new System.EventHandler(this.CheckBox_Disorder_CheckedChanged);
            // 
            // TextBox_Disorder
            // 
            this.TextBox_Disorder.Location = new System.Drawing.Point(90, 79);
            this.TextBox_Disorder.Enabled = false;
            this.TextBox_Disorder.MaxLength = 4;
            this.TextBox_Disorder.Name = "TextBox_Disorder";
            this.TextBox_Disorder.Size = new System.Drawing.Size(60, 23);
            this.TextBox_Disorder.TabIndex = 37;
            this.TextBox_Disorder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Hex_Keyress);
            this.TextBox_Disorder.TextChanged += new System.EventHandler(this.TextBox_Disorder_TextChanged);
            // 
            // Panel_Disorder
            // 
            this.Panel_Disorder.Controls.Add(this.cb1);
            this.Panel_Disorder.Controls.Add(this.cb2);
            this.Panel_Disorder.Controls.Add(this.cb3);
            this.Panel_Disorder.Controls.Add(this.cb4);
            this.Panel_Disorder.Controls.Add(this.cb5);
            this.Panel_Disorder.Controls.Add(this.cb6);
            this.Panel_Disorder.Controls.Add(this.cb7);
            this.Panel_Disorder.Controls.Add(this.cb8);
            this.Panel_Disorder.Controls.Add(this.cb9);
            this.Panel_Disorder.Controls.Add(this.cb10);
            this.Panel_Disorder.Controls.Add(this.cb11);
            this.Panel_Disorder.Controls.Add(this.cb12);
            this.Panel_Disorder.Controls.Add(this.cb13);
            this.Panel_Disorder.Controls.Add(this.cb14);
            this.Panel_Disorder.Location = new System.Drawing.Point(10, 108);
            this.Panel_Disorder.Name = "Panel_Disorder";
            this.Panel_Disorder.Size = new System.Drawing.Size(340, 56);
            this.Panel_Disorder.TabIndex = 38;
            // 
            // cb1
            // 
            this.cb1.AutoSize = true;
            this.cb1.Location = new System.Drawing.Point(0, 0);
            this.cb1.Enabled = false;
            this.cb1.Name = "cb1";
            this.cb1.TabIndex = 39;
            this.cb1.Text = "1";
            this.cb1.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb2
            // 
            this.cb2.AutoSize = true;
            this.cb2.Location = new System.Drawing.Point(48, 0);
            this.cb2.Enabled = false;
            this.cb2.Name = "cb2";
            this.cb2.TabIndex = 40;
            this.cb2.Text = "2";
            this.cb2.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb3
            // 
            this.cb3.AutoSize = true;
            this.cb3.Location = new System.Drawing.Point(96, 0);
            this.cb3.Enabled = false;
            this.cb3.Name = "cb3";
            this.cb3.TabIndex = 41;
            this.cb3.Text = "3";
            this.cb3.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb4
            // 
            this.cb4.AutoSize = true;
            this.cb4.Location = new System.Drawing.Point(144, 0);
            this.cb4.Enabled = false;
            this.cb4.Name = "cb4";
            this.cb4.TabIndex = 42;
            this.cb4.Text = "4";
            this.cb4.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb5
            // 
            this.cb5.AutoSize = true;
            this.cb5.Location = new System.Drawing.Point(192, 0);
            this.cb5.Enabled = false;
            this.cb5.Name = "cb5";
            this.cb5.TabIndex = 43;
            this.cb5.Text = "5";
            this.cb5.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb6
            // 
            this.cb6.AutoSize = true;
            this.cb6.Location = new System.Drawing.Point(240, 0);
            this.cb6.Enabled = false;
            this.cb6.Name = "cb6";
            this.cb6.TabIndex = 44;
            this.cb6.Text = "6";
            this.cb6.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb7
            // 
            this.cb7.AutoSize = true;
            this.cb7.Location = new System.Drawing.Point(288, 0);
            this.cb7.Enabled = false;
            this.cb7.Name = "cb7";
            this.cb7.TabIndex = 45;
            this.cb7.Text = "7";
            this.cb7.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb8
            // 
            this.cb8.AutoSize = true;
            this.cb8.Location = new System.Drawing.Point(0, 28);
            this.cb8.Enabled = false;
            this.cb8.Name = "cb8";
            this.cb8.TabIndex = 46;
            this.cb8.Text = "8";
            this.cb8.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb9
            // 
            this.cb9.AutoSize = true;
            this.cb9.Location = new System.Drawing.Point(48, 28);
            this.cb9.Enabled = false;
            this.cb9.Name = "cb9";
            this.cb9.TabIndex = 47;
            this.cb9.Text = "9";
            this.cb9.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb10
            // 
            this.cb10.AutoSize = true;
            this.cb10.Location = new System.Drawing.Point(96, 28);
            this.cb10.Enabled = false;
            this.cb10.Name = "cb10";
            this.cb10.TabIndex = 48;
            this.cb10.Text = "10";
            this.cb10.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb11
            // 
            this.cb11.AutoSize = true;
            this.cb11.Location = new System.Drawing.Point(144, 28);
            this.cb11.Enabled = false;
            this.cb11.Name = "cb11";
            this.cb11.TabIndex = 49;
            this.cb11.Text = "11";
            this.cb11.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb12
            // 
            this.cb12.AutoSize = true;
            this.cb12.Location = new System.Drawing.Point(192, 28);
            this.cb12.Enabled = false;
            this.cb12.Name = "cb12";
            this.cb12.TabIndex = 50;
            this.cb12.Text = "12";
            this.cb12.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb13
            // 
            this.cb13.AutoSize = true;
            this.cb13.Location = new System.Drawing.Point(240, 28);
            this.cb13.Enabled = false;
            this.cb13.Name = "cb13";
            this.cb13.TabIndex = 51;
            this.cb13.Text = "13";
            this.cb13.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // cb14
            // 
            this.cb14.AutoSize = true;
            this.cb14.Location = new System.Drawing.Point(288, 28);
            this.cb14.Enabled = false;
            this.cb14.Name = "cb14";
            this.cb14.TabIndex = 52;
            this.cb14.Text = "14";
            this.cb14.CheckedChanged += new System.EventHandler(this.cb_CheckedChanged);
            // 
            // GroupBox_AutoNumber
            // 
            this.GroupBox_AutoNumber.Controls.Add(this.CheckBox_AutoNumber);
            this.GroupBox_AutoNumber.Controls.Add(this.label_NumberAddress);
            this.GroupBox_AutoNumber.Controls.Add(this.TextBox_NumberAddress);
            this.GroupBox_AutoNumber.Controls.Add(this.label_StartNumber);
            this.GroupBox_AutoNumber.Controls.Add(this.TextBox_StartNumber);
            this.GroupBox_AutoNumber.Controls.Add(this.label_Length);
            this.GroupBox_AutoNumber.Controls.Add(this.TextBox_Length);
            this.GroupBox_AutoNumber.Controls.Add(this.label_Interval);
            this.GroupBox_AutoNumber.Controls.Add(this.TextBox_Interval);
            this.GroupBox_AutoNumber.Controls.Add(this.Button_OpenClose);
            this.GroupBox_AutoNumber.Controls.Add(this.label_CurrentNumber);
            this.GroupBox_AutoNumber.Controls.Add(this.Label_CurrentNumbers);
            this.GroupBox_AutoNumber.Controls.Add(this.label_HistoryNumber);
            this.GroupBox_AutoNumber.Controls.Add(this.Label_HistoryNumbers);
            this.GroupBox_AutoNumber.Location = new System.Drawing.Point(385, 30);
            this.GroupBox_AutoNumber.Name = "GroupBox_AutoNumber";
            this.GroupBox_AutoNumber.Size = new System.Drawing.Size(360, 170);
            this.GroupBox_AutoNumber.TabIndex = 53;
            this.GroupBox_AutoNumber.Text = "自动编号";
            // 
            // CheckBox_AutoNumber
            // 
            this.CheckBox_AutoNumber.AutoSize = true;
            this.CheckBox_AutoNumber.Location = new System.Drawing.Point(10, 22);
            this.CheckBox_AutoNumber.Name = "CheckBox_AutoNumber";
            this.CheckBox_AutoNumber.TabIndex = 54;
            this.CheckBox_AutoNumber.Text = "自动编号";
            this.CheckBox_AutoNumber.CheckedChanged += new System.EventHandler(this.CheckBox_AutoNumber_CheckedChanged);
            // 
            // label_NumberAddress
            // 
            this.label_NumberAddress.AutoSize = true;
            this.label_NumberAddress.Location = new System.Drawing.Point(10, 53);
            this.label_NumberAddress.Name = "label_NumberAddress";
            this.label_NumberAddress.TabIndex = 55;
            this.label_NumberAddress.Text = "地址(Hex)";
            // 
            // TextBox_NumberAddress
            // 
            this.TextBox_NumberAddress.Location = new System.Drawing.Point(90, 50);
            this.TextBox_NumberAddress.Enabled = false;
            this.TextBox_NumberAddress.Name = "TextBox_NumberAddress";
            this.TextBox_NumberAddress.Size = new System.Drawing.Size(80, 23);
            this.TextBox_NumberAddress.TabIndex = 56;
            this.TextBox_NumberAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Hex_Keyress);
            // 
            // label_StartNumber
            // 
            this.label_StartNumber.AutoSize = true;
            this.label_StartNumber.Location = new System.Drawing.Point(185, 53);
            this.label_StartNumber.Name = "label_StartNumber";
            this.label_StartNumber.TabIndex = 57;
            this.label_StartNumber.Text = "起始编号";
            // 
            // TextBox_StartNumber
            // 
            this.TextBox_StartNumber.Location = new System.Drawing.Point(265, 50);
            this.TextBox_StartNumber.Enabled = false;
            this.TextBox_StartNumber.Name = "TextBox_StartNumber";
            this.TextBox_StartNumber.Size = new System.Drawing.Size(80, 23);
            this.TextBox_StartNumber.TabIndex = 58;
            this.TextBox_StartNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Num_KeyPress);
            // 
            // label_Length
            // 
            this.label_Length.AutoSize = true;
            this.label_Length.Location = new System.Drawing.Point(10, 81);
            this.label_Length.Name = "label_Length";
            this.label_Length.TabIndex = 59;
            this.label_Length.Text = "数量";
            // 
            // TextBox_Length
            // 
            this.TextBox_Length.Location = new System.Drawing.Point(90, 78);
            this.TextBox_Length.Enabled = false;
            this.TextBox_Length.Name = "TextBox_Length";
            this.TextBox_Length.Size = new System.Drawing.Size(80, 23);
            this.TextBox_Length.TabIndex = 60;
            this.TextBox_Length.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Num_KeyPress);
            // 
            // label_Interval
            // 
            this.label_Interval.AutoSize = true;
            this.label_Interval.Location = new System.Drawing.Point(185, 81);
            this.label_Interval.Name = "label_Interval";
            this.label_Interval.TabIndex = 61;
            this.label_Interval.Text = "间隔";
            // 
            // TextBox_Interval
            // 
            this.TextBox_Interval.Location = new System.Drawing.Point(265, 78);
            this.TextBox_Interval.Enabled = false;
            this.TextBox_Interval.Name = "TextBox_Interval";
            this.TextBox_Interval.Size = new System.Drawing.Size(80, 23);
            this.TextBox_Interval.TabIndex = 62;
            this.TextBox_Interval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Num_KeyPress);
            // 
            // Button_OpenClose
            // 
            this.Button_OpenClose.Enabled = false;
            this.Button_OpenClose.Location = new System.Drawing.Point(10, 106);
            this.Button_OpenClose.Name = "Button_OpenClose";
            this.Button_OpenClose.Size = new System.Drawing.Size(80, 32);
            this.Button_OpenClose.TabIndex = 63;
            this.Button_OpenClose.Text = "启用";
            this.Button_OpenClose.Click += new System.EventHandler(this.Button_OpenClose_Click);
            // 
            // label_CurrentNumber
            // 
            this.label_CurrentNumber.AutoSize = true;
            this.label_CurrentNumber.Location = new System.Drawing.Point(10, 145);
            this.label_CurrentNumber.Name = "label_CurrentNumber";
            this.label_CurrentNumber.TabIndex = 64;
            this.label_CurrentNumber.Text = "当前编号";
            // 
            // Label_CurrentNumbers
            // 
            this.Label_CurrentNumbers.Location = new System.Drawing.Point(90, 145);
            this.Label_CurrentNumbers.Name = "Label_CurrentNumbers";
            this.Label_CurrentNumbers.Size = new System.Drawing.Size(90, 17);
            this.Label_CurrentNumbers.TabIndex = 65;
            this.Label_CurrentNumbers.Text = "";
            // 
            // label_HistoryNumber
            // 
            this.label_HistoryNumber.AutoSize = true;
            this.label_HistoryNumber.Location = new System.Drawing.Point(185, 145);
            this.label_HistoryNumber.Name = "label_HistoryNumber";
            this.label_HistoryNumber.TabIndex = 66;
            this.label_HistoryNumber.Text = "历史编号";
            // 
            // Label_HistoryNumbers
            // 
            this.Label_HistoryNumbers.Location = new System.Drawing.Point(265, 145);
            this.Label_HistoryNumbers.Name = "Label_HistoryNumbers";
            this.Label_HistoryNumbers.Size = new System.Drawing.Size(90, 17);
            this.Label_HistoryNumbers.TabIndex = 67;
            this.Label_HistoryNumbers.Text = "";
            // 
            // Button_Download
            // 
            this.Button_Download.Location = new System.Drawing.Point(385, 205);
            this.Button_Download.Name = "Button_Download";
            this.Button_Download.Size = new System.Drawing.Size(100, 35);
            this.Button_Download.TabIndex = 68;
            this.Button_Download.Text = "下载";
            this.Button_Download.Click += new System.EventHandler(this.Button_Download_Click);
            // 
            // Button_Upload
            // 
            this.Button_Upload.Location = new System.Drawing.Point(495, 205);
            this.Button_Upload.Name = "Button_Upload";
            this.Button_Upload.Size = new System.Drawing.Size(100, 35);
            this.Button_Upload.TabIndex = 69;
            this.Button_Upload.Text = "上传";
            this.Button_Upload.Click += new System.EventHandler(this.Button_Upload_Click);
            // 
            // ProgressBar_ISP
            // 
            this.ProgressBar_ISP.Location = new System.Drawing.Point(385, 250);
            this.ProgressBar_ISP.Name = "ProgressBar_ISP";
            this.ProgressBar_ISP.Size = new System.Drawing.Size(360, 20);
            this.ProgressBar_ISP.TabIndex = 70;
            // 
            // richTextBox_Info
            // 
            this.richTextBox_Info.BackColor = System.Drawing.Color.White;
            this.richTextBox_Info.Location = new System.Drawing.Point(385, 280);
            this.richTextBox_Info.Name = "richTextBox_Info";
            this.richTextBox_Info.ReadOnly = true;
            this.richTextBox_Info.Size = new System.Drawing.Size(360, 235);
            this.richTextBox_Info.TabIndex = 71;
            this.richTextBox_Info.Text = "";
            // 
            // Timer_SerialPort
            // 
            this.Timer_SerialPort.Interval = 1000;
            this.Timer_SerialPort.Tick += new System.EventHandler(this.Timer_SerialPort_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(757, 525);
            this.Controls.Add(this.GroupBox_Setting);
            this.Controls.Add(this.GroupBox_HexFile);
            this.Controls.Add(this.GroupBox_Option);
            this.Controls.Add(this.GroupBox_Protect);
            this.Controls.Add(this.GroupBox_AutoNumber);
            this.Controls.Add(this.Button_Download);
            this.Controls.Add(this.Button_Upload);
            this.Controls.Add(this.ProgressBar_ISP);
            this.Controls.Add(this.richTextBox_Info);
            this.Controls.Add(this.MenuStrip_ISP);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.MenuStrip_ISP;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "GARLATIX";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.MenuStrip_ISP.ResumeLayout(false);
            this.MenuStrip_ISP.PerformLayout();
            this.GroupBox_Setting.ResumeLayout(false);
            this.GroupBox_Setting.PerformLayout();
            this.Panel_Duplex.ResumeLayout(false);
            this.Panel_Duplex.PerformLayout();
            this.GroupBox_HexFile.ResumeLayout(false);
            this.GroupBox_HexFile.PerformLayout();
            this.GroupBox_Option.ResumeLayout(false);
            this.GroupBox_Option.PerformLayout();
            this.GroupBox_Protect.ResumeLayout(false);
            this.GroupBox_Protect.PerformLayout();
            this.Panel_Disorder.ResumeLayout(false);
            this.Panel_Disorder.PerformLayout();
            this.GroupBox_AutoNumber.ResumeLayout(false);
            this.GroupBox_AutoNumber.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.MenuStrip MenuStrip_ISP;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Language;
        internal System.Windows.Forms.ToolStripMenuItem ChineseToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem EnglishToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem DevModeToolStripMenuItem;
        internal System.Windows.Forms.GroupBox GroupBox_Setting;
        internal System.Windows.Forms.Label label_Port;
        internal System.Windows.Forms.ComboBox ComboBox_COM;
        internal System.Windows.Forms.Label label_TargetMCU;
        internal System.Windows.Forms.ComboBox ComboBox_TargetMCU;
        internal System.Windows.Forms.Label Label_Frequency;
        internal System.Windows.Forms.Label label_ComFreq;
        internal System.Windows.Forms.ComboBox ComboBox_Frequency;
        internal System.Windows.Forms.Panel Panel_Duplex;
        internal System.Windows.Forms.RadioButton RadioButton_HalfDuplex;
        internal System.Windows.Forms.RadioButton RadioButton_FullDuplex;
        internal System.Windows.Forms.Label label_StartAddress;
        internal System.Windows.Forms.TextBox TextBox_StartAddress;
        internal System.Windows.Forms.Label label_FlashSize;
        internal System.Windows.Forms.TextBox TextBox_FlashSize;
        internal System.Windows.Forms.Label label_PageSize;
        internal System.Windows.Forms.TextBox TextBox_PageSize;
        internal System.Windows.Forms.Label label_PageCount;
        internal System.Windows.Forms.TextBox TextBox_PageCount;
        internal System.Windows.Forms.GroupBox GroupBox_HexFile;
        internal System.Windows.Forms.TextBox TextBox_HexFile;
        internal System.Windows.Forms.PictureBox PictureBox_hexFile;
        internal System.Windows.Forms.GroupBox GroupBox_Option;
        internal System.Windows.Forms.CheckBox CheckBox_Erase;
        internal System.Windows.Forms.RadioButton RadioButton_ChipErase;
        internal System.Windows.Forms.RadioButton RadioButton_PageErase;
        internal System.Windows.Forms.CheckBox CheckBox_BlankCheck;
        internal System.Windows.Forms.CheckBox CheckBox_Program;
        internal System.Windows.Forms.CheckBox CheckBox_Verify;
        internal System.Windows.Forms.GroupBox GroupBox_Protect;
        internal System.Windows.Forms.CheckBox CheckBox_Encrypt;
        internal System.Windows.Forms.CheckBox CheckBox_Encrypt2;
        internal System.Windows.Forms.CheckBox checkBox_Encrypt3;
        internal System.Windows.Forms.Label label_Password;
        internal System.Windows.Forms.TextBox TextBox_Password;
        internal System.Windows.Forms.CheckBox CheckBox_Disorder;
        internal System.Windows.Forms.TextBox TextBox_Disorder;
        internal System.Windows.Forms.Panel Panel_Disorder;
        internal System.Windows.Forms.CheckBox cb1;
        internal System.Windows.Forms.CheckBox cb2;
        internal System.Windows.Forms.CheckBox cb3;
        internal System.Windows.Forms.CheckBox cb4;
        internal System.Windows.Forms.CheckBox cb5;
        internal System.Windows.Forms.CheckBox cb6;
        internal System.Windows.Forms.CheckBox cb7;
        internal System.Windows.Forms.CheckBox cb8;
        internal System.Windows.Forms.CheckBox cb9;
        internal System.Windows.Forms.CheckBox cb10;
        internal System.Windows.Forms.CheckBox cb11;
        internal System.Windows.Forms.CheckBox cb12;
        internal System.Windows.Forms.CheckBox cb13;
        internal System.Windows.Forms.CheckBox cb14;
        internal System.Windows.Forms.GroupBox GroupBox_AutoNumber;
        internal System.Windows.Forms.CheckBox CheckBox_AutoNumber;
        internal System.Windows.Forms.Label label_NumberAddress;
        internal System.Windows.Forms.TextBox TextBox_NumberAddress;
        internal System.Windows.Forms.Label label_StartNumber;
        internal System.Windows.Forms.TextBox TextBox_StartNumber;
        internal System.Windows.Forms.Label label_Length;
        internal System.Windows.Forms.TextBox TextBox_Length;
        internal System.Windows.Forms.Label label_Interval;
        internal System.Windows.Forms.TextBox TextBox_Interval;
        internal System.Windows.Forms.Button Button_OpenClose;
        internal System.Windows.Forms.Label label_CurrentNumber;
        internal System.Windows.Forms.Label Label_CurrentNumbers;
        internal System.Windows.Forms.Label label_HistoryNumber;
        internal System.Windows.Forms.Label Label_HistoryNumbers;
        internal System.Windows.Forms.Button Button_Download;
        internal System.Windows.Forms.Button Button_Upload;
        internal System.Windows.Forms.ProgressBar ProgressBar_ISP;
        internal System.Windows.Forms.RichTextBox richTextBox_Info;
        internal System.Windows.Forms.OpenFileDialog OpenFileDialog_ISP;
        internal System.Windows.Forms.SaveFileDialog SaveFileDialog_ISP;
        internal System.IO.Ports.SerialPort SerialPort_Communiction;
        internal System.Windows.Forms.Timer Timer_SerialPort;
    }
}
