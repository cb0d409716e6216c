/*
 * Holds the serial-link, logging and option-reading parts of the main window. It lists the
 * available ports, turns bytes to and from hex text, writes frames after clearing both port
 * buffers, and then polls for a reply of a fixed length until a timer-driven flag reports a
 * timeout. Loading a hex file fills HexData and segsInfo. For some MCU names, the option words and
 * password found at fixed flash addresses then set the encryption and disorder controls. Log lines
 * go to the rich text box through BeginInvoke, and also to the console when args is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GARLATIX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Refills the port list only when its contents differ from the system's port names in
        /// either direction, so the current selection survives when nothing has changed.
        /// </summary>
        private void UpdateSerialPort()
        {
            //检测当前有哪些串口被使用，显示在串口选择下拉列表中
            try
            {
                string[] ArryPort = SerialPort.GetPortNames();  //选择当前系统的有效串口
                // The two Except calls are a set comparison in both directions. A port that was
                // added and a port that was removed both trigger the refill, while a mere change
                // of order does not.
                if (ComboBox_COM.Items.Cast<string>()
                    .Except(ArryPort)
                    .Count() > 0
                    || ArryPort.Except(ComboBox_COM.Items.Cast<string>()).Count() > 0)
                {
                    ComboBox_COM.Items.Clear();
                    ComboBox_COM.Items.AddRange(ArryPort);
                    // With no ports, Items[0] throws, and the catch below logs that the computer
                    // has no serial port.
                    ComboBox_COM.SelectedItem = ComboBox_COM.Items[0];
                }
            }
            catch
            {
                #region 日志函数
                LogInfo("没有串口! 请给本计算机安装一个串口！");
                #endregion
            }
        }

        #region Hex字符串与Byte[]互相转换
        /// <summary>
        /// 16进制字符传转为byte数值列
        /// </summary>
        /// <param name="s">16进制 单个字符串</param>
        private byte[] HexStringToByteArray(string s)
        {
            // Spaces are removed first, so "0A 1B" and "0A1B" both give { 0x0A, 0x1B }.
            s = s.Replace(" ", "");
            // Each pair of hex digits becomes one byte, so the length is halved. With an odd
            // length, the last Substring(i, 2) throws ArgumentOutOfRangeException.
            byte[] buffer = new byte[s.Length / 2];

            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);

            return buffer;
        }

        /// <summary>
        /// byte数组转字符串
        /// </summary>
        /// <param name="data"> byte数组 </param>
        private string ByteArrayToHexString(byte[] data)
        {
            // Each byte takes three characters: two hex digits plus a space.
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            // For example, { 0x0A, 0xFF } becomes "0A FF ", uppercased and ending in a space.
            return sb.ToString().ToUpper();
        }
        #endregion

        #region 串口向外发送1组字节的函数
        /// <summary>
        /// Returns 0 when the write succeeds and 1 when any exception is raised, such as when the
        /// port is closed.
        /// </summary>
        public byte SerialOutBytes(byte[] buffer, int offset, int count)
        {
            try
            {
                // Both buffers are cleared before the write. This way, the next SerialInBytes call
                // counts only bytes that arrive after this frame, not stale data.
                SerialPort_Communiction.DiscardInBuffer();
                SerialPort_Communiction.DiscardOutBuffer();
                SerialPort_Communiction.Write(buffer, offset, count);
                #region DEBUG输出
                if (DevMode)
                {
                    // The debug line shows the whole buffer, whatever offset and count are.
                    LogInfo("|:-->" + ByteArrayToHexString(buffer), InfoColor.Green);
                }
                #endregion
                return 0;
            }
            catch
            {
                return 1;
            }
        }
        #endregion

        #region 串口超时接收数据函数
        /// <summary>         
        /// 串口接收nBytes个数的数据         
        /// </summary>        
        /// <param name="ReadBytesCount">要接收的字节数</param>         
        /// <param name="TimeOut">超时时间(ms)</param>         
        public byte SerialInBytes(int ReadBytesCount, uint TimeOut)
        {
            // The loop polls BytesToRead for the requested byte count and does not wait for the
            // DataReceived event, so ReceivedBytesThreshold (which Mono does not implement) is not
            // needed.
            SerialRecieveFlag = false;
            //设置超时             
            SerialTimer.Interval = TimeOut;
            // Nothing in this method sets SerialTimeOutFlag to true. The wait ends on timeout only
            // when other code raises that flag after the timer interval passes.
            SerialTimer.Enabled = true;
            SerialTimer.Start();
            while (SerialRecieveFlag == false)
            {
                #region 串口读取数据
                try
                {
                    // ReceiveData is reallocated on every pass. On success it holds exactly
                    // ReadBytesCount bytes, and callers read the reply from this field.
                    ReceiveData = new byte[ReadBytesCount];
                    // Bytes are read only once the full count is waiting. A partial reply stays in
                    // the driver buffer until it completes or the timeout fires.
                    if (SerialPort_Communiction.BytesToRead >= ReadBytesCount)
                    {
                        SerialPort_Communiction.Read(ReceiveData, 0, ReadBytesCount);
                        SerialRecieveFlag = true;
                        #region DEBUG输出
                        if (DevMode)
                        {
                            LogInfo("|:<--" + ByteArrayToHexString(ReceiveData), InfoColor.Red);
                        }
                        #endregion
                        break;
                    }
                }
                catch
                {
                    /*串口异常*/
                    SerialTimer.Stop();
                    // Any port exception ends the wait with result 1 and clears the timeout flag
                    // so the next call starts clean.
                    SerialTimeOutFlag = false;
                    return 1;
                }
                #endregion
                #region 超时处理
                // On timeout, whatever partial reply has arrived is drained and logged in red. If
                // nothing arrived, a timeout message is logged instead. Either way the result is
                // 1.
                if (SerialTimeOutFlag)
                {
                    SerialTimeOutFlag = false;
                    SerialTimer.Stop();
                    SerialTimer.Enabled = false;
                    #region 超时输出
                    if (SerialPort_Communiction.BytesToRead > 0)
                    {
                        byte[] data = new byte[SerialPort_Communiction.BytesToRead];
                        SerialPort_Communiction.Read(data, 0, data.Length);
                        LogInfo("|:<--" + ByteArrayToHexString(data), InfoColor.Red);
                    }
                    else
                    {
                        LogInfo("串口操作超时！");
                    }
                    #endregion
                    return 1;
                }
                #endregion
            }
            #region 超时常规处理
            // Normal exit after a full read. The timer is stopped and the flag is cleared so a
            // late tick cannot affect the next call. Returns 0.
            SerialTimeOutFlag = false;
            SerialTimer.Stop();
            SerialTimer.Enabled = false;
            #endregion
            return 0;
        }
        /// <summary>         
        /// 串口接收nBytes个数的数据         
        /// </summary>        
        /// <param name="ReadBytesCount">要接收的字节数</param>         
        /// <param name="TimeOut">超时时间(ms)</param>
        /// <param name="logInfo">记录信息</param>
        public byte SerialInBytes(int ReadBytesCount, uint TimeOut, string logInfo)
        {
            // Same polling as the two-argument overload, but with the results reversed. A timeout
            // logs logInfo and returns 0. Receiving all ReadBytesCount bytes logs a fixed failure
            // message and returns 1. An exception also returns 1.
            SerialRecieveFlag = false;
            //设置超时             
            SerialTimer.Interval = TimeOut;
            SerialTimer.Enabled = true;
            SerialTimer.Start();
            while (SerialRecieveFlag == false)
            {
                #region 串口读取数据
                try
                {
                    ReceiveData = new byte[ReadBytesCount];
                    if (SerialPort_Communiction.BytesToRead >= ReadBytesCount)
                    {
                        SerialPort_Communiction.Read(ReceiveData, 0, ReadBytesCount);
                        SerialRecieveFlag = true;
                        #region DEBUG输出
                        if (DevMode)
                        {
                            LogInfo("|:<--" + ByteArrayToHexString(ReceiveData), InfoColor.Red);
                        }
                        #endregion
                        break;
                    }
                }
                catch
                {
                    /*串口异常*/
                    SerialTimer.Stop();
                    SerialTimeOutFlag = false;
                    return 1;
                }
                #endregion
                #region 超时处理
                if (SerialTimeOutFlag)
                {
                    SerialTimeOutFlag = false;
                    SerialTimer.Stop();
                    SerialTimer.Enabled = false;
                    #region 超时输出
                    // The partial bytes are not drained or shown here, unlike in the other
                    // overload.
                    LogInfo(logInfo);
                    #endregion
                    return 0;
                }
                #endregion
            }
            #region 超时常规处理
            SerialTimeOutFlag = false;
            SerialTimer.Stop();
            SerialTimer.Enabled = false;
            // Reached only when the full reply arrived, which this overload treats as failure.
            LogInfo("读保护失败！");
            #endregion
            return 1;
        }
        #endregion

        #region  串口日志输出
        /// <summary>
        /// Appends a timestamped line of the form "&lt;--time--&gt;Info". Red is used for
        /// InfoColor.Red and green for every other value.
        /// </summary>
        public void LogInfo(string Info, InfoColor Color)
        {
            // BeginInvoke queues the append on the text box's UI thread and returns at once, so
            // this can be called from worker threads. Lines from one thread keep their order.
            richTextBox_Info.BeginInvoke(new EventHandler(delegate
            {
                // The first entry gets no leading line break. Later entries start with "\r\n", so
                // the box never begins with an empty line.
                if (richTextBox_Info.Text == "")
                {
                    // SelectionColor is set before AppendText so that only the new text takes the
                    // colour.
                    if(Color == InfoColor.Red)
                    {
                        richTextBox_Info.SelectionColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        richTextBox_Info.SelectionColor = System.Drawing.Color.Green;
                    }
                    richTextBox_Info.AppendText("<--" + System.DateTime.Now + "-->" + Info);
                    richTextBox_Info.ScrollToCaret();
                }
                else
                {
                    if (Color == InfoColor.Red)
                    {
                        richTextBox_Info.SelectionColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        richTextBox_Info.SelectionColor = System.Drawing.Color.Green;
                    }
                    richTextBox_Info.AppendText("\r\n<--" + System.DateTime.Now + "-->" + Info);
                    richTextBox_Info.ScrollToCaret();
                }
            }));
            // The console copy is written right away, possibly before the queued UI append runs.
            if (args.Length > 0)
            {
                System.Console.WriteLine(Info);
            }
        }
        /// <summary>
        /// Neutral log line in purple, with the same timestamp format and first-line rule as the
        /// coloured overload.
        /// </summary>
        public void LogInfo(string Info)
        {
            richTextBox_Info.BeginInvoke(new EventHandler(delegate
            {
                richTextBox_Info.SelectionColor = System.Drawing.Color.Purple;
                if (richTextBox_Info.Text == "")
                {
                    richTextBox_Info.AppendText("<--" + System.DateTime.Now + "-->" + Info);
                    richTextBox_Info.ScrollToCaret();
                }
                else
                {
                    richTextBox_Info.AppendText("\r\n<--" + System.DateTime.Now + "-->" + Info);
                    richTextBox_Info.ScrollToCaret();
                }
            }));
            if (args.Length > 0)
            {
                System.Console.WriteLine(Info);
            }
        }
        #endregion

        #region Command模式选择
        private void PictureBox_hexFile_Click(object sender, EventArgs e)
        {
            //打开单个hex文件
            OpenFileDialog_ISP.Filter = "Hex(*.hex)|*.hex";
            // The name is cleared so the dialog does not preselect the previous file.
            OpenFileDialog_ISP.FileName = "";
            DialogResult dialog_result = OpenFileDialog_ISP.ShowDialog();
            if (dialog_result == DialogResult.OK)
            {
                TextBox_HexFile.Text = OpenFileDialog_ISP.FileName;
                // The result of DecodeHexFile is not checked here; a decode error has already been
                // logged red.
                DecodeHexFile();
            }
        }
        /// <summary>
        /// 解码TextBox_HexFile中的文件；M010、M012系列随后按文件内容设置加密选项
        /// </summary>
        private byte DecodeHexFile()
        {
            // A nonzero result from the decoder means the file was rejected. In that case nothing
            // else is scanned, and the encryption controls keep their earlier state.
            if (file_processer.IntelHexFormatDecode(TextBox_HexFile.Text, ref HexData, segsInfo) != 0)
            {
                LogInfo("Hex文件格式错误！", InfoColor.Red);
                return 1;
            }
            // Only these four MCU names have their option bytes read from the file. Other targets
            // leave the encryption controls unchanged.
            if (SelectedMCU.MCUName == "HC32F460xExx" || SelectedMCU.MCUName == "HC32D391")
                M010EncryptionSet();
            else if (SelectedMCU.MCUName == "HC32F120" || SelectedMCU.MCUName == "HC32M120")
                M012EncryptionSet();
            return 0;
        }
        #endregion
        #region 功能选项
        #region 检查烧录HEX文件是否含有M010读\M012写保护功能，含有则默认打开，M010/012的IAP区域的首地址是固定的400H
        /// <summary>
        /// Scans every byte of every decoded segment for the flash addresses 0x410, 0x414 and
        /// 0x418. Segment i covers flashAddr[i] to flashAddr[i] + Len[i] - 1, and its bytes start
        /// at HexData[Offset[i]]. The controls are updated through BeginInvoke. When a word runs
        /// past the end of HexData, the catch branches set the controls directly.
        /// </summary>
        public void M010EncryptionSet()
        {
            uint Encrypt1 = 0x00;
            string passWord = string.Empty;
            uint Encrypt2 = 0x00;
            uint DisorderEn = 0x00;
            ushort Disorder = 0x0000;
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;                  //暂存段数
            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    if (segs.flashAddr[i] + j == 0x410)
                    {
                        try
                        {
                            // Little-endian 32-bit word: bytes 78 56 34 12 give 0x12345678. Each
                            // part fills its own byte, so mixing + and | gives the same value as
                            // using | alone.
                            Encrypt1 = HexData[segs.Offset[i] + j]
                                + ((uint)HexData[segs.Offset[i] + j + 1] << 8)
                                | ((uint)HexData[segs.Offset[i] + j + 2] << 16)
                                | ((uint)HexData[segs.Offset[i] + j + 3] << 24);
                            passWord = GetPassWordFromHex("M010");
                            // The password is read before M010SetPassWord2FFInHex blanks those
                            // bytes at the end of this method, so the text box receives the value
                            // stored in the file.
                            CheckBox_Encrypt.BeginInvoke(new Action(() =>
                            {
                                if (Encrypt1 == ENCRYPTE_LV1_EN)
                                {
                                    CheckBox_Encrypt.Checked = true;
                                    TextBox_Password.Text = passWord;
                                }
                                else
                                {
                                    CheckBox_Encrypt.Checked = false;
                                    TextBox_Password.Text = "";
                                }
                            }));
                        }
                        catch
                        {
                            CheckBox_Encrypt.Checked = false;
                            TextBox_Password.Text = "";
                        }
                    }
                    if (segs.flashAddr[i] + j == 0x414)
                    {
                        try
                        {
                            Encrypt2 = HexData[segs.Offset[i] + j]
                                + ((uint)HexData[segs.Offset[i] + j + 1] << 8)
                                | ((uint)HexData[segs.Offset[i] + j + 2] << 16)
                                | ((uint)HexData[segs.Offset[i] + j + 3] << 24);

                            CheckBox_Encrypt2.BeginInvoke(new Action(() =>
                            {
                                if (Encrypt2 == ENCRYPTE_LV2_EN)
                                    CheckBox_Encrypt2.Checked = true;
                                else
                                    CheckBox_Encrypt2.Checked = false;
                            }));
                        }
                        catch
                        {
                            CheckBox_Encrypt2.Checked = false;
                        }
                    }
                    if (segs.flashAddr[i] + j == 0x418)
                    {
                        try
                        {
                            DisorderEn = HexData[segs.Offset[i] + j]
                                + ((uint)HexData[segs.Offset[i] + j+1] << 8)
                                | ((uint)HexData[segs.Offset[i] + j+2] << 16)
                                | ((uint)HexData[segs.Offset[i] + j + 3] << 24);

                            // The two bytes after the word at 0x418 form a little-endian 16-bit
                            // value. The mask 0x7FFE clears bit 0 and bit 15, so bytes FF FF show
                            // as "7FFE".
                            Disorder = (ushort) 
                                ((HexData[segs.Offset[i] + j + 4]+ ((HexData[segs.Offset[i] + j + 5])<<8))&0x7FFE);
                            CheckBox_Disorder.BeginInvoke(new Action(() => 
                            {
                                if (DisorderEn == PAGE_DISORDER_EN)
                                {
                                    CheckBox_Disorder.Checked = true;
                                    TextBox_Disorder.Text = Disorder.ToString("X4");
                                }
                                else
                                {
                                    CheckBox_Disorder.Checked = false;
                                    TextBox_Disorder.Clear();
                                }
                            }));
                        }
                        catch
                        {
                            CheckBox_Disorder.Checked = false;
                            TextBox_Disorder.Clear();
                        }
                    }
                }
            }
            // Runs after the scan, and whether or not any option word was found.
            M010SetPassWord2FFInHex();              //7FFEC 后面的12个字节置为FF
        }
        /// <summary>
        /// Returns the 12 bytes at the MCU type's password address as ASCII text. Bytes above 0x7F
        /// become '?'. The result is empty for an unknown type, when no segment covers the address,
        /// or when the 12 bytes run past HexData.
        /// </summary>
        private string GetPassWordFromHex(string mcuType)
        {
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;                  //暂存段数
            string passWord = string.Empty;

            int passWordAddress;                            //起始地址
            if(mcuType == "M010")
            {
                passWordAddress = 0x7FFEC;                        //M010密码存储的地址
            }
            else if(mcuType == "M012")
            {
                passWordAddress = 0xD0;                           //M012密码存储的地址
            }
            else
            {
                return passWord;
            }

            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    if (segs.flashAddr[i] + j == passWordAddress)
                    {
                        // The 12-byte length is the same count that M010SetPassWord2FFInHex
                        // overwrites.
                        byte[] passWordByteArray = new byte[12];          //截取存储的12个字节的密码
                        try
                        {
                            for (int k = 0; k < 12; k++)
                            {
                                passWordByteArray[k] = HexData[segs.Offset[i] + j + k];
                            }
                            passWord = Encoding.ASCII.GetString(passWordByteArray);
                        }
                        catch
                        {
                            // passWord has not been assigned yet at this point, so a short buffer
                            // returns an empty string rather than a partial one.
                            return passWord;
                        }
                        // The break leaves only the segment loop in progress. If a later segment
                        // also covers the address, its bytes replace the earlier result.
                        break;
                    }
                }
            }
            return passWord;
        }
        /// <summary>
        /// Overwrites the 12 bytes from flash address 0x7FFEC with 0xFF in HexData. This changes
        /// the image that is later built from HexData.
        /// </summary>
        private void M010SetPassWord2FFInHex()
        {
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;                  //暂存段数

            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    if (segs.flashAddr[i] + j == 0x7FFEC)
                    {
                        try
                        {
                            for (int k = 0; k < 12; k++)
                            {
                                // If the 12 bytes run past HexData, the bytes already written stay
                                // 0xFF, the exception is swallowed, and the rest are left
                                // unchanged.
                                HexData[segs.Offset[i] + j + k] = 0xFF;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works like M010EncryptionSet, but reads the words at 0xC8 and 0xCC and the password at
        /// 0xD0. It has no disorder word and does not blank the password bytes.
        /// </summary>
        public void M012EncryptionSet()
        {
            uint Encrypt1 = 0x00;
            string passWord = string.Empty;
            uint Encrypt2 = 0x00;
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;                  //暂存段数
            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    if (segs.flashAddr[i] + j == 0xC8)
                    {
                        try
                        {
                            Encrypt1 = HexData[segs.Offset[i] + j]
                                + ((uint)HexData[segs.Offset[i] + j + 1] << 8)
                                | ((uint)HexData[segs.Offset[i] + j + 2] << 16)
                                | ((uint)HexData[segs.Offset[i] + j + 3] << 24);
                            passWord = GetPassWordFromHex("M012");
                            CheckBox_Encrypt.BeginInvoke(new Action(() =>
                            {
                                if (Encrypt1 == ENCRYPTE_LV1_EN)
                                {
                                    CheckBox_Encrypt.Checked = true;
                                    TextBox_Password.Text = passWord;
                                }
                                else
                                {
                                    CheckBox_Encrypt.Checked = false;
                                    TextBox_Password.Text = "";
                                }
                            }));
                        }
                        catch
                        {
                            CheckBox_Encrypt.Checked = false;
                            TextBox_Password.Text = "";
                        }
                    }
                    if (segs.flashAddr[i] + j == 0xCC)
                    {
                        try
                        {
                            Encrypt2 = HexData[segs.Offset[i] + j]
                                + ((uint)HexData[segs.Offset[i] + j + 1] << 8)
                                | ((uint)HexData[segs.Offset[i] + j + 2] << 16)
                                | ((uint)HexData[segs.Offset[i] + j + 3] << 24);

                            CheckBox_Encrypt2.BeginInvoke(new Action(() =>
                            {
                                if (Encrypt2 == ENCRYPTE_LV2_EN)
                                    CheckBox_Encrypt2.Checked = true;
                                else
                                    CheckBox_Encrypt2.Checked = false;
                            }));
                        }
                        catch
                        {
                            CheckBox_Encrypt2.Checked = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region CheckBox_AutoNumber_CheckedChanged函数
        private void CheckBox_AutoNumber_CheckedChanged(object sender, EventArgs e)
        {
            if (CheckBox_AutoNumber.Checked)
            {
                TextBox_NumberAddress.Enabled = true;
                TextBox_StartNumber.Enabled = true;
                TextBox_Length.Enabled = true;
                TextBox_Interval.Enabled = true;
                Button_OpenClose.Enabled = true;
                // The current-number label is cleared whenever the feature is turned back on. The
                // Open/Close button text is left as it was.
                Label_CurrentNumbers.Text = "";
            }
            else          //自动序号功能未勾选
            {
                TextBox_NumberAddress.Enabled = false;
                TextBox_StartNumber.Enabled = false;
                TextBox_Length.Enabled = false;
                TextBox_Interval.Enabled = false;
                Button_OpenClose.Enabled = false;
            }
        }
        #endregion

        #region Button_OpenClose_Click函数
        private void Button_OpenClose_Click(object sender, EventArgs e)
        {
            // The button text in either language serves as the on/off state. Any other text is
            // treated as the "close" branch.
            if (Button_OpenClose.Text == "Open" || Button_OpenClose.Text == "启用")
            {
                if (TextBox_NumberAddress.Text == "")
                {
                    LogInfo("错误: 参数不能为空，请填写");
                    TextBox_NumberAddress.Focus();
                    return;
                }
                if (TextBox_StartNumber.Text == "")
                {
                    LogInfo("错误: 参数不能为空，请填写");
                    TextBox_StartNumber.Focus();
                    return;
                }
                if (TextBox_Length.Text == "")
                {
                    LogInfo("错误: 参数不能为空，请填写");
                    TextBox_Length.Focus();
                    return;
                }
                if (TextBox_Interval.Text == "")
                {
                    LogInfo("错误: 参数不能为空，请填写");
                    TextBox_Interval.Focus();
                    return;
                }
                try
                {
                    // The number address is parsed as hex. The start number, length and interval
                    // are parsed as decimal. Each parse failure selects the field and returns
                    // before the later fields are read.
                    NumberAdderss = Convert.ToUInt32(TextBox_NumberAddress.Text, 16);
                }
                catch
                {
                    LogInfo("错误: 参数格式错误，请重新填写");
                    TextBox_NumberAddress.SelectAll();
                    TextBox_NumberAddress.Focus();
                    return;
                }
                try
                {
                    StartNumber = Convert.ToUInt32(TextBox_StartNumber.Text, 10);
                }
                catch
                {
                    LogInfo("错误: 参数格式错误，请重新填写");
                    TextBox_StartNumber.SelectAll();
                    TextBox_StartNumber.Focus();
                    return;
                }
                try
                {
                    NumberLength = Convert.ToUInt32(TextBox_Length.Text, 10);
                }
                catch
                {
                    LogInfo("错误: 参数格式错误，请重新填写");
                    TextBox_Length.SelectAll();
                    TextBox_Length.Focus();
                    return;
                }
                try
                {
                    NumberInterval = Convert.ToUInt32(TextBox_Interval.Text, 10);
                }
                catch
                {
                    LogInfo("错误: 参数格式错误，请重新填写");
                    TextBox_Interval.SelectAll();
                    TextBox_Interval.Focus();
                    return;
                }
                // The 4 bytes starting at NumberAdderss must end at or before the flash end, which
                // is start + pageSize * pageCount. For example, with start 0, page 512 and count
                // 256, the end is 0x20000: 0x1FFFC is accepted, and 0x1FFFD gives 0x20001 and is
                // rejected.
                if ((Convert.ToUInt32(TextBox_StartAddress.Text, 16) +
                    (Convert.ToUInt32(TextBox_PageSize.Text, 10) * Convert.ToUInt32(TextBox_PageCount.Text, 10)))
                    < (NumberAdderss + 4))
                {
                    LogInfo("错误: 参数格式错误，请重新填写");
                    TextBox_NumberAddress.SelectAll();
                    TextBox_NumberAddress.Focus();
                }
                else
                {
                    // The four parsed fields are assigned before this check, so they already hold
                    // the new values even when the check rejects the address.
                    CurrentNumber = StartNumber;
                    Label_CurrentNumbers.Text = CurrentNumber.ToString();
                    TextBox_NumberAddress.Enabled = false;
                    TextBox_StartNumber.Enabled = false;
                    TextBox_Interval.Enabled = false;
                    TextBox_Length.Enabled = false;
                    if (ChineseToolStripMenuItem.Checked)
                        Button_OpenClose.Text = "关闭";
                    else
                        Button_OpenClose.Text = "Close";
                }
            }
            else
            {
                TextBox_NumberAddress.Enabled = true;
                TextBox_StartNumber.Enabled = true;
                TextBox_Interval.Enabled = true;
                TextBox_Length.Enabled = true;
                if (ChineseToolStripMenuItem.Checked)
                    Button_OpenClose.Text = "启用";
                else
                    Button_OpenClose.Text = "Open";
            }
        }
        #endregion

        #region 限制文本输入框参数只能输入数字或十六进制字母
        private void TextBox_Hex_Keyress(object sender, KeyPressEventArgs e)
        {
            char theChr = char.ToUpper(e.KeyChar);
            if (theChr == (char)8) return;  //Backspace
            // After ToUpper, the range '/'..':' (exclusive) is '0' to '9', so lowercase hex
            // letters also pass the next test.
            if (theChr > '/' && theChr < ':') return;
            // The range '@'..'G' (exclusive) is 'A' to 'F'.
            if (theChr > '@' && theChr < 'G') return;
            // Setting Handled discards every other typed character. Backspace (char 8) was let
            // through above.
            e.Handled = true;
        }
        private void TextBox_Num_KeyPress(object sender, KeyPressEventArgs e)
        {
            char theChr = char.ToUpper(e.KeyChar);
            if (theChr == (char)8) return;    //Backspace
            if (theChr > '/' && theChr < ':') return;
            e.Handled = true;
        }
        #endregion

        #region 乱序功能操作
        private void Flash_DisorderChecked(bool check)
        {
            // Goes through controls cb1 to cb14; n stops before 15. Find searches nested
            // containers, and First throws if any of these names is missing.
            for (int n = 1; n < 15; n++)
            {
                string s = "cb" + n.ToString();
                ((CheckBox)this.Controls.Find(s, true).First()).Checked = check;
            }
        }
        private void Flash_DisorderEnabled(bool enable)
        {
            for (int n = 1; n < 15; n++)
            {
                string s = "cb" + n.ToString();
                ((CheckBox)this.Controls.Find(s, true).First()).Enabled = enable;
            }
        }
        #endregion

        #region 目标芯片选择改变
        /// <summary>
        /// 修改选择芯片的型号
        /// 更新相关配置信息
        /// </summary>
        private void ComboBox_TargetMCU_SelectedIndexChanged(object sender, EventArgs e)
        {
            // First throws when no entry matches the combo text, so every name in the combo box
            // must also be in MCUList.
            SelectedMCU = MCUList.Where(mcu => mcu.MCUName == ComboBox_TargetMCU.Text).First();
            TextBox_StartAddress.Text = SelectedMCU.StartAddress;
            TextBox_PageSize.Text = SelectedMCU.PageSize;
            TextBox_PageCount.Text = SelectedMCU.PageCount;
            TextBox_FlashSize.Text = SelectedMCU.FlashSize;
            ComboBox_Frequency.Items.Clear();
            ComboBox_Frequency.Items.AddRange(SelectedMCU.FrequenceList);
            ComboBox_Frequency.SelectedIndex = 0;
            // Unchecking here runs CheckBox_AutoNumber_CheckedChanged if the box was checked,
            // which disables the numbering inputs for the new chip.
            CheckBox_AutoNumber.Checked = false;

            // These four targets show Label_Frequency in place of label_ComFreq.
            if ((SelectedMCU.MCUName == "HC32L15xxA") ||
                (SelectedMCU.MCUName == "HC32L15xx8") ||
                (SelectedMCU.MCUName == "HC32F146xA/HC32M140xA") ||
                (SelectedMCU.MCUName == "HC32F146x8/HC32M140x8"))
            {
                label_ComFreq.Visible = false;
                Label_Frequency.Visible = true;
            }
            else
            {
                label_ComFreq.Visible = true;
                Label_Frequency.Visible = false;
            }

            // The log box is replaced with the chip's connection text, which clears earlier log
            // lines. This means the next LogInfo call will again start without a leading line
            // break.
            richTextBox_Info.ForeColor = Color.Purple;
            richTextBox_Info.Text = SelectedMCU.IspConnection;
            // ViewSet runs last, after the shared fields and SelectedMCU are updated.
            ViewSet(SelectedMCU);
        }
        #endregion
        #endregion
    }
}
