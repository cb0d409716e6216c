/*
 * Drives a serial programming protocol for the target MCU from the main form. Each operation
 * builds a frame of header 0x49, a command byte, a 4-byte address, a 2-byte length, optional data
 * and a trailing CheckSum byte, then sends it with SerialOutBytes. It reads a fixed-size reply
 * into the shared ReceiveData buffer with SerialInBytes and validates it in a matching ACK-check
 * method. The *Process wrappers read the form's check boxes and radio buttons to decide whether
 * erase, blank check, programming, verification, auto-numbering and the disorder write run at all.
 * Segment-based steps walk this.segsInfo, whose flashAddr, Len and Offset lists map each segment's
 * flash range to its position in HexData, and they update ProgressBarvalue as they go. Shared
 * state includes the Encrypted flag, which CheckEncrypt sets and the reset methods consume, and
 * the AutoNumIn flags, which AutoNumWrite sets and AutoNumVerify reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
//引入相关的库
using System.Windows.Forms;
using TargetFile_SegProcess;//文件分段处理相关类

namespace GARLATIX
{
    //MainForm类
    public partial class MainForm : Form
    {
        #region 编程相关函数
        /// <summary>
        /// 编程之前的加密检查
        /// </summary>
        /// <returns>返回加密情况,无则返回0</returns>
        public byte CheckEncrypt()
        {
            ///判断要现将擦除或编程的复选框是否有一个被选中
            if (this.CheckBox_Erase.Checked || this.CheckBox_Program.Checked)
            {
                ///芯片擦除的时候进行加密检查
                if (this.RadioButton_ChipErase.Checked)
                {
                    // The request is header 0x49, command 0x08, an all-zero address and a zero
                    // length, so there is no payload; the checksum is computed over these eight
                    // bytes and appended at index 8.
                    List<byte> MyList = new List<byte>() {0x49};
                    byte[] Command_Data = new byte[] {0x08};
                    byte[] Addr = new byte[] {0x00, 0x00, 0x00, 0x00};
                    byte[] length = new byte[] {0x00, 0x00};
                    MyList.InsertRange(0x01,Command_Data);
                    MyList.InsertRange(0x02,Addr);
                    MyList.InsertRange(0x06,length);
                    // The checksum covers every byte already in the list, so it has to be computed
                    // after the header fields are inserted and before it is appended.
                    byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
                    MyList.InsertRange(0x08, checksum);
                    SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
                    // The reply is ten bytes: the ACK check reads one data byte at index 8 and the
                    // checksum at index 9.
                    SerialInBytes(10, 5000);
                    // A nonzero value here is either 1 for a malformed reply or the device's own
                    // nonzero status byte.
                    if (CheckEncryptACKCheck(ReceiveData) != 0)
                    {
                        LogInfo("加密检查不成功！");
                        RunErrorDisplay();
                        return 1;
                    }
                    // Any nonzero byte at index 8 sets Encrypted to true; MCUResetM001 and
                    // MCUResetM002 read this flag later.
                    Encrypted = Convert.ToBoolean(ReceiveData[8]);
                    LogInfo("加密检查成功！");
                }
            }
            // Also returns 0 when neither erase nor program is ticked or when page erase is
            // chosen, with no device exchange, so Encrypted keeps whatever value it had before.
            return 0;

        }

        /// <summary>
        /// Same exchange as the parameterless overload, but it runs regardless of the form controls
        /// and also hands the raw state byte back through result; result is left untouched when the
        /// check fails.
        /// </summary>
        public byte CheckEncrypt(ref byte result)
        {
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x08 };
            byte[] Addr = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01, Command_Data);
            MyList.InsertRange(0x02, Addr);
            MyList.InsertRange(0x06, length);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08, checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(10, 5000);
            if (CheckEncryptACKCheck(ReceiveData) != 0)
            {
                LogInfo("加密检查不成功！");
                RunErrorDisplay();
                return 1;
            }
            result = ReceiveData[8];
            Encrypted = Convert.ToBoolean(ReceiveData[8]);
            LogInfo("加密检查成功！");
            return 0;
        }
        /// <summary>
        /// 检查加密的返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte CheckEncryptACKCheck(byte[] ReceiveData)
        {
            // Besides the header, the reply must carry length 0x0001 in bytes 6 and 7 (one data
            // byte, at index 8), and the checksum then covers bytes 0 to 8.
            if ((!(ReceiveData[0] == 0x49 && ReceiveData[6] == 0x01)) || (ReceiveData[7] != 0x00))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 9) != ReceiveData[9])
            {
                return 1;
            }
            // The status byte at index 1 becomes the return value, so a device-side error code
            // reaches the caller as nonzero.
            return ReceiveData[1];//返回加密状态
        }

        /// <summary>
        /// M001的重启处理
        /// </summary>
        /// <returns></returns>
        public byte MCUResetM001()
        {
            // Only an encrypted chip needs the reset; otherwise the method returns 0 at once.
            if (Encrypted == true)
            {
                DialogResult result = ShowMessage("MCU已被加密，需要手动重启MCU，请在手动重启MCU后点击“是(Y)”",
                    "manually reset mcu!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    LogInfo("您已确认手动重启了MCU");
                    // The flag is cleared before reconnecting, so it stays false even if one of
                    // the following steps fails.
                    Encrypted = false;
                    // The steps below must run in this order, each only after the previous one
                    // returned 0: connect, announce RAM code for 0x20000000, send it using
                    // Crystal, execute it, then switch the link to 230400 baud.
                    SerialPort_Communiction.BaudRate = Frequency;//停止波特率后,用080E的波特率
                    if (this.ConnectCMD() != 0) return 1;
                    if (this.DowanloadRamCodeCMD(0x20000000) != 0) return 1;
                    if (this.DowanLoadRamCodeDate(this.Crystal) != 0) return 1;
                    if (this.ExecuteCMD() != 0) return 1;
                    if (this.SetBaudRate(230400) != 0) return 1;
                    return 0;
                }
                else
                {
                    LogInfo("请手动重启MCU并重新建立连接");
                    RunErrorDisplay();
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Variant of MCUResetM001 that resets the chip with the MCUReset command instead of asking
        /// the user, then runs the same reconnection sequence; a failed reset returns 1 and leaves
        /// Encrypted set.
        /// </summary>
        public byte MCUResetM002()
        {
            if (Encrypted == true)
            {
                byte result = MCUReset();
                if (result == 0)
                {
                    Encrypted = false;
                    SerialPort_Communiction.BaudRate = Frequency;//停止波特率后,用080E的波特率
                    if (this.ConnectCMD() != 0) return 1;
                    if (this.DowanloadRamCodeCMD(0x20000000) != 0) return 1;
                    if (this.DowanLoadRamCodeDate(this.Crystal) != 0) return 1;
                    if (this.ExecuteCMD() != 0) return 1;
                    if (this.SetBaudRate(230400) != 0) return 1;
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// 芯片重启(此函数内不提供恢复通讯设置的接口，需要程序员自行添加)
        /// </summary>
        /// <returns>芯片重启情况,0:重启成功</returns>
        public byte MCUReset()
        {
            // Command 0x0A with zero address and no payload; the reply is the nine-byte form
            // checked by MCUResetACKCheck.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x0A };
            byte[] Addr = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01, Command_Data);
            MyList.InsertRange(0x02, Addr);
            MyList.InsertRange(0x06, length);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08, checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(9, 5000);
            if (MCUResetACKCheck(ReceiveData) != 0)
            {
                LogInfo("重启芯片不成功！");
                RunErrorDisplay();
                return 1;
            }
            LogInfo("重启芯片成功！");
            return 0;
        }
        /// <summary>
        /// 芯片重启的返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte MCUResetACKCheck(byte[] ReceiveData)
        {
            // Nine-byte reply: only the header is checked, the checksum over bytes 0 to 7 sits at
            // index 8, and the status at index 1 is returned.
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回芯片重启结果
        }

        /// <summary>
        /// 从起始页地址开始对0x1000字节做空白检查
        /// </summary>
        /// <param name="startPageAddr"></param>
        /// <returns></returns>
        public byte RamCheck(uint startPageAddr)
        {
            // Result and ErrAdd receive the blank flag and the reported address, but only the
            // command status is returned, so a non-blank area shows up in the log and not in the
            // return value.
            byte Result = 0;
            uint ErrAdd = 0;
            // The start address goes out in BitConverter byte order; on a little-endian host
            // 0x20001000 becomes bytes 00 10 00 20.
            byte result = BlankCheck(BitConverter.GetBytes(startPageAddr), 0x1000, ref Result, ref ErrAdd);
            if (Result == 0 || result != 0)
            {
                return result;
            }
            return result;
        }
        /// <summary>
        /// 读取升级用的Upper RamCode
        /// </summary>
        /// <returns></returns>
        public byte[] ReadUpperHc006()
        {
            try
            {
                //实例化IO流
                BinaryReader br;
                // The manifest name is the assembly name plus ".m_flash_upper.hc006", so the file
                // has to be embedded under exactly that name.
                string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName + ".m_flash_upper.hc006");
                br = new BinaryReader(stream);
                //使用IO流将二进制数据读到字节数组
                byte[] DownByte = new byte[stream.Length];
                // A single Read call is used to fill the whole array from the stream's full
                // length.
                br.Read(DownByte, 0, (int)stream.Length);
                br.Close();
                stream.Close();
                return DownByte;
            }
            catch
            {
                // Any exception, including a missing resource, shows the error state and yields
                // null.
                RunErrorDisplay();
                return null;
            }
        }
        /// <summary>
        /// 写入升级代码0x20001000区域的RamCode
        /// </summary>
        /// <returns></returns>
        public byte WriteUpperRameCode()
        {
            byte[] DataBuffer = ReadUpperHc006();
            
            // The code goes out in chunks of WritePacketSize bytes to consecutive RAM addresses
            // starting at 0x20001000.
            uint WritePacketSize = SelectedMCU.WritePacketSize;                
            byte[] StoreDatas = new byte[WritePacketSize];
            uint PagCount = 0;
            byte result = 0;
            // This is ceiling division: 0x1200 bytes with a 0x800 packet give (0x11FF / 0x800) + 1
            // = 3 chunks, the last one 0x200 bytes long at 0x20002000.
            if (DataBuffer.Length > WritePacketSize)
                PagCount = ((uint)DataBuffer.Length - 1u) / WritePacketSize + 1u;
            else
                PagCount = 1;
            for (int i = 0; i < PagCount; i++)
            {
                // Initialize does not clear a byte array; each chunk is instead fully overwritten,
                // because the buffer length always equals the number of bytes copied.
                StoreDatas.Initialize();
                if (i < (PagCount - 1))
                {
                    if (StoreDatas.Length != WritePacketSize)
                        Array.Resize(ref StoreDatas, (int)WritePacketSize);
                    Array.Copy(DataBuffer, i * WritePacketSize, StoreDatas, 0, WritePacketSize);
                }
                else
                {
                    // The last chunk shrinks the buffer to the bytes remaining; it is the final
                    // iteration, so no later chunk needs the full size back.
                    if (DataBuffer.Length - WritePacketSize * i < WritePacketSize)
                        Array.Resize(ref StoreDatas, (int)(DataBuffer.Length - WritePacketSize * i));
                    Array.Copy(DataBuffer, i * WritePacketSize, StoreDatas, 0, DataBuffer.Length - WritePacketSize * i);
                }
                // The address is computed in long, then cast to uint before BitConverter turns it
                // into the four address bytes.
                result = Write(BitConverter.GetBytes((uint)(0x20001000 + (i * (long)WritePacketSize))), StoreDatas);

                if (result != 0)
                {
                    // The first failed chunk stops the loop, so later chunks are not sent and
                    // result keeps that chunk's status.
                    break;
                }
            }
            if (result == 0)
            {
                LogInfo("写Upper RamCode成功！");
            }
            else
            {
                LogInfo("写Upper RamCode不成功！");
                RunErrorDisplay();
            }
            return result;
        }


        /// <summary>
        ///  RAM JUMP 指令处理程序
        /// </summary>
        /// <param name="address">跳转地址</param>
        /// <returns></returns>
        public byte RamJump(uint address)
        {
            // Jump frame: command 0x0D with the target address in the address field and no
            // payload.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x0D };
            byte[] Addr = BitConverter.GetBytes(address);
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01, Command_Data);
            MyList.InsertRange(0x02, Addr);
            MyList.InsertRange(0x06, length);
            byte checksum = CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length);
            MyList.Insert(8, checksum);

            // The same frame is resent up to 10 times until a reply passes JumpACKCheck; the error
            // is shown only after all attempts fail.
            int i = 10;
            do
            {
                SerialOutBytes(MyList.ToArray(), 0,  MyList.ToArray().Length);
                SerialInBytes(9, 5000);
                if (JumpACKCheck(ReceiveData) == 0)
                {
                    LogInfo("Ram Jump成功！");
                    return 0;
                }
                i--;
            } while (i > 0);

            LogInfo("Ram Jump不成功！");
            RunErrorDisplay();
            return 1;
        }
        /// <summary>
        /// 跳转的返回值检查
        /// </summary>
        /// <param name="ReceiveData"></param>
        /// <returns>成功返回0</returns>
        private byte JumpACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回jump状态
        }

        /// <summary>
        /// 擦除过程
        /// </summary>
        /// <returns>擦除情况，0:擦除成功</returns>
        public byte EraseProcess()
        {
            // Erasing runs when either erase or program is ticked, and the radio buttons choose
            // chip or page erase; with neither radio selected nothing is erased and 0 is returned.
            if (this.CheckBox_Erase.Checked || this.CheckBox_Program.Checked)
            {
                if (this.RadioButton_ChipErase.Checked)
                {
                    return this.ChipErase();
                }
                else if (this.RadioButton_PageErase.Checked)
                {
                    return Erase_By_Seg();
                }
            }
            return 0;
        }

        /// <summary>
        /// 芯片擦除
        /// </summary>
        /// <returns>芯片擦除情况,0:芯片擦除成功</returns>
        public byte ChipErase()
        {
            // Command 0x02 with zero address and length; the device's status byte in the reply
            // decides success.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x02 };
            byte[] Addr = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Addr);
            MyList.InsertRange(0x06,length);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08,checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(9, 5000);
            if (ChipEraseACKCheck(ReceiveData) != 0)
            {
                LogInfo("片擦除芯片不成功！");
                RunErrorDisplay();
                return 1;
            }
            LogInfo("片擦除芯片成功！");
            return 0;
        }

        /// <summary>
        /// 芯片擦除的返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte ChipEraseACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回芯片擦除结果
        }

        /// <summary>
        /// 页擦除
        /// </summary>
        /// <returns>擦除情况，0:擦除成功</returns>
        public byte Erase_By_Seg()
        {
            // Pages are erased per segment, aligned down to PageSize, so a segment that starts
            // mid-page still erases that whole page.
            SegsInfo mySegsInfo = this.segsInfo;
            uint PageSize = Convert.ToUInt32(this.SelectedMCU.PageSize);
            int count = mySegsInfo.flashAddr.Count;

            uint count_page_by_seg;  //计算每段有多少页
            byte Reslust = 0;
            byte[] address = null;

            //PageSize为性能参数中设置的页大小指
            uint laster_page = UInt32.MaxValue;
            uint Step = 0;
            // The page total deliberately starts at 1, so the progress bar never quite reaches the
            // top of this phase's range.
            uint eraseCount = 1; //总页数
            for (int i = 0; i < count; i++)
            {
                eraseCount += get_page_count_by_seg(mySegsInfo.flashAddr[i], mySegsInfo.Len[i], PageSize);
            }
            // This is integer division before the result becomes float: pages totalling 4 give
            // eraseCount 5 and StepSize 2000, and the bar moves from 10 up to 10 + 4 * 2000 / 1000
            // = 18.
            float StepSize = 10000 / eraseCount; //步长
            for (int i = 0; i < count; i++)
            {
                count_page_by_seg = get_page_count_by_seg(mySegsInfo.flashAddr[i], mySegsInfo.Len[i], PageSize);
                for (UInt32 j = 0; j < count_page_by_seg; j++)
                {
                    Step++;
                    //更新进度条
                    this.ProgressBarvalue = 10 + (int)(Step * StepSize / 1000);

                    // Skips a page equal to the last page erased for the previous segment, so two
                    // segments sharing a boundary page erase it only once; pages within one
                    // segment are never compared with each other.
                    if (laster_page == mySegsInfo.flashAddr[i] / PageSize * PageSize + j * PageSize)
                    {
                        continue;
                    }

                    // Page address = segment start rounded down to PageSize, plus j pages; for
                    // flashAddr 0x1F10 and PageSize 0x200 the pages are 0x1E00, 0x2000, and so on.
                    address = BitConverter.GetBytes(mySegsInfo.flashAddr[i] / PageSize * PageSize + j * PageSize);
                    Reslust = PageErase(address);
                    // Stops at the first failing page; PageErase has already logged and displayed
                    // the error.
                    if (Reslust != 0)
                        return Reslust;
                }
                // address still holds the last page erased, or an earlier one if every page of
                // this segment was skipped, and becomes the reference for the next segment.
                if (address != null)
                {
                    laster_page = BitConverter.ToUInt32(address, 0);
                }

                if (Reslust != 0)
                    return Reslust;
            }

            // With no segments, no page is erased and 0 is returned after this message.
            LogInfo("页擦除芯片成功！");
            return Reslust;
        }

        /// <summary>
        /// Counts the pages a segment touches by measuring from its page-aligned start to its end
        /// and rounding up. Example: flashAddr 0x1F00, len 0x200 and page_size 0x200 give start
        /// 0x1E00, temp 0x300 and (0x2FF / 0x200) + 1 = 2 pages. A len of 0 still counts one page,
        /// and page_size must be nonzero.
        /// </summary>
        uint get_page_count_by_seg(uint flashAddr, uint len, uint page_size)
        {
            uint count = 0;
            //需要除的次数
            uint start = flashAddr / page_size * page_size;
            uint temp = len + flashAddr - start;
            //真实对齐的长度
            if (temp >= page_size)
            {
                count += (temp - 1) / page_size + 1;
            }
            else
                count++;
            return count;
        }
        /// <summary>
        /// 页擦除
        /// </summary>
        /// <param name="Address">扇区起始地址</param>
        /// <returns>擦除情况,0:擦除成功</returns>
        public byte PageErase(byte[] Address)
        {
            // Command 0x03; Address must hold exactly four bytes, because the length field is
            // inserted at index 6 and the checksum at index 8.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x03 };
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Address);
            MyList.InsertRange(0x06,length);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08,checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(9, 5000);
            byte result = PaseEraseACKCheck(ReceiveData);
            if (result != 0)
            {
                string msg = "";
                // The device's status 7 is reported as the chip being encrypted; every nonzero
                // status is still returned to the caller as 1.
                if (result == 7)
                {
                    msg = ": 芯片被加密！";
                }
                LogInfo("页擦除芯片不成功！" + msg);
                RunErrorDisplay();
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 页擦除的返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte PaseEraseACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回页擦除结果
        }
        #endregion

        #region 空白检查实现函数(BlankCheck)
        /// <summary>
        /// 空白检查
        /// </summary>
        /// <returns>空白检查的情况,0:空白检查成功</returns>
        public byte BlankCheckProcess()
        {
            if (this.CheckBox_BlankCheck.Checked)
            {
                return BlankCheck_By_Seg();
            }
            return 0;
        }

        /// <summary>
        /// 按seg进行空白检查
        /// </summary>
        /// <returns></returns>
        public byte BlankCheck_By_Seg()
        {
            // Sends one blank-check request per segment, covering all of that segment's pages from
            // its page-aligned start.
            SegsInfo mySegsInfo = this.segsInfo;
            uint PageSize = Convert.ToUInt32(this.SelectedMCU.PageSize);
            int count = mySegsInfo.flashAddr.Count;
            byte[] address = null;
            uint count_page_by_seg;
            // Reslust starts at 1, so with no segments the loop never runs and 1 is returned after
            // the success message.
            byte Reslust = 1;
            uint laster_page = UInt32.MaxValue;
            byte Result = 0;
            UInt32 ErrAdd = 0;
            for (int i = 0; i < count; i++)
            {

                address = BitConverter.GetBytes(mySegsInfo.flashAddr[i] / PageSize * PageSize);


                // A segment is skipped when its first page equals the first page of the last
                // segment checked; laster_page holds that segment's aligned start, not its last
                // page.
                if (laster_page == mySegsInfo.flashAddr[i] / PageSize * PageSize)
                {
                    continue;
                }

                count_page_by_seg = get_page_count_by_seg(mySegsInfo.flashAddr[i], mySegsInfo.Len[i], PageSize);
                // The length sent is in whole pages: for a segment at 0x1F00 of 0x200 bytes with
                // 0x200-byte pages, 2 * 0x200 = 0x400 bytes are checked from 0x1E00.
                Reslust = BlankCheck(address, count_page_by_seg * PageSize, ref Result, ref ErrAdd);

                // A non-blank result ends the scan; Reslust is 0 in that case, so the caller gets
                // success and the non-blank address appears only in the log.
                if (Result == 0x00 || Reslust != 0)
                {
                    return Reslust;
                }

                laster_page = BitConverter.ToUInt32(address, 0);
            }

            LogInfo("空白检查成功！检查结果：空白");
            return Reslust;
        }

        /// <summary>
        /// 空白检查
        /// </summary>
        /// <param name="Address">起始地址</param>
        /// <param name="Lenght">长度</param>
        /// <param name="Result">结果</param>
        /// <param name="ErrAdd">异常地址</param>
        /// <returns>0:空白检查成功</returns>
        public byte BlankCheck(byte[] Address,uint Lenght,ref byte Result,ref UInt32 ErrAdd)
        {
            // Unlike the zero-payload commands, this frame carries four payload bytes: the length
            // field is 0x0004 and bytes 8 to 11 hold Lenght, so the checksum goes at index 0x0C.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x07 };
            // Only the first four bytes of Address are used.
            byte[] Addr = new byte[] { Address[0], Address[1], Address[2], Address[3] };
            byte[] length = new byte[] { 0x04, 0x00};
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Addr);
            MyList.InsertRange(0x06,length);
            MyList.InsertRange(0x08,BitConverter.GetBytes(Lenght));
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x0C,checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(10, 5000);
            if (BlankCheckACKCheck(ReceiveData) != 0)
            {
                LogInfo("空白检查不成功！");
                RunErrorDisplay();
                return 1;
            }
            // Result 0x00 means non-blank; ErrAdd is built from reply bytes 2 to 5, low byte
            // first, so bytes 00 10 00 00 give 0x00001000. A blank result logs nothing here.
            Result = ReceiveData[8];
            ErrAdd = ((UInt32)ReceiveData[5] << 24) + ((UInt32)ReceiveData[4] << 16) + ((UInt32)ReceiveData[3] << 8) + ReceiveData[2];
            string ResultStr = "空白";
            if (Result == 0x00)
            {
                ResultStr = "非空白0x" + Convert.ToString(ErrAdd,16).ToUpper().PadLeft(8, '0');
                LogInfo("空白检查成功！检查结果：" + ResultStr);

            }
            return 0;
        }
        /// <summary>
        /// 空白检查的返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte BlankCheckACKCheck(byte[] ReceiveData)
        {
            // Uses the same one-data-byte reply layout as CheckEncryptACKCheck: length 0x0001 in
            // bytes 6 and 7, data at 8, checksum at 9.
            if ((!(ReceiveData[0] == 0x49 && ReceiveData[6] == 0x01)) || (ReceiveData[7] != 0x00))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 9) != ReceiveData[9])
            {
                return 1;
            }
            return ReceiveData[1];//返回空白检查的结果
        }
        #endregion

        #region 加密实现函数(WriteDisorder)
        /// <summary>
        /// Runs WriteDisorder only when the disorder check box is ticked; otherwise it returns 0
        /// without any device exchange.
        /// </summary>
        public byte WriteDisorderProcess(byte[] address, byte[] data)
        {
            if (this.CheckBox_Disorder.Checked == true)
            {
                return WriteDisorder(address, data);
            }
            return 0;
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte WriteDisorder(byte[] address, byte[] data)
        {
            // Command 0x0B carries data as its payload; the length field is data.Length cast to
            // UInt16, and the checksum lands directly after the payload at 8 + data.Length.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x0B };
            byte[] Addr = new byte[] { address[0], address[1], address[2], address[3] };
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Addr);
            MyList.InsertRange(0x06,BitConverter.GetBytes((UInt16)data.Length));
            MyList.InsertRange(0x08,data);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08 + data.Length,checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(9, 5000);
            if (WriteDisorderACKCheck(ReceiveData) != 0)
            {
                LogInfo("加密不成功！");
                RunErrorDisplay();
                return 1;
            }
            LogInfo("加密成功！");
            return 0;
        }

        /// <summary>
        /// 加密的返回值检查
        /// </summary>
        /// <param name="ReceiveData"></param>
        /// <returns></returns>
        private byte WriteDisorderACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回加密结果
        }
        #endregion
        #region 清检验和功能实现函数(ClearCheckSum)
        /// <summary>
        /// The 0x0C command is sent only when programming is selected.
        /// </summary>
        public byte ClearCheckSumProcess()
        {
            if (this.CheckBox_Program.Checked)
            {
                return ClearCheckSum();
            }
            return 0;
        }
        /// <summary>
        /// 清检验和
        /// </summary>
        /// <returns></returns>
        public byte ClearCheckSum()
        {
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x0C };
            byte[] Addr = new byte[] { 0x00, 0x00, 0x00, 0x00 };
            byte[] length = new byte[] { 0x00, 0x00 };
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Addr);
            MyList.InsertRange(0x06,length);
            byte[] checksum = new byte[] { CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length) };
            MyList.InsertRange(0x08,checksum);
            SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
            SerialInBytes(9, 5000);
            if (ClearCheckSumACKCheck(ReceiveData) != 0)
            {
                LogInfo("检验和归零不成功！");
                RunErrorDisplay();
                return 1;
            }
            LogInfo("检验和归零成功！");
            return 0;
        }
        /// <summary>
        /// 清检验和返回值检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte ClearCheckSumACKCheck(byte[] ReceiveData)
        {
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回清检验和结果
        }

        #endregion
        #region 自动编号写实现函数(AutoNumWrite)
        /// <summary>
        /// Places the four bytes of CurrentNumber at NumberAdderss. Bytes that fall inside a
        /// programmed segment are patched into HexData, and bytes outside every segment are written
        /// to flash directly. The per-byte AutoNumIn flags record which case applied and are read
        /// again by AutoNumVerify.
        /// </summary>
        public byte AutoNumWrite()
        {
            //如果编号功能被选中则将编号值写到指定地址
            if (this.CheckBox_AutoNumber.Checked == true)
            {
                byte result;
                // In page-erase mode, the page holding NumberAdderss is erased here, because the
                // segment-based erase covers only pages belonging to segments.
                if (this.RadioButton_PageErase.Checked == true)
                {
                    result = PageErase(BitConverter.GetBytes(NumberAdderss));
                    if (result != 0)
                    {
                        LogInfo("自动编号页擦除不成功！");
                        RunErrorDisplay();
                        return result;
                    }
                }
                // Only the first four bytes of BitConverter.GetBytes(CurrentNumber) are used, in
                // host byte order.
                Byte[] NumTemp = BitConverter.GetBytes(CurrentNumber);
                Int32 m;
                for (m = 0; m < 4; m++)
                {
                    AutoNumIn[m] = false;
                    // The segsInfo lists are indexed together here (Offset for the count,
                    // flashAddr and Len for the range), so they must have equal counts.
                    for (int n = 0; n < this.segsInfo.Offset.Count; n++)
                    {
                        // A byte at NumberAdderss + m lies in segment n when flashAddr[n] <=
                        // address < flashAddr[n] + Len[n], and its HexData index is address -
                        // flashAddr[n] + Offset[n]; for NumberAdderss 0x1000, a segment at 0x0F00
                        // with Offset 0x40 puts byte 2 at 0x142.
                        if (NumberAdderss + m >= this.segsInfo.flashAddr[n] &&
                            NumberAdderss + m < this.segsInfo.flashAddr[n] + this.segsInfo.Len[n])
                        {
                            AutoNumIn[m] = true;
                            HexData[NumberAdderss - this.segsInfo.flashAddr[n] + this.segsInfo.Offset[n] + m] = NumTemp[m];
                            break;
                        }
                    }
                    //HC32F460xExx、HC32D391、HC32F4A0不逐字节写，在后面一次写入4个字节
                    if (this.AutoNumIn[m] == false)
                    {
                        // For every other MCU, each outside byte gets its own one-byte Write at
                        // its exact address; the three named MCUs wait for the single four-byte
                        // write further down.
                        if (SelectedMCU.MCUName != "HC32F460xExx" && 
                            SelectedMCU.MCUName != "HC32D391" &&
                            SelectedMCU.MCUName != "HC32F4A0")
                        {
                            byte[] Data = new byte[1];
                            Data[0] = NumTemp[m];
                            result = Write(BitConverter.GetBytes((uint)(NumberAdderss + m)), Data);
                            if (result != 0)
                            {
                                LogInfo("自动编号写不成功！");
                                RunErrorDisplay();
                                return result;
                            }
                        }
                    }
                }
                // The non-short-circuit | evaluates all four flags; any overlap with user code
                // needs the user's confirmation, and answering No aborts with 1.
                if (this.AutoNumIn[0] == true | this.AutoNumIn[1] == true | this.AutoNumIn[2] == true | this.AutoNumIn[3] == true)
                {
                    DialogResult result1 = ShowMessage("自动编号地址与用户代码重叠，是否继续操作？", "提示",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result1 == DialogResult.No)
                    {
                        LogInfo("用户选择不继续操作！");
                        RunErrorDisplay();
                        return 1;
                    }
                }
                else if(SelectedMCU.MCUName == "HC32F460xExx" ||
                    SelectedMCU.MCUName == "HC32D391" ||
                    SelectedMCU.MCUName == "HC32F4A0")
                {
                    
                    // For the three named MCUs all four bytes go out in one Write, but only when
                    // none of them overlapped a segment.
                    result = Write(BitConverter.GetBytes(NumberAdderss),NumTemp);
                    if (result != 0)
                    {
                        LogInfo("自动编号写不成功！");
                        RunErrorDisplay();
                        return result;
                    }
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }

        #endregion
        #region 编程实现函数(WriteProcess)
        /// <summary>
        /// 编程实现
        /// </summary>
        /// <returns>编程结果,0:编程成功</returns>
        public byte WriteProcess(string mcuType)
        {
            if (this.CheckBox_Program.Checked)
            {
                return Write_By_Seg(mcuType);
            }
            return 0;
        }
        /// <summary>
        /// 按待编程的扇区编程
        /// </summary>
        /// <returns></returns>
        public byte Write_By_Seg(string mcuType)
        {
            // Programs each segment in WritePacketSize chunks that start at the segment's own
            // flash address, not page-aligned, taking the bytes from HexData at Offset[i].
            SegsInfo mySegsInfo = this.segsInfo;
            byte[] targetHex = HexData;
            uint WritePacketSize = this.SelectedMCU.WritePacketSize; //写数据包的大小
            int count = mySegsInfo.flashAddr.Count;
            byte[] pageData = new byte[WritePacketSize];
            uint count_page_by_seg = 0;
            byte result = 0;

            float StepSize;
            uint Step = 0;
            uint ProgressStart = 0;
            //计算总页数
            for (int i = 0; i < count; i++)
            {
                // The first pass only counts chunks for the progress step, using ceiling division;
                // a segment no longer than one packet counts as 1.
                if (mySegsInfo.Len[i] > WritePacketSize)
                {
                    count_page_by_seg += (mySegsInfo.Len[i] - 1) / WritePacketSize + 1;
                }
                else
                    count_page_by_seg++;
            }
            // This is integer division: 9 chunks give StepSize 5000, and after the ninth chunk the
            // bar reads 25 + 9 * 5000 / 1000 = 70.
            StepSize = 45000 / count_page_by_seg;
            ProgressStart = 25;
            // Reset because the variable is reused as the per-segment chunk count in the second
            // pass.
            count_page_by_seg = 0;
            for (int i = 0; i < count; i++)
            {
                if (mySegsInfo.Len[i] > WritePacketSize)
                {
                    count_page_by_seg = (mySegsInfo.Len[i] - 1) / WritePacketSize + 1;
                }
                else
                    count_page_by_seg = 1;
                for (UInt32 j = 0; j < count_page_by_seg; j++)
                {

                    pageData.Initialize();
                    if (j < (count_page_by_seg - 1))
                    {
                        // Restores the full size in case an earlier segment's last chunk shrank
                        // the buffer.
                        if (pageData.Length != WritePacketSize)
                            Array.Resize(ref pageData, (int)WritePacketSize);
                        Array.Copy(targetHex, mySegsInfo.Offset[i] + j * WritePacketSize, pageData, 0, WritePacketSize);
                    }
                    else
                    {
                        // The last chunk of a segment is sized to exactly the bytes left; for
                        // example, Len 0x900 with a 0x400 packet leaves 0x100 bytes for chunk 2.
                        if (pageData.Length != mySegsInfo.Len[i] - WritePacketSize * (long)j)
                            Array.Resize(ref pageData, (int)(mySegsInfo.Len[i] - WritePacketSize * j));
                        Array.Copy(targetHex, mySegsInfo.Offset[i] + j * WritePacketSize, pageData, 0, mySegsInfo.Len[i] - WritePacketSize * j);
                    }
                    // "Normal" writes the chunk as it is, while "M010" and "M012" send it through
                    // M010M012_Write, which leaves out that MCU's listed key-word addresses.
                    switch (mcuType)
                    {
                        case "Normal":
                            result = Write(BitConverter.GetBytes(mySegsInfo.flashAddr[i] + j * WritePacketSize), pageData);
                            break;
                        case "M010":
                            result = this.M010M012_Write(pageData, mySegsInfo.flashAddr[i] + j * WritePacketSize, mcuType);
                            break;
                        case "M012":
                            result = this.M010M012_Write(pageData, mySegsInfo.flashAddr[i] + j * WritePacketSize, mcuType);
                            break;
                    }
                    // The first failure breaks the chunk loop and then the segment loop, so result
                    // carries that status out.
                    if (result != 0)
                    {
                        break;
                    }
                    Step++;
                    this.ProgressBarvalue = (int)(ProgressStart + Step * StepSize / 1000);
                }
                if (result != 0)
                {
                    break;
                }
            }

            if (result == 0)
            {
                LogInfo("编程成功！");
            }
            else
            {
                LogInfo("编程不成功！");
                RunErrorDisplay();
            }
            return result;

        }
        /// <summary>
        /// GARLATIX MCU使用的写函数
        /// </summary>
        /// <param name="Address">待写入flash区域的起始地址,包含四个字节</param>
        /// <param name="Data">待写入的数据</param>
        /// <returns>写函数返回的情况,0:写函数返回正确</returns>
        public byte Write(byte[] Address, byte[] Data)
        {
            // Write frame: command 0x04, the four given address bytes, Data.Length as two
            // little-endian bytes, then the data and a checksum at index 8 + Data.Length.
            List<byte> MyList = new List<byte>() { 0x49 };
            byte[] Command_Data = new byte[] { 0x04 };
            byte[] length = new byte[] { (byte)Data.Length, (byte)(Data.Length >> 8) };
            MyList.InsertRange(0x01,Command_Data);
            MyList.InsertRange(0x02,Address);
            MyList.InsertRange(0x06,length);
            MyList.InsertRange(0x08,Data);
            byte checksum = CheckSum(MyList.ToArray(), 0, MyList.ToArray().Length);
            MyList.Insert(8+Data.Length, checksum);
            // Up to 10 attempts are made; after the last failure the stored reply is checked
            // again, so the caller gets 1 or the device's status byte.
            int i = 10;
            do
            {
                SerialOutBytes(MyList.ToArray(), 0, MyList.ToArray().Length);
                SerialInBytes(9, 5000);
                if (WriteACKCheck(ReceiveData) == 0)
                {
                    return 0;
                }
                i--;
            } while (i > 0);
            return WriteACKCheck(ReceiveData);
        }
        //M010/M012的写程序
        private byte M010M012_Write(byte[] orgData, uint flashAddr, string mcuType)
        {
            // Finds which of the MCU's key-word addresses fall inside this chunk; firstFour is the
            // first match, and count grows by 4 per match to give the number of bytes to skip.
            // M010 lists four addresses and M012 five, while any other mcuType keeps four entries
            // of 0.
            uint firstFour = 0;
            byte result = 0;
            uint count = 0;
            uint[] special_address = new uint[4];
            if (mcuType == "M010")
                special_address = new uint[4] { 0x410, 0x414, 0x418, 0x41C };
            else if (mcuType == "M012")
                special_address = new uint[] { 0xC8, 0xCC, 0xD0, 0xD4, 0xD8 };
            foreach (uint item in special_address)
            {
                if (flashAddr <= item && item < flashAddr + orgData.Length)
                {
                    if (count == 0)
                        firstFour = item;
                    count += 4;
                }
            }
            // With no key word in range, the chunk goes out unchanged.
            if (count == 0)
            {
                return Write(BitConverter.GetBytes(flashAddr), orgData);
            }
            else
            {
                byte[] data1 = null;
                // Bytes before the first key word are written first; a failure there ends the write.
                if ((firstFour - flashAddr) != 0)
                {
                    data1 = new byte[firstFour - flashAddr];
                    Array.Copy(orgData, 0, data1, 0, data1.Length);
                    result = Write(BitConverter.GetBytes(flashAddr), data1);
                }
                // Returns when the first part failed or when nothing follows the skipped words.
                // Example: an M010 chunk at 0x400 of 0x40 bytes writes 0x10 bytes at 0x400, skips
                // 16 bytes, then writes the remaining 0x20 bytes at 0x420.
                if (result != 0 || orgData.Length == (count + (data1 == null ? 0 : data1.Length)))
                    return result;
                // The rest resumes count bytes past firstFour, which lines up with the data when
                // the matched addresses form one contiguous run starting at firstFour.
                UInt32 resume_offset = count;
                if (data1 != null)
                    resume_offset = resume_offset + (uint)data1.Length;
                byte[] data2 = new byte[orgData.Length - resume_offset];
                Array.Copy(orgData, resume_offset, data2, 0, data2.Length);
                return Write(BitConverter.GetBytes(flashAddr + resume_offset), data2);
            }
        }

        /// <summary>
        /// 写数据的返回帧检查
        /// </summary>
        /// <param name="ReceiveData">返回的数据</param>
        /// <returns>0:检查成功</returns>
        private byte WriteACKCheck(byte[] ReceiveData)
        {
            // Nine-byte reply: header at index 0, checksum over bytes 0 to 7 at index 8, and the
            // status at index 1 is returned.
            if (!(ReceiveData[0] == 0x49))
            {
                return 1;
            }
            //校验和不成功就报错
            if (CheckSum(ReceiveData, 0, 8) != ReceiveData[8])
            {
                return 1;
            }
            return ReceiveData[1];//返回写结果
        }
        #endregion
        #region 自动编号校验实现函数(AutoNumVerify)
        public byte AutoNumVerify()
        {
            //如果编号功能被选中则校验写到指定地址的编号值
            if (this.CheckBox_AutoNumber.Checked == true)
            {
                Byte[] NumTemp = BitConverter.GetBytes(CurrentNumber);
                UInt32 i;
                UInt16 CalCheckSum = 0;
                UInt16 MyCheckSum = 0;
                // Verification here runs only when at least one number byte lay outside every
                // segment and was therefore written directly by AutoNumWrite.
                if (!this.AutoNumIn[0] | !this.AutoNumIn[1] | !this.AutoNumIn[2] | !this.AutoNumIn[3])
                {
                    for (i = 0; i < 4; i++)
                    {
                        if (this.AutoNumIn[i] == false)
                        {
                            Byte[] NumTemp2 = new byte[1];
                            NumTemp2[0] = NumTemp[i];
                            byte[] VerifyResult = new byte[2];
                            // Each directly written byte is verified on its own; Verify gives back
                            // a 16-bit value in VerifyResult, low byte first, and these values are
                            // summed in UInt16 (wrapping) and compared with the summed
                            // CheckSumUInt16 of the expected bytes.
                            byte result = Verify(BitConverter.GetBytes(this.NumberAdderss + i), NumTemp2.Length, ref VerifyResult);
                            if (result == 0)
                            {

                                CalCheckSum += (UInt16)((VerifyResult[1] << 8) + VerifyResult[0]);
                                MyCheckSum += CheckSumUInt16(NumTemp2, 0, NumTemp2.Length);
                            }
                            else
                            {
                                LogInfo("自动编号：验证不成功！");
                                RunErrorDisplay();
                                return result;
                            }
                        }
                    }
                    // A mismatch is only logged and the method returns 0 either way; a nonzero
                    // return comes only from a failed Verify.
                    if (CalCheckSum == MyCheckSum)
                    {
                        LogInfo("自动编号：验证成功，验证结果是：匹配(0x" + Convert.ToString(MyCheckSum, 16).ToUpper().PadLeft(4, '0') + ")");
                    }
                    else
                    {
                        LogInfo("自动编号：验证成功，验证结果是：不匹配");
                    }
                }

            }
            return 0;

        }
        #endregion
        #region 校验实现函数(VerifyProcess)
        /// <summary>
        /// 校验
        /// </summary>
        /// <returns>校验结果,0:校验正确</returns>
        public byte VerifyProcess(string mcuType)
        {
            if (this.CheckBox_Verify.Checked == true)
            {
                return CheckSum_By_Seg(mcuType);
            }
            return 0;
        }
        /// <summary>
        /// Sums the 16 bytes of the target file starting at flash address 0x410, each taken as
        /// (byte - 0xFF): M010M012_Write skips these key words, so the chip still holds 0xFF there
        /// when it is verified. The sum wraps in Int16 because the += on a short is implicitly
        /// narrowed.
        /// </summary>
        private Int16 M010_Security_KeyArea_CheckSum()
        {
            //累加目标文件中从地址0x410开始的16个字节
            SegsInfo mySegsInfo = this.segsInfo;
            int count = mySegsInfo.flashAddr.Count;
            Int16 ckValue = 0;
            // The break below leaves only the j loop, so the outer loop keeps scanning the
            // remaining segments.
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < mySegsInfo.Len[i]; j++)
                {
                    if (mySegsInfo.flashAddr[i] + j == 0x410)
                    {
                        try
                        {
                            for (int k = 0; k < 16; k++)
                            {
                                // The 16 bytes are read from HexData starting at the position of
                                // 0x410 within that segment, even when they run past the segment's
                                // Len.
                                ckValue += HexData[mySegsInfo.Offset[i] + j + k];
                                ckValue -= 0x00ff;
                            }
                        }
                        catch
                        {
                            // Reading past the end of HexData returns the partial sum gathered so
                            // far.
                            return ckValue;
                        }
                        break;
                    }
                }
            }
            return ckValue;
        }
        #endregion
    }
}
