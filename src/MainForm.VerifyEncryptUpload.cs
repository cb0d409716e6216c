/*
 * Talks to the target MCU over the serial ISP protocol: every command frame starts with 0x49 and a
 * length byte, followed by a 4-byte address, option or length bytes, and an 8-bit CheckSum of
 * everything before it. Each frame is sent with SerialOutBytes. The reply is read into the shared
 * ReceiveData field, and the matching ACK helper checks it. Verification compares a checksum
 * computed by the device with the 16-bit byte sum of HexData, and on a match it advances the
 * auto-numbering. Encryption writes passwords, enable words and write-protect words through Write,
 * depending on the checkboxes and the MCU type. Upload reads flash in 512-byte chunks, turns it
 * into Intel HEX records with Bin2Hex, and saves them after a dialog on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.IO;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace GARLATIX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Filled by IntelHexFormatDecode in UploadReadProcess. The checksum helpers index it
        /// through segsInfo.Offset, so HexData and segsInfo must come from the same decode.
        /// </summary>
        public static byte[] HexData = new byte[1];
        /// <summary>
        /// These 32-bit words are copied into write buffers with BitConverter, so they land in the
        /// machine's byte order. readprotect_enable and writeprotect_enable use them, and Encrypt's
        /// read-back check compares against them.
        /// </summary>
        public static uint ENCRYPTE_LV1_EN = 0xAF180402;
        public static uint ENCRYPTE_LV2_EN = 0xA85173AE;
        public static uint PAGE_DISORDER_EN = 0x40777863;
        /// <summary>
        /// Written three times in a row to fill a 12-byte block. Encrypt(string) rebuilds the same
        /// 12-byte pattern to confirm it.
        /// </summary>
        public static uint WRITEPROTECTION_EN = 0x42545048;

        #region 枚举
        /// <summary>
        /// Passed to LogInfo to pick the message colour. Errors and auto-numbering completion use
        /// Red.
        /// </summary>
        public enum InfoColor
        {
            Green = 0,
            Red = 1
        }

        /// <summary>
        /// Status values carried in byte [1] of a device reply, which the ACK helpers return
        /// unchanged. Callers compare their results against Succesful, Fail and Encrypted.
        /// </summary>
        public enum FrameStatus
        {
            Succesful = 0,
            Fail = 1,
            Encrypted = 0x07,
            CrcErr = 0x10,
            UartErr = 0x11,
            CmdNotSupported = 0x20,
            ParameterNotSupported = 0x21,
            CantRead = 0x30,
            CantWrite = 0x31,
            CantJump = 0x32,
            WriteDataFail = 0x40,
            BlankCheckFail = 0x41,
            VerifyFail = 0x42,
        }

        #endregion

        #region 基础功能

        #region 计算校验和
        /// <summary>
        /// Scans every segment for the byte whose flash address is 0x7FFEC. It then sums the 12
        /// HexData bytes from that position, each reduced by 0xFF. The result therefore measures
        /// how far that area's file content differs from erased 0xFF bytes. With 16-bit
        /// wrap-around, 12 bytes of 0x00 give 12 × -255 = -3060. If no segment covers the address,
        /// the result is 0.
        /// </summary>
        private short M010_Security_PassWordArea_CheckSum()
        {
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;
            short addr_check_sum = 0;
            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    // A segment covers the address when flashAddr[i] <= 0x7FFEC < flashAddr[i] +
                    // Len[i]. The position found is used as the index into HexData through that
                    // segment's Offset.
                    if (segs.flashAddr[i] + j == 0x7ffec)
                    {
                        try
                        {
                            for (int k = 0; k < 12; k++)
                            {
                                addr_check_sum += MainForm.HexData[segs.Offset[i] + j + k];
                                // A 0xFF byte contributes nothing, and a 0x01 byte contributes
                                // -254.
                                addr_check_sum -= 0x00ff;
                            }
                        }
                        catch
                        {
                            // If the 12 bytes run past the end of HexData, the indexing throws,
                            // and the sum built so far is returned.
                            return addr_check_sum;
                        }

                        // This only leaves the inner loop, so the remaining segments are still
                        // scanned.
                        break;
                    }
                }
            }
            return addr_check_sum;
        }

        /// <summary>
        /// Byte sum of the first four bytes of CurrentNumber; for example, 0x01020304 gives 1+2+3+4
        /// = 10. CheckSum_By_Seg subtracts it for M010.
        /// </summary>
        private short M010_AutoNum_Area_CheckSum()
        {
            if (AutoNumIn[0] || AutoNumIn[1] || AutoNumIn[2] || AutoNumIn[3])  //只要新写入的数据里面有自动编号区域的数据，这部分的校验和就不再计算
                return 0x0;
            ushort num_check_sum = 0x0;
            byte[] num_bytes = BitConverter.GetBytes(CurrentNumber);
            num_check_sum += num_bytes[0];
            num_check_sum += num_bytes[1];
            num_check_sum += num_bytes[2];
            num_check_sum += num_bytes[3];
            return (short)num_check_sum;
        }

        /// <summary>
        /// Same scheme as the M010 password sum, but over 20 bytes starting at flash address 0xC8.
        /// That range, 0xC8 to 0xDB, holds both the 8-byte enable words that readprotect_enable
        /// writes at 0xC8 and the 12-byte password that readprotectlv1_pwd_write puts at 0xD0.
        /// </summary>
        private short M012_Security_KeyArea_CheckSum()
        {
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;
            short addr_check_sum = 0;
            for (int i = 0; i < segsNum; i++)
            {
                for (int j = 0; j < segs.Len[i]; j++)
                {
                    if (segs.flashAddr[i] + j == 0xc8)
                    {
                        try
                        {
                            for (int k = 0; k < 20; k++)
                            {
                                addr_check_sum += MainForm.HexData[segs.Offset[i] + j + k];
                                addr_check_sum -= 0x00ff;
                            }
                        }
                        catch
                        {
                            return addr_check_sum;
                        }

                        break;
                    }
                }
            }
            return addr_check_sum;
        }
        #endregion

        /// <summary>
        /// Compares the checksum the device reports against the 16-bit byte sum of HexData.
        /// "Normal" adds the device sum over every segment, up to the first frame that fails. M010
        /// and M012 ask the device only about the first segment and add corrections for the
        /// protection areas. Any other type leaves check_sum at 0. Returns the Verify status, where 0
        /// means the frame was good; a checksum mismatch only logs.
        /// </summary>
        public byte CheckSum_By_Seg(string mcuType)
        {

            // check_sum wraps at 16 bits, as CheckSumUInt16 does, so the two sides stay comparable
            // after overflow.
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            ushort check_sum = 0x0;
            int segsNum = segs.flashAddr.Count;
            byte SingleVerify_Result = 0;
            byte[] value = new byte[2];

            switch(mcuType)
            {
                case "Normal":
                    for (int j = 0; j < segsNum; j++)
                    {
                        // Verify receives the segment address as 4 bytes and its length as a
                        // 4-byte int. It fills value with the device's 2-byte checksum, low byte
                        // first.
                        SingleVerify_Result = Verify(BitConverter.GetBytes(segs.flashAddr[j]), (int)segs.Len[j], ref value);
                        if (SingleVerify_Result != 0)
                            break;
                        // For example, value {0x34, 0x12} adds 0x1234.
                        check_sum += (ushort)((value[1] << 8) + value[0]);
                    }
                    break;
                case "M010":
                    // Only the first segment is asked about. The protection-area sums below make
                    // up the difference between the device content and HexData.
                    SingleVerify_Result = Verify(BitConverter.GetBytes(segs.flashAddr[0]), (int)segs.Len[0], ref value);
                    check_sum += (ushort)((value[1] << 8) + value[0]);
                    check_sum += (ushort)M010_Security_KeyArea_CheckSum();
                    check_sum += (ushort)M010_Security_PassWordArea_CheckSum();
                    check_sum -= (ushort)M010_AutoNum_Area_CheckSum();
                    break;
                case "M012":
                    SingleVerify_Result = Verify(BitConverter.GetBytes(segs.flashAddr[0]), (int)segs.Len[0], ref value);
                    check_sum += (ushort)((value[1] << 8) + value[0]);
                    check_sum += (ushort)M012_Security_KeyArea_CheckSum();
                    break;
                default:
                    break;
            }

            // A checksum mismatch still returns 0, because only the frame result is returned.
            if (SingleVerify_Result == 0)
            {
                // Sums the whole decoded image, gaps included, as it was filled by the decoder.
                ushort hex_check_sum = CheckSumUInt16(HexData, 0, HexData.Length);
                if (check_sum == hex_check_sum)
                {
                    LogInfo("验证成功，验证结果是：匹配(0x" + Convert.ToString(check_sum, 16).ToUpper().PadLeft(4, '0') + ")");
                    if (CheckBox_AutoNumber.Checked)
                    {
                        // HistoryNumber keeps the number just programmed, and CurrentNumber moves
                        // on to the next one.
                        HistoryNumber = CurrentNumber;
                        CurrentNumber += NumberInterval;

                        // Stops when the next number passes the last number in the range, wraps to
                        // zero, or the step is 0. With StartNumber 100, NumberLength 3 and
                        // NumberInterval 10, the numbers 100, 110, 120 and 130 are used, and 140 >
                        // 130 ends the run.
                        if (CurrentNumber > (StartNumber + NumberLength * NumberInterval) || (CurrentNumber == 0) || NumberInterval == 0)
                        {
                            LogInfo("自动编号完成!", InfoColor.Red);
                            // Control updates go through Invoke so they run on the thread that
                            // owns the controls.
                            CheckBox_AutoNumber.Invoke(new EventHandler(delegate
                            {
                                CheckBox_AutoNumber.Checked = false;
                                Label_CurrentNumbers.Text = "";
                                // The language menu item decides which button caption is restored.
                                if (ChineseToolStripMenuItem.Checked)
                                {
                                    Button_OpenClose.Text = "启用";
                                }
                                else
                                {
                                    Button_OpenClose.Text = "Open";
                                }
                            }));
                        }
                        else
                        {
                            Label_CurrentNumbers.Invoke(new EventHandler(delegate
                            {
                                Label_CurrentNumbers.Text = CurrentNumber.ToString();
                            }));
                        }

                        Label_HistoryNumbers.Invoke(new EventHandler(delegate
                        {
                            Label_HistoryNumbers.Text = HistoryNumber.ToString();
                        }));

                    }
                }
                else
                    LogInfo("验证成功，验证结果是：不匹配" + Convert.ToString(check_sum, 16).ToUpper().PadLeft(4, '0') + "||" + Convert.ToString(hex_check_sum, 16).ToUpper().PadLeft(4, '0'));
            }
            else
            {
                LogInfo("验证不成功！");
                RunErrorDisplay();
            }

            return SingleVerify_Result;
        }


        #region 校验
        /// <summary>
        /// Builds a 13-byte frame: 0x49, 0x06, the first four bytes of Address, option 0x04 0x00,
        /// the length as 4 bytes, and the checksum. It expects an 11-byte reply whose bytes 8 and 9
        /// are copied into Data, so Data needs at least two elements. It returns 0 on a good reply
        /// and 1 otherwise.
        /// </summary>
        public byte Verify(byte[] Address, int lenght, ref byte[] Data)
        {
            List<byte> VerifyCmd = new List<byte>() { 0x49 };
            byte[] Length = new byte[1] { 0x06 };
            byte[] Addr = new byte[] { Address[0], Address[1], Address[2], Address[3] };
            byte[] Option = new byte[2] { 0x04, 0x00 };
            // BitConverter.GetBytes of an int yields 4 bytes in the machine's byte order, low byte
            // first on little-endian hosts.
            byte[] Len = BitConverter.GetBytes(lenght);

            VerifyCmd.InsertRange(1, Length);
            VerifyCmd.InsertRange(2, Addr);
            VerifyCmd.InsertRange(6, Option);
            VerifyCmd.InsertRange(8, Len);
            // The checksum is computed while the list still holds 12 bytes, so it covers
            // everything but itself. Inserting at 8 + 4 then appends it.
            byte[] Cko = new byte[] { CheckSum(VerifyCmd.ToArray(), 0, VerifyCmd.ToArray().Length) };    //读取8位校验
            VerifyCmd.InsertRange(8 + Len.Length, Cko);
            SerialOutBytes(VerifyCmd.ToArray(), 0, VerifyCmd.ToArray().Length);
            // SerialInBytes fills the shared ReceiveData field that the ACK check reads next.
            SerialInBytes(11, 5000);
            if (VerifyACKCheck(ReceiveData) == 0) //校验成功则读取相应字节数
            {
                for (int i = 0; i < 2; i++)
                {
                    Data[i] = ReceiveData[i + 8];
                }
            }
            else
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Rejects the reply with 1 unless byte 0 is 0x49 and bytes 6 and 7 are 0x02 and 0x00.
        /// Those are the slots VerifyACKRead checks against the requested length, here two data
        /// bytes. It also rejects a reply whose checksum over bytes 0 to 9 does not equal byte 10.
        /// Otherwise it returns the device status in byte 1.
        /// </summary>
        private byte VerifyACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49 && ReceiveData[6] == 0x02) || ReceiveData[7] != 0x00)
            {
                return 1;
            }

            if (!(CheckSum(ReceiveData, 0, 10) == ReceiveData[10]))
            {
                return 1;
            }
            return ReceiveData[1];
        }
        /// <summary>
        /// Plain byte sum wrapped to 16 bits. For example, 300 bytes of 0xFF give 76500 - 65536 =
        /// 0x2AD4.
        /// </summary>
        public ushort CheckSumUInt16(byte[] data, int offset, int lenght)
        {
            ushort Data_Sum = 0;
            for (int i = offset; i < (offset + lenght); i++)
            {
                Data_Sum += data[i];
            }
            return Data_Sum;
        }
        #endregion

        #region  芯片加密
        /// <summary>
        /// Returns 0 without talking to the device when the Encrypted field is already set or the
        /// checkbox is cleared.
        /// </summary>
        public byte EncryptProcess()
        {
            if (!Encrypted)
            {
                if (CheckBox_Encrypt.Checked)
                {
                    return Encrypt();
                }
                else
                    return 0;
            }
            return 0;
        }
        /// <summary>
        /// Sends a 9-byte frame whose address and option bytes are all zero, then expects a 9-byte
        /// reply. It returns the value from EncryptACKCheck, which is 0 on success.
        /// </summary>
        public byte Encrypt()
        {
            List<byte> EncryptCmd = new List<byte>() { 0x49 };  //首字节固定为0X49，表示此数据格式为ISP自定义数据格式
            byte[] Length = new byte[1] { 0x09 };  //长度字节
            byte[] Addr = new byte[4];   //Flash地址，此四字节为0
            byte[] Option = new byte[2] { 0x00, 0x00 };  //附加的命令选项，目前没有任何选项，为0。

            EncryptCmd.InsertRange(1, Length);  //整合校验命令
            EncryptCmd.InsertRange(2, Addr);
            EncryptCmd.InsertRange(6, Option);
            byte[] Cko = new byte[] { CheckSum(EncryptCmd.ToArray(), 0, EncryptCmd.ToArray().Length) };    //8位检验码计算
            EncryptCmd.InsertRange(8, Cko);
            SerialOutBytes(EncryptCmd.ToArray(), 0, EncryptCmd.ToArray().Length);
            SerialInBytes(9, 5000);

            byte flag = EncryptACKCheck(ReceiveData);
            if (flag == 0)   //响应数据无校验错误
            {
                LogInfo("芯片加密成功！");
            }
            else
            {
                LogInfo("芯片加密不成功！");
                RunErrorDisplay();
            }
            return flag;
        }
        /// <summary>
        /// Rejects with 1 on a wrong header byte, or when the checksum of bytes 0 to 7 does not
        /// match byte 8. Otherwise it returns the device status in byte 1.
        /// </summary>
        private byte EncryptACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }

            if (!(CheckSum(ReceiveData, 0, 8) == ReceiveData[8]))
            {
                return 1;
            }
            return ReceiveData[1];
        }
        #endregion


        #region GC激活
        public byte EncryptProcess(string mcuType)
        {
            byte[] encryptByteArray = new byte[4];
            // Reads 4 bytes of device memory to learn whether protection is already in place
            // before anything is written.
            UploadRead(BitConverter.GetBytes(0x400106EC), 4, ref encryptByteArray);
            if ((encryptByteArray[3] == 0x48) && (encryptByteArray[2] == 0x57))        //如果芯片已经加密，直接返回
            {
                return 0;
            }

            // Any of the three protection checkboxes starts the sequence. With none checked,
            // nothing is sent and 0 is returned.
            if (CheckBox_Encrypt.Checked || CheckBox_Encrypt2.Checked || checkBox_Encrypt3.Checked)
            {
                byte result = Encrypt(mcuType);
                if (result != 0)
                {

                    // A device status of Encrypted gets an extra red log line before the general
                    // error display.
                    if (result == (byte)FrameStatus.Encrypted)
                    {
                        LogInfo("MCU Flash被加锁！", InfoColor.Red);
                    }
                    RunErrorDisplay();
                }
                return result;
            }
            else
                return 0;
        }


        /// <summary>
        /// Runs the protection steps in a fixed order: level-1 password, then the level-2 password
        /// for M010 only, then the read-protect enable words, then the write-protect words. It
        /// stops at the first step that returns nonzero. For models other than M020, it first reads
        /// the current state and skips everything if security_is_set_done says so. Afterwards it
        /// re-reads the state only to log the outcome. M020 instead either sends a confirm frame or
        /// reads the write-protect block back.
        /// </summary>
        public byte Encrypt(string mcuType)
        {
            byte result = 0;
            byte returnData = 0 ;
            byte[] rData ;
            BitArray bitarr;
            if (mcuType != "M020")
            {
                CheckEncrypt(ref returnData);
                // Widening to short gives two bytes, so the BitArray has 16 bits, and bit 0 is the
                // lowest bit of returnData. Bit 1 is read as the level-1 state and bit 0 as the
                // level-2 state.
                rData = BitConverter.GetBytes((short)returnData);
                bitarr = new BitArray(rData);          //将当前配置转化位序列
                if (security_is_set_done(ref bitarr, mcuType))
                {
                    return 0;
                }
            }

            // The assignment inside the condition keeps the failing status, so it is what gets
            // returned.
            if ((result = readprotectlv1_pwd_write(mcuType)) != 0)
            {
                return result;
            }

            if (mcuType == "M010")   //如果是M010型号，还需要写入Level2的校验码  
            {
                if ((result = readprotectlv2_pwd_write()) != 0)
                {
                    return result;
                }
            }
            if ((result = readprotect_enable(mcuType)) != 0)
            {
                return result;
            }

            if ((result = writeprotect_enable(mcuType)) != 0)
            {
                return result;
            }
            if (mcuType != "M020")
            {
                CheckEncrypt(ref returnData);
                rData = BitConverter.GetBytes((short)returnData);
                bitarr = new BitArray(rData);          //将当前配置转化位序列

                // These checks only log. The return value stays the result of the write steps.
                if (CheckBox_Encrypt.Checked)
                {
                    string ret = bitarr[1] ? "读保护1成功" : "读保护1失败";
                    LogInfo(ret);
                }
                if (CheckBox_Encrypt2.Checked)
                {
                    string ret = bitarr[0] ? "读保护2成功" : "读保护2失败";
                    LogInfo(ret);
                }
            }
            else
            {
                if (CheckBox_Encrypt.Checked || CheckBox_Encrypt2.Checked)
                {
                    // This M020 frame has length byte 0x08 and is 9 bytes long. The overloaded
                    // SerialInBytes waits for a 10-byte reply, and its return value becomes this
                    // method's result.
                    List<byte> EncryptCmd = new List<byte>() { 0x49 };  //首字节固定为0X49，表示此数据格式为ISP自定义数据格式
                    byte[] Length = new byte[1] { 0x08 };  //长度字节
                    byte[] Addr = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
                    byte[] Option = new byte[2] { 0x00, 0x00 };

                    EncryptCmd.InsertRange(1, Length);
                    EncryptCmd.InsertRange(2, Addr);
                    EncryptCmd.InsertRange(6, Option);
                    byte[] Cko = new byte[] { CheckSum(EncryptCmd.ToArray(), 0, EncryptCmd.ToArray().Length) };    //8位检验码计算
                    EncryptCmd.InsertRange(8, Cko);
                    SerialOutBytes(EncryptCmd.ToArray(), 0, EncryptCmd.ToArray().Length);
                    return SerialInBytes(10, 300, "保护成功");
                }
                else if (checkBox_Encrypt3.Checked)  //只简单判断写保护是否生效
                {
                    byte[] returnINFO_CFG_2 = new byte[12];
                    // Reads back the 12 bytes at 0x420, where writeprotect_enable writes its
                    // block.
                    UploadRead(BitConverter.GetBytes(0x420), 12, ref returnINFO_CFG_2);
                    byte[] protectData = new byte[12];
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 0, 4);
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 4, 4);
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 8, 4);

                    // The first byte that differs from the three repeated WRITEPROTECTION_EN words
                    // makes the method log and return 1.
                    for (int i = 0; i < 12; i++)
                    {
                        if (returnINFO_CFG_2[i] != protectData[i])
                        {
                            LogInfo("写保护3失败！");
                            return 1;
                        }
                    }
                    LogInfo("写保护3成功！");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when there is nothing to do. For M010, that means none of the Encrypt,
        /// Encrypt2 or Disorder boxes is checked; for M012 and M020, neither Encrypt nor Encrypt2.
        /// It also returns true when every requested level is already active in bitarr, where bit 1
        /// is level 1 and bit 0 is level 2. If both levels are requested but only bit 1 is set,
        /// every test fails, so it returns false and the sequence runs.
        /// </summary>
        private bool security_is_set_done(ref BitArray bitarr, string mcuType)
        {

            if (mcuType == "M010")   //如果是M010型号
            {
                if (!CheckBox_Encrypt.Checked && !CheckBox_Encrypt2.Checked && !CheckBox_Disorder.Checked)
                {
                    return true;
                }
            }
            else if (mcuType == "M012" || mcuType == "M020")
            {
                if (!CheckBox_Encrypt.Checked && !CheckBox_Encrypt2.Checked)
                {
                    return true;
                }
            }

            if (CheckBox_Encrypt.Checked && CheckBox_Encrypt2.Checked)
            {
                if (bitarr[1] && bitarr[0])
                {
                    LogInfo("读保护1已生效，不能重复操作", InfoColor.Red);
                    LogInfo("读保护2已生效，不能重复操作", InfoColor.Red);
                    return true;
                }
            }

            if (CheckBox_Encrypt.Checked)
            {
                // A level-1-only request counts as done once bit 1 is set. When level 2 is also
                // requested, the combined test above decides instead.
                if (bitarr[1] && !CheckBox_Encrypt2.Checked)
                {
                    LogInfo("读保护1已生效，不能重复操作", InfoColor.Red);
                    return true;
                }
            }

            if (CheckBox_Encrypt2.Checked)
            {
                // A level-2 request counts as done when bit 0 is set and level 1 is either not
                // requested or already set too.
                if (bitarr[0] && (!CheckBox_Encrypt.Checked || (CheckBox_Encrypt.Checked && bitarr[1])))
                {
                    LogInfo("读保护2已生效，不能重复操作", InfoColor.Red);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns 0 when level 1 is not requested, and 1 for a model it has no address for.
        /// Otherwise it writes a 12-byte zero-padded password block to the model's address and
        /// returns the Write status.
        /// </summary>
        private byte readprotectlv1_pwd_write(string mcuType)
        {
            if (!CheckBox_Encrypt.Checked)    //未处理加密
                return 0;
            byte[] protectData = new byte[12];   //口令数据区
            // The array is already zeroed by new; on a byte array, Initialize leaves it unchanged.
            protectData.Initialize();
            // The password is copied in its default ANSI encoding and zero-padded to 12 bytes; a
            // password of more bytes is refused.
            byte[] passWordBytes = Encoding.Default.GetBytes(TextBox_Password.Text);
            if (passWordBytes.Length > protectData.Length)
            {
                LogInfo("口令超过12字节！", InfoColor.Red);
                return 1;
            }
            Array.Copy(passWordBytes, 0, protectData, 0, passWordBytes.Length);

            byte result = 1;        //操作结果默认失败！
            if (mcuType == "M010")
            {
                result = Write(BitConverter.GetBytes(0x0317FFEC), protectData);
            }
            else if (mcuType == "M012")
            {
                result = Write(BitConverter.GetBytes(0xd0), protectData);
            }
            else if (mcuType == "M020")
            {
                result = Write(BitConverter.GetBytes(0x03004000), protectData);
            }
            return result;
        }
        /// <summary>
        /// Runs only when level 2 is requested. It writes 12 zero bytes to the fixed level-2
        /// password address and returns the Write status.
        /// </summary>
        private byte readprotectlv2_pwd_write()
        {
            if (!CheckBox_Encrypt2.Checked)    //未处理加密
                return 0;
            byte[] protectData = new byte[12]; //清零，准备写入
            protectData.Initialize();
            return Write(BitConverter.GetBytes(0x0317FFE0), protectData);
        }
        /// <summary>
        /// Picks the data and address from the two checkboxes. With both checked, 8 bytes (level-1
        /// word then level-2 word) go to the model's base address. With level 1 only, its 4-byte
        /// word goes to the base address. With level 2 only, its word goes to the base address + 4,
        /// for example 0x414 instead of 0x410. It returns 0 when neither box is checked and 1 for
        /// an unknown model.
        /// </summary>
        private byte readprotect_enable(string mcuType)
        {
            byte[] protectData;
            byte[] Addr = new byte[1] ;
            if (CheckBox_Encrypt.Checked && CheckBox_Encrypt2.Checked)
            {
                protectData = new byte[8];

                Array.Copy(BitConverter.GetBytes(ENCRYPTE_LV1_EN), 0, protectData, 0, 4);
                Array.Copy(BitConverter.GetBytes(ENCRYPTE_LV2_EN), 0, protectData, 4, 4);
                if (mcuType == "M010")
                {
                    Addr = BitConverter.GetBytes(0x410);
                }
                else if (mcuType == "M012")
                {
                    Addr = BitConverter.GetBytes(0xc8);
                }
                else if (mcuType == "M020")
                {
                    Addr = BitConverter.GetBytes(0x430);
                }
                else
                    return 1;
            }
            else if (CheckBox_Encrypt.Checked && !CheckBox_Encrypt2.Checked)
            {
                protectData = new byte[4];
                Array.Copy(BitConverter.GetBytes(ENCRYPTE_LV1_EN), 0, protectData, 0, 4);
                if (mcuType == "M010")
                {
                    Addr = BitConverter.GetBytes(0x410);
                }
                else if (mcuType == "M012")
                {
                    Addr = BitConverter.GetBytes(0xc8);
                }
                else if (mcuType == "M020")
                {
                    Addr = BitConverter.GetBytes(0x430);
                }
                else
                    return 1;
            }
            else if (!CheckBox_Encrypt.Checked && CheckBox_Encrypt2.Checked)
            {
                protectData = new byte[4];
                Array.Copy(BitConverter.GetBytes(ENCRYPTE_LV2_EN), 0, protectData, 0, 4);
                if (mcuType == "M010")
                {
                    Addr = BitConverter.GetBytes(0x414);
                }
                else if (mcuType == "M012")
                {
                    Addr = BitConverter.GetBytes(0xcc);
                }
                else if (mcuType == "M020")
                {
                    Addr = BitConverter.GetBytes(0x434);
                }
                else
                    return 1;
            }
            else
                return 0;
            return Write(Addr, protectData);
        }

        /// <summary>
        /// Acts only for M020 with checkBox_Encrypt3 checked, writing 12 bytes at 0x420. Every
        /// other case returns 0 without writing.
        /// </summary>
        private byte writeprotect_enable(string mcuType)
        {
            if (mcuType == "M020")
            {
                byte[] protectData;
                byte[] Addr = new byte[1];
                protectData = new byte[12];
                if (checkBox_Encrypt3.Checked)
                {
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 0, 4);
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 4, 4);
                    Array.Copy(BitConverter.GetBytes(WRITEPROTECTION_EN), 0, protectData, 8, 4);
                    Addr = BitConverter.GetBytes(0x420);
                }
                else
                    return 0;
                return Write(Addr, protectData);
            }
            else
            {
                return 0;
            }
            
        }
        #endregion

        #region 读取Flash
        /// <summary>
        /// Sends a 9-byte read frame: 0x49, 0x05, 4 address bytes, a 2-byte length and the
        /// checksum. It expects 9 + length reply bytes. The data is left in ReceiveData and not
        /// copied out. It returns 0 on a good reply and 1 otherwise.
        /// </summary>
        public byte Read(byte[] Address, ushort length)
        {
            List<byte> ReadCmd = new List<byte>() { 0x49 };
            byte[] Length = new byte[1] { 0x05 };
            byte[] Addr = new byte[] { Address[0], Address[1], Address[2], Address[3] };
            // A ushort length gives exactly 2 bytes, which caps one read at 65535 bytes.
            byte[] Len = BitConverter.GetBytes(length);

            ReadCmd.InsertRange(1, Length);
            ReadCmd.InsertRange(2, Addr);
            ReadCmd.InsertRange(6, Len);
            byte[] Cko = new byte[] { CheckSum(ReadCmd.ToArray(), 0, ReadCmd.ToArray().Length) };    //8位检验码计算
            ReadCmd.InsertRange(8, Cko);
            SerialOutBytes(ReadCmd.ToArray(), 0, ReadCmd.ToArray().Length);
            SerialInBytes(9 + length, 5000);

            if (VerifyACKRead(ReceiveData, length) == 0)
            {
                LogInfo("读取成功");
            }
            else
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Requires header 0x49, and bytes 6 and 7 must echo the requested length low byte first;
        /// 512 must come back as 0x00, 0x02. The checksum is taken over every byte but the last and
        /// compared with the last, so it depends on ReceiveData having exactly the reply's length.
        /// It returns the device status in byte 1.
        /// </summary>
        private byte VerifyACKRead(byte[] ReceiveData, ushort Lenght)
        {
            if (!(ReceiveData[0] == 0x49 && ReceiveData[7] == (Lenght >> 8)) || !(ReceiveData[6] == (byte)Lenght))
            {
                return 1;
            }

            if (!(CheckSum(ReceiveData, 0, ReceiveData.Length - 1) == ReceiveData[ReceiveData.Length - 1]))
            {
                return 1;
            }
            return ReceiveData[1];
        }

        /// <summary>
        /// Same frame as Read, but the whole exchange is repeated up to 10 times, and any nonzero
        /// result from VerifyACKRead triggers a retry. On success it copies length bytes, starting
        /// at offset 8, into data, which must hold at least that many bytes. After 10 failures it
        /// returns 1.
        /// </summary>
        public byte UploadRead(byte[] address, ushort length, ref byte[] data)
        {
            List<byte> ReadCmd = new List<byte>() { 0x49 };
            byte[] Length = new byte[1] { 0x05 };
            byte[] Addr = new byte[] { address[0], address[1], address[2], address[3] };
            byte[] Len = BitConverter.GetBytes(length);

            ReadCmd.InsertRange(1, Length);
            ReadCmd.InsertRange(2, Addr);
            ReadCmd.InsertRange(6, Len);
            byte[] Cko = new byte[] { CheckSum(ReadCmd.ToArray(), 0, ReadCmd.ToArray().Length) };    //8位检验码计算
            ReadCmd.InsertRange(8, Cko);
            int retryNum = 10;
            do
            {
                SerialOutBytes(ReadCmd.ToArray(), 0, ReadCmd.ToArray().Length);
                SerialInBytes(9 + length, 5000);

                if (VerifyACKRead(ReceiveData, length) == 0)
                {
                    for (int i = 0; i < length; i++)
                    {
                        data[i] = ReceiveData[i + 8];
                    }
                    return 0;
                }
                retryNum--;
            } while (retryNum > 0);
            return 1;
            #endregion
        }
        #endregion

        #region ISP读取Flash功能
        /// <summary>
        /// A successful decode of the chosen file, with result 0, fills HexData and segsInfo, and
        /// only the file's segments are read back. Any other result falls back to reading the whole
        /// flash.
        /// </summary>
        public byte UploadReadProcess()
        {
            if (file_processer.IntelHexFormatDecode(this.TextBox_HexFile.Text, ref HexData, segsInfo) == 0) //save as hex file (by seg or according to MCU Flash startAddress)
            {
                return UploadHexFileFlash();
            }
            else
            {
                LogInfo("Hex文件不存在或格式错误！上传目标MCU整个Flash数据...", InfoColor.Red);
                return UploadAllFlash();
            }
        }

        public byte UploadHexFileFlash()
        {
            // The extended-address state is reset to 0, so the first segment emits a type-04 record
            // whenever it lies above 64 KB.
            high2BytesDealed = 0;
            TargetFile_SegProcess.SegsInfo segs = segsInfo;
            int segsNum = segs.flashAddr.Count;
            // Each segment is read in 512-byte chunks. A 1300-byte segment needs (1299 / 512) + 1
            // = 3 reads of 512, 512 and 276 bytes.
            uint singleReadLen = 512;
            uint oneWholeSegByRead = 0;

            for (int i = 0; i < segsNum; i++)
            {
                if (segs.Len[i] > singleReadLen)   //check single setConfig seg length
                    oneWholeSegByRead += ((segs.Len[i] - 1) / singleReadLen) + 1;
                else
                    oneWholeSegByRead++;
            }

            // 80000 divided by the uint count is integer division, done before conversion to
            // double. The progress formula below moves from 10 towards 90. With 3 reads, the step
            // is 26666, and after the third read the bar shows 10 + 79 = 89.
            double perReadProgress = 80000 / oneWholeSegByRead;
            int readCount = 0, progressStart = 10;
            oneWholeSegByRead = 0;
            byte[] singleReadData = new byte[singleReadLen];

            List<HexLineData> UploadHexData = new List<HexLineData>();

            for (int i = 0; i < segsNum; i++)
            {
                // Each segment gets its own buffer and record list, because Bin2Hex clears the
                // list it is given.
                byte[] wholeSegData = new byte[segs.Len[i]];
                List<HexLineData> segHexData = new List<HexLineData>();
                //--------------get data of  seg by read----------
                if (segs.Len[i] > singleReadLen)
                    oneWholeSegByRead = ((segs.Len[i] - 1) / singleReadLen) + 1;    //512
                else oneWholeSegByRead = 1;

                for (int j = 0; j < oneWholeSegByRead; j++)
                {
                    if (j < (oneWholeSegByRead - 1))  //not the last time
                    {
                        if (UploadRead(BitConverter.GetBytes(segs.flashAddr[i] + j * singleReadLen), 512, ref singleReadData) == (byte)FrameStatus.Fail)
                        {
                            LogInfo("读取不成功！", InfoColor.Red);
                            RunErrorDisplay();
                            return 1;
                        }
                        else
                        {
                            Array.ConstrainedCopy(singleReadData, 0, wholeSegData, j * 512, 512);
                        }
                    }
                    else//last time
                    {
                        // The last read takes only what is left of the segment; for 1300 bytes
                        // that is 1300 - 1024 = 276.
                        uint lastSingleReadLen = segs.Len[i] - singleReadLen * (oneWholeSegByRead - 1);
                        byte[] lastSingleReadData = new byte[lastSingleReadLen];
                        if (UploadRead(BitConverter.GetBytes(segs.flashAddr[i] + (oneWholeSegByRead - 1) * singleReadLen), (ushort)lastSingleReadLen, ref lastSingleReadData) == (byte)FrameStatus.Fail)
                        {
                            LogInfo("读取不成功！", InfoColor.Red);
                            RunErrorDisplay();
                            return 1;
                        }
                        else
                        {
                            Array.ConstrainedCopy(lastSingleReadData, 0, wholeSegData, j * 512, (int)lastSingleReadLen);
                        }

                    }
                    ProgressBarvalue = progressStart + (int)((readCount + 1) * perReadProgress / 1000);
                    readCount++;
                }

                // Only the final segment gets the end-of-file record, so the concatenated list has
                // exactly one at its end.
                if (i == segsNum - 1)
                {
                    Bin2Hex(segs.flashAddr[i], wholeSegData, ref segHexData, true);  //最后添加endline
                }
                else
                {
                    Bin2Hex(segs.flashAddr[i], wholeSegData, ref segHexData, false);
                }
                UploadHexData.AddRange(segHexData);

            }

            // BeginInvoke queues the save dialog on the UI thread and does not wait for it. The
            // method returns 0 before the user answers, and progress is set to 100 either way.
            Button_Upload.BeginInvoke(new Action(() =>
            {
                SaveFileDialog_ISP.Filter = "Hex(*.hex)|*.hex";
                SaveFileDialog_ISP.FileName = "";
                if (SaveFileDialog_ISP.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    WriteHex(UploadHexData.ToArray(), SaveFileDialog_ISP.FileName);
                    ProgressBarvalue = 100;

                }
                else
                {
                    LogInfo("用户选择取消保存！", InfoColor.Red);
                    RunErrorDisplay();
                    ProgressBarvalue = 100;
                }
            }));
            return 0;
        }
        /// <summary>
        /// Reads PageCount × PageSize bytes, both parsed as decimal, in 512-byte chunks starting at
        /// StartAddress, which is parsed as hexadecimal. The data is kept until the user picks a
        /// file.
        /// </summary>
        public byte UploadAllFlash()
        {
            int readSize = Convert.ToInt32(SelectedMCU.PageCount, 10) * Convert.ToInt32(SelectedMCU.PageSize, 10); //number of pages==FLASH_SIZE/FLASH_EACH_PAGE_SIZE
            byte[] UploadData = new byte[readSize];
            byte[] singleReadData = new byte[512];
            int numberOfTimesToRead = (readSize - 1) / 512 + 1;
            double perReadProgress = 80000 / numberOfTimesToRead;
            int progressStart = 10;

            for (int k = 0; k < numberOfTimesToRead; k++)
            {
                if (UploadRead(BitConverter.GetBytes(Convert.ToInt32(SelectedMCU.StartAddress, 16) + k * 512), 512, ref singleReadData) != (byte)FrameStatus.Succesful)
                {
                    LogInfo("读取不成功！", InfoColor.Red);
                    RunErrorDisplay();
                    return 1;
                }
                Array.ConstrainedCopy(singleReadData, 0, UploadData, k * 512, 512);
                ProgressBarvalue = progressStart + (int)((k + 1) * perReadProgress / 1000);
            }


            //================save as hex file================
            List<HexLineData> UploadHexData = new List<HexLineData>();
            Button_Upload.BeginInvoke(new Action(() =>
            {
                SaveFileDialog_ISP.Filter = "Hex(*.hex)|*.hex";
                SaveFileDialog_ISP.FileName = "";
                if (SaveFileDialog_ISP.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Records are generated from address 0, and only after the user confirms a
                    // file name.
                    Bin2Hex(0, UploadData, ref UploadHexData, true);
                    WriteHex(UploadHexData.ToArray(), SaveFileDialog_ISP.FileName);
                    ProgressBarvalue = 100;

                }
                else
                {
                    LogInfo("用户选择取消保存！", InfoColor.Red);
                    RunErrorDisplay();
                    ProgressBarvalue = 100;
                }
            }));
            return 0;
        }
        #endregion

        #region 格式转换

                /// <summary>
                /// Intel HEX record checksum: the two's complement of the byte sum of length, both
                /// address bytes, type and data. For length 2, address 0, type 04 and data 00 01,
                /// the sum is 7 and the checksum is 0x100 - 7 = 0xF9. A sum of 0 comes out as 0
                /// after the byte cast.
                /// </summary>
                public void IntelCheckSumCal(ref HexLineData data)
                {
                    data.CheckSum = data.DataLength;
                    data.CheckSum += (byte)data.Address;             //低八位，这里是强转，自动类型转换
                    data.CheckSum += (byte)(data.Address >> 8);
                    data.CheckSum += Convert.ToByte(data.DataType, 16);
                    for (int i = 0; i < data.DataLength; i++)
                    {
                        data.CheckSum += data.Data[i];
                    }
                    data.CheckSum = (byte)(0x100 - data.CheckSum);
                }
                
                /// <summary>
                /// 当lastSeg为true时，会主动添加文件结束标记
                /// </summary>
                /// <param name="addr"></param>
                /// <param name="binData"></param>
                /// <param name="hexDataList"></param>
                /// <param name="lastSeg"></param>
            public void Bin2Hex(uint addr, byte[] binData, ref List<HexLineData> hexDataList, bool lastSeg)
            {
                hexDataList.Clear();
                HexLineData eachLineData = new HexLineData();

                uint hexDataBaseAddr = addr;
                int dataCount = 0;
                int remainLen = binData.Length;
                while (remainLen > 0)
                {
                    ushort addrHigh16bit = (ushort)(hexDataBaseAddr >> 16);  //getting high 16bit
                    if (addrHigh16bit != high2BytesDealed)  //process high addrHigh16bit address(base)
                    {
                        eachLineData.DataLength = 0x02;
                        eachLineData.Address = 0x00;
                        eachLineData.DataType = "04";
                        // BitConverter gives the low byte first, so reversing puts the high byte
                        // first, as the record expects.
                        eachLineData.Data = BitConverter.GetBytes(addrHigh16bit).Reverse().ToArray();
                        IntelCheckSumCal(ref eachLineData);
                        hexDataList.Add(eachLineData);
                        high2BytesDealed = addrHigh16bit;
                    }

                    if (remainLen >= 16)
                    {
                        eachLineData.DataLength = 16;
                        eachLineData.Address = (ushort)hexDataBaseAddr;   //16==0x10
                        eachLineData.DataType = "00";
                        eachLineData.Data = new byte[16];
                        for (int i = 0; i < 16; i++)
                            eachLineData.Data[i] = binData[dataCount * 16 + i];
                        IntelCheckSumCal(ref eachLineData);
                        hexDataList.Add(eachLineData);
                        hexDataBaseAddr += 16;
                        remainLen -= 16;
                        dataCount++;
                    }
                    else
                    {
                        eachLineData.DataLength = (byte)remainLen;
                        eachLineData.Address = (ushort)hexDataBaseAddr;
                        eachLineData.DataType = "00";
                        eachLineData.Data = new byte[remainLen];
                        for (int i = 0; i < remainLen; i++)
                            eachLineData.Data[i] = binData[dataCount * 16 + i];
                        IntelCheckSumCal(ref eachLineData);
                        hexDataList.Add(eachLineData);
                        hexDataBaseAddr += (byte)remainLen;
                        remainLen -= remainLen;
                        dataCount++;
                    }

                }
                if (lastSeg)
                {
                    // The end record has length 0, address 0 and type 01. Its checksum is 0xFF,
                    // and the leftover Data is not written because DataLength is 0.
                    eachLineData.DataLength = 0x00;          //endline
                    eachLineData.Address = 0x00;             //0x00
                    eachLineData.DataType = "01";
                    IntelCheckSumCal(ref eachLineData);
                    hexDataList.Add(eachLineData);
                }
            }

            /// <summary>
            /// Builds all lines first, ending each with Environment.NewLine. It deletes any
            /// existing file, so the append writes a fresh file rather than adding to an old one.
            /// </summary>
            public void WriteHex(HexLineData[] data, string path)
            {
                StringBuilder sb = new StringBuilder();   //https://docs.microsoft.com/zh-cn/dotnet/api/system.text.stringbuilder.append?view=netframework-4.7.2#System_Text_StringBuilder_Append_System_Byte_System_IFormatProvider_
                for (int i = 0; i < data.Length; i++)
                    sb.AppendLine(HexLintDataToString(data[i]));
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.AppendAllText(path, sb.ToString());
            }

            /// <summary>
            /// Formats one record as a colon, two hex digits of length, four of address, the
            /// two-character type string as stored, the data bytes and the checksum. All hex digits
            /// are uppercase.
            /// </summary>
            public string HexLintDataToString(HexLineData data)
            {
                StringBuilder strLine = new StringBuilder();
                strLine.Append(":");
                strLine.Append(data.DataLength.ToString("X2"));
                // The record address is written high byte first, so byte [1] of the little-endian
                // value comes first.
                byte highAddr = BitConverter.GetBytes(data.Address)[1];
                byte lowAddr = BitConverter.GetBytes(data.Address)[0];
                strLine.Append(highAddr.ToString("X2"));
                strLine.Append(lowAddr.ToString("X2"));
                strLine.Append(data.DataType);
                for (int i = 0; i < data.DataLength; i++)
                    strLine.Append(data.Data[i].ToString("X2"));
                strLine.Append(data.CheckSum.ToString("X2"));
                return strLine.ToString();
            }
        #endregion
    }

    /// <summary>
    /// Event data that carries one MCU description.
    /// </summary>
    public class MCUEventArgs : EventArgs
    {
        public MCU TargetMCU
        {
            get;set;
        }
    }
    /// <summary>
    /// One entry of MCU settings. UploadAllFlash parses StartAddress as hexadecimal and PageSize
    /// and PageCount as decimal integers.
    /// </summary>
    public class MCU
    {
        public string MCUName { get; set; }
        public string[] FrequenceList { get; set; }
        public string StartAddress { get; set; }
        public string PageSize { get; set; }
        public string PageCount { get; set; }
        public string FlashSize { get; set; }
        public int BootloaderBaudrate { get; set; }
        public string RamCodeBinFile { get; set; }
        public uint WritePacketSize { get; set; }
        public string IspConnection { get; set; }
    }


}
