// Stand-in for the HC32 chip at the other end of the serial line (no such device exists on
// these machines). It keeps a sparse memory model (flash and RAM) and the chip's protection
// state, and answers the ISP frames GARLATIX sends: the boot ROM commands after a connect
// (0x18), the 0x65 frames, and the 0x49 frames of the RAM code. Every reply is computed from
// the model.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace ChipStandIn
{
    public class Chip
    {
        const uint RamStart = 0x20000000;
        const uint Lv1Word = 0xAF180402, Lv2Word = 0xA85173AE;

        readonly Dictionary<uint, byte> mem = new Dictionary<uint, byte>();
        readonly byte[] part;
        bool protectFlag;    // the protect command (0x49 0x09) was given
        bool locked;         // Protection() != 0 at the last connect
        bool pending;        // M020 security words set at 0x430..0x437, effective after reset
        bool ram;            // RAM code running (else boot ROM)
        uint sector = 512;
        uint baseAddr;
        BlockingCollection<byte> inq;
        Stream output;

        public Chip(bool protectedChip, string partNumber)
        {
            protectFlag = protectedChip;
            part = Encoding.ASCII.GetBytes(partNumber ?? "HC32L176KATA");
        }

        public void Run(Stream port)
        {
            inq = new BlockingCollection<byte>();
            // Mono's FileStream writes its read buffer back out with the next write on a
            // non-seekable file, so replies go through a second stream on the same handle.
            output = port is FileStream ? new FileStream(((FileStream)port).SafeFileHandle, FileAccess.Write, 1) : port;
            var reader = new Thread(() =>
            {
                var buf = new byte[4096];
                try
                {
                    int n;
                    while ((n = port.Read(buf, 0, buf.Length)) > 0)
                        for (int i = 0; i < n; i++) inq.Add(buf[i]);
                }
                catch (Exception) { }
                inq.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            try
            {
                while (true) ServeFrame();
            }
            catch (IOException) { }     // includes EndOfStreamException: the stream ended
            catch (ObjectDisposedException) { }
        }

        // ---- input ----
        int Get(int ms)
        {
            byte b;
            if (inq.TryTake(out b, ms)) return b;
            if (inq.IsCompleted) throw new EndOfStreamException();
            return -1;
        }

        // n bytes, each within ms of the previous one; null when they stop arriving.
        byte[] GetN(long n, int ms)
        {
            var data = new byte[n];
            for (long i = 0; i < n; i++)
            {
                int b = Get(ms);
                if (b < 0) return null;
                data[i] = (byte)b;
            }
            return data;
        }

        void Send(params byte[] data)
        {
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        void ServeFrame()
        {
            int b = Get(Timeout.Infinite);
            if (b == 0x18) Connect();
            else if (b == 0x65) Frame65();
            else if (b == 0x49 && ram) Frame49();
            else if (!ram && b == 0x01) ProtectionQuery();
            else if (!ram && b == 0xB5) DecryptCmd();
            else if (!ram && b == 0x00) RamCodeLoad();
            else if (!ram && b == 0xC0) Execute();
            // anything else at a frame start is dropped
        }

        // ---- memory model ----
        byte Peek(uint a)
        {
            byte v;
            return mem.TryGetValue(a, out v) ? v : (byte)0xFF;
        }

        uint Word(uint a)
        {
            return (uint)(Peek(a) | Peek(a + 1) << 8 | Peek(a + 2) << 16 | Peek(a + 3) << 24);
        }

        void Store(uint a, byte[] data, int offset, int count)
        {
            for (int i = 0; i < count; i++, a++)
                mem[a] = a < RamStart ? (byte)(Peek(a) & data[offset + i]) : data[offset + i];
            if (a > 0x430 && a - count < 0x438 && (Word(0x430) == Lv1Word || Word(0x434) == Lv2Word)) pending = true;
        }

        void EraseAllFlash()
        {
            var keys = new List<uint>(mem.Keys);
            foreach (uint k in keys) if (k < RamStart) mem.Remove(k);
            protectFlag = false;
            locked = false;
        }

        byte Protection()
        {
            int p = 0;
            if (protectFlag || Word(0x410) == Lv1Word || Word(0xC8) == Lv1Word || Word(0x430) == Lv1Word) p |= 2;
            if (Word(0x414) == Lv2Word || Word(0xCC) == Lv2Word || Word(0x434) == Lv2Word) p |= 1;
            return (byte)p;
        }

        byte PartByte(int i)
        {
            return i < part.Length ? part[i] : (byte)' ';
        }

        static byte Sum8(byte[] d, int offset, int count)
        {
            byte s = 0;
            for (int i = offset; i < offset + count; i++) s += d[i];
            return s;
        }

        // Same CRC-16 as Crc16Calc in MainForm.Connection.cs.
        static ushort Crc16(byte[] d, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                byte b = (byte)(d[i] ^ (byte)(crc & 0xFF));
                b = (byte)(b ^ (byte)((b & 0x0F) << 4));
                crc = (ushort)((crc >> 8) ^ (b << 8) ^ (b << 3) ^ (b >> 4));
            }
            return (ushort)(crc ^ 0xFFFF);
        }

        // ---- boot ROM ----
        void Connect()
        {
            var burst = new List<byte> { 0x18 };
            int b;
            while ((b = Get(30)) >= 0) burst.Add((byte)b);
            sector = Encoding.ASCII.GetString(burst.ToArray()).Contains("HDSCBOOT") ? 8192u : 512u;
            locked = Protection() != 0;
            pending = false;
            ram = false;
            Send(0x11);
        }

        void ProtectionQuery()
        {
            byte[] f = Rest(0x01, 9);
            if (f == null) return;
            if (Sum8(f, 0, 9) != f[9]) { Send(0x00); return; }
            byte opt = Protection() != 0 ? (byte)0x00 : (byte)0xFF;
            int sum = opt + opt;
            Send(0x01, opt, opt, (byte)sum, (byte)(sum >> 8));
        }

        void DecryptCmd()
        {
            byte[] f = Rest(0xB5, 4);
            if (f == null) return;
            if (f[1] != 0x34 || f[2] != 0x84 || f[3] != 0x52 || f[4] != 0xBF) { Send(0x00); return; }
            EraseAllFlash();
            Send(0x01);
        }

        void RamCodeLoad()
        {
            byte[] f = Rest(0x00, 9);
            if (f == null) return;
            uint addr = BitConverter.ToUInt32(f, 1), len = BitConverter.ToUInt32(f, 5);
            if (Sum8(f, 0, 9) != f[9] || len > 0x100000) { Send(0x00); return; }   // RAM is far smaller than 1 MiB
            Send(0x01);
            byte[] data = GetN((long)len + 1, 3000);
            if (data == null || Sum8(data, 0, (int)len) != data[len]) { Send(0x00); return; }
            Store(addr, data, 0, (int)len);
            Send(0x01);
        }

        void Execute()
        {
            byte[] f = Rest(0xC0, 9);
            if (f == null) return;
            var reply = new byte[11];
            reply[0] = 0x01;
            Array.Copy(f, 0, reply, 1, 10);
            Send(reply);
            ram = true;
        }

        // The first byte plus the next n bytes of a frame; null when the frame stops arriving.
        byte[] Rest(byte first, int n)
        {
            byte[] r = GetN(n, 1000);
            if (r == null) return null;
            var f = new byte[n + 1];
            f[0] = first;
            Array.Copy(r, 0, f, 1, n);
            return f;
        }

        // ---- 0x65 frames: 65 len info[len] crc_lo crc_hi ----
        void Frame65()
        {
            int len = Get(1000);
            if (len < 0) return;
            byte[] r = GetN(len + 2, 1000);
            if (r == null) return;
            var f = new byte[len + 4];
            f[0] = 0x65;
            f[1] = (byte)len;
            Array.Copy(r, 0, f, 2, len + 2);
            ushort crc = Crc16(f, 0, len + 2);
            if (f[len + 2] != (byte)crc || f[len + 3] != (byte)(crc >> 8)) { Reply65(0x10); return; }
            var info = new byte[len];
            Array.Copy(f, 2, info, 0, len);
            byte cmd = len > 0 ? info[0] : (byte)0;
            if (cmd == 0x10)
            {
                var q = new byte[9];
                for (int i = 0; i < 8; i++) q[i + 1] = PartByte(i);
                Reply65(q);
            }
            else if (cmd == 0x11)
                Reply65(len >= 3 && (info[1] | info[2]) != 0 ? (byte)0 : (byte)0x21);
            else if (cmd == 0x2B && len >= 2 && info[1] == 0x55)
                Reply65(0, Protection() != 0 ? (byte)0x00 : (byte)0xFF, 0x55);
            else if (cmd == 0x2B && len >= 2 && info[1] == 0xFF)
            {
                EraseAllFlash();
                Reply65(0, 0xFF, 0xFF);
            }
            else if (cmd == 0x2B)
                Reply65(0x21);
            else if (cmd == 0x20)
            {
                EraseAllFlash();
                Reply65(0);
            }
            else if (cmd == 0x27 && len >= 5)
            {
                baseAddr = BitConverter.ToUInt32(info, 1);
                Reply65(0);
            }
            else if (cmd == 0x28 && len >= 3)
            {
                Store(baseAddr + (uint)(info[1] | info[2] << 8), info, 3, len - 3);
                Reply65(0);
            }
            else if (cmd == 0x29 && len >= 4)
            {
                int offset = info[1] | info[2] << 8;
                var d = new byte[info[3] + 1];
                for (int i = 0; i < info[3]; i++) d[i + 1] = PartByte(offset + i);
                Reply65(d);
            }
            else if (cmd == 0x30 && len >= 5)
            {
                Reply65(0);
                ram = true;
            }
            else
                Reply65(0x20);
        }

        void Reply65(params byte[] info)
        {
            var f = new byte[info.Length + 4];
            f[0] = 0x65;
            f[1] = (byte)info.Length;
            Array.Copy(info, 0, f, 2, info.Length);
            ushort crc = Crc16(f, 0, info.Length + 2);
            f[info.Length + 2] = (byte)crc;
            f[info.Length + 3] = (byte)(crc >> 8);
            Send(f);
        }

        // ---- 0x49 frames (RAM code): 49 cmd addr(4) len(2) data[len] cks ----
        void Frame49()
        {
            byte[] h = Rest(0x49, 7);
            if (h == null) return;
            byte cmd = h[1];
            uint addr = BitConverter.ToUInt32(h, 2);
            int len = h[6] | h[7] << 8;
            byte[] data = GetN(cmd == 0x05 ? 1 : len + 1, 1000);   // data (none for a read) + cks
            if (data == null) return;
            byte cks = (byte)(Sum8(h, 0, 8) + Sum8(data, 0, data.Length - 1));
            if (cks != data[data.Length - 1]) { Reply49(0x10, addr); return; }
            uint n = data.Length >= 5 ? BitConverter.ToUInt32(data, 0) : 0;   // length or rate argument
            byte st = 0;
            switch (cmd)
            {
                case 0x01:
                    Reply49(n != 0 ? (byte)0 : (byte)0x21, addr);
                    break;
                case 0x02:
                    EraseAllFlash();
                    Reply49(0, addr);
                    break;
                case 0x03:
                    if (!locked)
                    {
                        uint start = addr / sector * sector;
                        for (uint a = start; a - start < sector; a++) mem.Remove(a);
                    }
                    Reply49(locked ? (byte)7 : (byte)0, addr);
                    break;
                case 0x04:
                case 0x0B:
                    if (!locked) Store(addr, data, 0, len);
                    Reply49(locked ? (byte)7 : (byte)0, addr);
                    break;
                case 0x05:
                    var d = new byte[len];
                    if (!locked) for (int i = 0; i < len; i++) d[i] = Peek(addr + (uint)i);
                    Reply49(locked ? (byte)7 : (byte)0, addr, d);
                    break;
                case 0x06:
                    ushort sum = 0;
                    if (!locked) for (long i = 0; i < n; i++) sum += Peek(addr + (uint)i);
                    Reply49(locked ? (byte)7 : (byte)0, addr, (byte)sum, (byte)(sum >> 8));
                    break;
                case 0x07:
                    uint first = addr;
                    bool blank = true;
                    if (!locked)
                        for (long i = 0; i < n && blank; i++)
                            if (Peek(addr + (uint)i) != 0xFF) { blank = false; first = addr + (uint)i; }
                    if (locked) { st = 7; blank = false; }
                    Reply49(st, first, blank ? (byte)1 : (byte)0);
                    break;
                case 0x08:
                    if (!pending) Reply49(0, addr, Protection());
                    break;
                case 0x09:
                    protectFlag = true;
                    Reply49(0, addr);
                    break;
                case 0x0A:
                    Reply49(0, addr);
                    ram = false;
                    break;
                case 0x0C:
                    Reply49(0, addr);
                    break;
                case 0x0D:
                    Reply49(addr >= RamStart ? (byte)0 : (byte)0x32, addr);
                    break;
                default:
                    Reply49(0x20, addr);
                    break;
            }
        }

        void Reply49(byte status, uint addr, params byte[] data)
        {
            var f = new byte[9 + data.Length];
            f[0] = 0x49;
            f[1] = status;
            BitConverter.GetBytes(addr).CopyTo(f, 2);
            f[6] = (byte)data.Length;
            f[7] = (byte)(data.Length >> 8);
            data.CopyTo(f, 8);
            f[f.Length - 1] = Sum8(f, 0, f.Length - 1);
            Send(f);
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            bool prot = false;
            string part = "HC32L176KATA", path = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--protected") prot = true;
                else if (args[i] == "--part" && i + 1 < args.Length) part = args[++i];
                else path = args[i];
            }
            if (path == null)
            {
                Console.Error.WriteLine("usage: ChipStandIn.exe [--protected] [--part NAME] <pty path>");
                return 2;
            }
            using (var port = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                new Chip(prot, part).Run(port);
            return 0;
        }
    }
}
