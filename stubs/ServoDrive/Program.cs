// Stand-in for the servo drive (a device, not rebuilt): a Modbus RTU slave on a pseudo-terminal.
// Answers 0x03 (read holding registers) and 0x10 (write multiple registers) from a register
// memory: unknown registers read 0, writes are stored. Identity registers and the motor block
// come from drive.txt, parameter registers start at the defaults of the library's AllPara.xml.
// P7-10 (0x070A) is the station it answers; 0x2E04/0x1F09 is the indirect read; writing 1 to
// 0x2E01 or 0x2E02 fills the sample buffer at 0x4000 from the P8 channel setup and reports done;
// from then on 0x1F13 is the record the sampling has reached in that buffer, read as a ring
// (the real-time monitor), advancing at 36000 Hz / P8-17;
// writing 1 to F0-00 (0x2000) clears the current alarm U1-00 (0x1100);
// soft enable 0x2105 (when P0-03 is 2) switches the sub-state in 0x1F0A between idle and run,
// and in a frequency sweep (F1-14 = 2, 3, 5) with no P8 channel set samples the loop's pair.
// Usage: ServoDrive <tty device> [drive.txt] [AllPara.xml]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace ServoDrive
{
    public static class Program
    {
        const ushort StationAddr = 0x070A;  // P7-10
        const ushort IndirectAddr = 0x2E04;
        const ushort IndirectRead = 0x1F09;
        const ushort SampleTrig = 0x2E01;
        const ushort SampleReload = 0x2E02;
        const ushort SampleStat = 0x1F15;
        const ushort SampleBytes = 0x1F16;
        const ushort SampleChannels = 0x1F17;
        const ushort SampleBuffer = 0x4000;
        const ushort SampleIndex = 0x1F13;
        const ushort SampleDivider = 0x0811; // P8-17
        const int NaturalFrequency = 36000;  // series >= 51
        const ushort SoftEnable = 0x2105;   // F1-05
        const ushort SubState = 0x1F0A;     // bits 1-3: 1 idle, 2 run
        const ushort EnableMode = 0x0003;   // P0-03, 2 = software enable
        const ushort AlarmClear = 0x2000;   // F0-00
        const ushort CurrentAlarm = 0x1100; // U1-00
        const int SampleBufferBytes = 0x8000;
        const ushort SweepMode = 0x210E;    // F1-14: the loop a frequency sweep excites
        // With no P8 channel set, a sweep samples the pair of its loop (current, mechanical, speed).
        static readonly Dictionary<ushort, ushort[]> SweepChannels = new Dictionary<ushort, ushort[]>
        { [2] = new ushort[] { 515, 517 }, [3] = new ushort[] { 515, 1576 }, [5] = new ushort[] { 1595, 1576 } };

        static readonly ushort[] Mem = new ushort[0x10000];
        static readonly System.Diagnostics.Stopwatch SampleClock = new System.Diagnostics.Stopwatch();
        static int _samplePoints;
        // drive.txt lines "A = V -> B = W": writing V to A also sets B to W (a test's drive progress)
        static readonly List<(int A, ushort V, int B, ushort W)> Reactions = new List<(int, ushort, int, ushort)>();

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ServoDrive <tty device> [drive.txt] [AllPara.xml]");
                return 2;
            }
            Mem[StationAddr] = 1;
            if (args.Length > 2) SeedParameters(args[2]);
            SeedFile(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "drive.txt"));

            using var port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            var input = new BlockingCollection<byte>();
            var reader = new Thread(() =>
            {
                var buf = new byte[512];
                while (true)
                {
                    int n = port.Read(buf, 0, buf.Length);
                    if (n <= 0) { Thread.Sleep(10); continue; }
                    for (int i = 0; i < n; i++) input.Add(buf[i]);
                }
            }) { IsBackground = true };
            reader.Start();
            Console.WriteLine($"ServoDrive on {args[0]}, station {Mem[StationAddr]}");

            var frame = new List<byte>();
            while (true)
            {
                // A frame ends when its length is complete (0x03, 0x10) or after a 20 ms gap.
                frame.Add(input.Take());
                while (true)
                {
                    int need = FrameLength(frame);
                    if (need > 0 && frame.Count >= need) break;
                    if (!input.TryTake(out byte b, 20)) break;
                    frame.Add(b);
                }
                byte[] reply = Handle(frame.ToArray());
                frame.Clear();
                if (reply != null)
                {
                    port.Write(reply, 0, reply.Length);
                    port.Flush();
                }
            }
        }

        static int FrameLength(List<byte> f)
        {
            if (f.Count < 2) return 0;
            if (f[1] == 0x03) return 8;
            if (f[1] == 0x10) return f.Count < 7 ? 0 : 9 + f[6];
            return 0;
        }

        public static byte[] Handle(byte[] req)
        {
            if (req.Length < 4 || Crc(req, req.Length - 2) != (req[req.Length - 2] | req[req.Length - 1] << 8)) return null;
            byte sta = req[0];
            if (sta != 0 && sta != Mem[StationAddr]) return null;
            byte fc = req[1];
            byte[] reply;
            if (fc == 0x03 && req.Length == 8)
            {
                int addr = req[2] << 8 | req[3], n = req[4] << 8 | req[5];
                if (n < 1 || n > 125) reply = Exception(sta, fc, 3);
                else if (addr + n > 0x10000) reply = Exception(sta, fc, 2);
                else
                {
                    reply = new byte[5 + 2 * n];
                    reply[0] = sta; reply[1] = fc; reply[2] = (byte)(2 * n);
                    for (int i = 0; i < n; i++)
                    {
                        ushort v = Read(addr + i);
                        reply[3 + 2 * i] = (byte)(v >> 8);
                        reply[4 + 2 * i] = (byte)v;
                    }
                }
            }
            else if (fc == 0x10 && req.Length >= 9)
            {
                int addr = req[2] << 8 | req[3], n = req[4] << 8 | req[5];
                if (n < 1 || n > 123 || req[6] != 2 * n || req.Length != 9 + 2 * n) reply = Exception(sta, fc, 3);
                else if (addr + n > 0x10000) reply = Exception(sta, fc, 2);
                else
                {
                    reply = new byte[8];
                    Array.Copy(req, reply, 6);
                    for (int i = 0; i < n; i++) Write(addr + i, (ushort)(req[7 + 2 * i] << 8 | req[8 + 2 * i]));
                }
            }
            else reply = Exception(sta, fc, 1);

            // Broadcasts are carried out but not answered.
            if (sta == 0) return null;
            int crc = Crc(reply, reply.Length - 2);
            reply[reply.Length - 2] = (byte)crc;
            reply[reply.Length - 1] = (byte)(crc >> 8);
            return reply;
        }

        static byte[] Exception(byte sta, byte fc, byte code) => new byte[] { sta, (byte)(0x80 | fc), code, 0, 0 };

        static ushort Read(int addr) => addr == IndirectRead ? Mem[Mem[IndirectAddr]]
            : addr == SampleIndex && _samplePoints > 0 ? (ushort)(SampleClock.Elapsed.TotalSeconds * NaturalFrequency / Math.Max((int)Mem[SampleDivider], 1) % _samplePoints)
            : Mem[addr];

        static void Write(int addr, ushort val)
        {
            Mem[addr] = val;
            if ((addr == SampleTrig || addr == SampleReload) && val == 1) Capture();
            else if (addr == SampleReload && val == 0) Mem[SampleStat] = 0;
            else if (addr == AlarmClear && val == 1) Mem[CurrentAlarm] = 0;
            else if (addr == SoftEnable && Mem[EnableMode] == 2) Mem[SubState] = (ushort)((Mem[SubState] & ~0xE) | (val == 1 ? 2 : 1) << 1);
            if (addr == SoftEnable && val == 1 && SweepChannels.TryGetValue(Mem[SweepMode], out var pair)
                && Enumerable.Range(0x0800, 16).All(a => Mem[a] == 0)) Capture(pair);
            foreach (var r in Reactions.Where(r => r.A == addr && r.V == val)) Mem[r.B] = r.W;
        }

        /// <summary>
        /// Fills the sample buffer: P8-00..P8-15 (0x0800..) name the channels (0 = unused, bits
        /// 12-15 the data type), P8-18 (0x0812) the point count. Records are interleaved, each
        /// channel little-endian, one sine per channel.
        /// </summary>
        static void Capture(ushort[] sweep = null)
        {
            var channels = new List<ushort>(sweep ?? new ushort[0]);
            for (int i = 0; i < 16 && sweep == null; i++)
                if (Mem[0x0800 + i] != 0) channels.Add(Mem[0x0800 + i]);
            int record = channels.Sum(c => TypeLength(c >> 12));
            int points = record == 0 ? 0 : Math.Min(Mem[0x0812] == 0 ? int.MaxValue : Mem[0x0812], SampleBufferBytes / record);
            var bytes = new byte[points * record];
            int pos = 0;
            for (int p = 0; p < points; p++)
            {
                for (int c = 0; c < channels.Count; c++)
                {
                    int type = channels[c] >> 12;
                    double amp = type == 8 ? 0.5 : 100.0 * (c + 1);
                    double v = amp * Math.Sin(2 * Math.PI * (c + 1) * p / Math.Max(points, 1));
                    byte[] b = type switch
                    {
                        1 or 2 => BitConverter.GetBytes((int)v),
                        3 => BitConverter.GetBytes(v),
                        4 or 5 => BitConverter.GetBytes((long)v),
                        6 => BitConverter.GetBytes((int)(v * (1 << 16))),
                        7 => BitConverter.GetBytes((int)(v * (1 << 24))),
                        8 => BitConverter.GetBytes((int)(v * int.MaxValue)),
                        _ => BitConverter.GetBytes((float)v),
                    };
                    Array.Copy(b, 0, bytes, pos, b.Length);
                    pos += b.Length;
                }
            }
            for (int i = 0; i < bytes.Length / 2; i++) Mem[SampleBuffer + i] = (ushort)(bytes[2 * i] | bytes[2 * i + 1] << 8);
            Mem[SampleBytes] = (ushort)bytes.Length;
            Mem[SampleChannels] = (ushort)channels.Count;
            Mem[SampleStat] = 3;
            _samplePoints = points;
            SampleClock.Restart();
        }

        static int TypeLength(int type) => type >= 3 && type <= 5 ? 8 : 4;

        public static int Crc(byte[] buf, int len)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        /// <summary>Lines "address = value" or "A = V -> B = W" (hex with 0x, or decimal); '#' starts a comment.</summary>
        static void SeedFile(string path)
        {
            if (!File.Exists(path)) return;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                var kv = line.Replace("->", "=").Split('=');
                if (kv.Length == 4) Reactions.Add(((ushort)ParseNum(kv[0]), (ushort)ParseNum(kv[1]), (ushort)ParseNum(kv[2]), (ushort)ParseNum(kv[3])));
                else Mem[(ushort)ParseNum(kv[0])] = (ushort)ParseNum(kv[1]);
            }
        }

        static long ParseNum(string s)
        {
            s = s.Trim();
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt64(s.Substring(2), 16) : long.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Name "Xg-nn": high byte = prefix digit (P 0, U 1, F 2) and group hex digit, low byte nn.
        /// "Xg-nn.a" / "Xg-nn.a.b" / "Xg-nn.a～b" are nibbles a..b of that word; "A～B" is a
        /// multi-word value, low word first (decimal pairs as high*10000+low except three binary ones).
        /// </summary>
        static void SeedParameters(string path)
        {
            foreach (var item in XDocument.Load(path).Descendants("XMLParaItem"))
            {
                string sn = ((string)item.Element("SerialNumber") ?? "").Replace("~", "～");
                string def = (string)item.Element("DefaultValue");
                bool hex = (string)item.Element("IsHex") == "true";
                if (string.IsNullOrWhiteSpace(def) || sn.Length < 5) continue;
                int prefix = "PUF".IndexOf(sn[0]);
                if (prefix < 0) continue;
                var parts = sn.Split('.', '～');
                int addr = (prefix << 12) | (Convert.ToInt32(sn.Substring(1, 1), 16) << 8) | int.Parse(parts[0].Substring(3));
                long value = hex ? Convert.ToInt64(def, 16) : long.Parse(def, CultureInfo.InvariantCulture);
                if (sn.Contains('.'))
                {
                    int a = int.Parse(parts[1]), b = parts.Length > 2 ? int.Parse(parts[2]) : a;
                    int mask = ((1 << ((b - a + 1) * 4)) - 1) << (a * 4);
                    Mem[addr] = (ushort)((Mem[addr] & ~mask) | ((int)(value << (a * 4)) & mask));
                }
                else if (parts.Length > 1)
                {
                    int words = int.Parse(parts[1].Substring(3)) - int.Parse(parts[0].Substring(3)) + 1;
                    bool binary = hex || words != 2 || sn == "P0-34～P0-35" || sn == "U4-17～U4-18" || sn == "U4-19～U4-20";
                    for (int i = 0; i < words; i++)
                        Mem[addr + i] = binary ? (ushort)(value >> (16 * i)) : (ushort)(i == 0 ? value % 10000 : value / 10000);
                }
                else Mem[addr] = (ushort)value;
            }
        }
    }
}
