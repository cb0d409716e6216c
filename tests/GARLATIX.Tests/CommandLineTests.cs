/*
 * Runs the built GARLATIX.exe under mono with a port, a chip name and a hex path as arguments, and
 * checks the lines it prints before it exits; a Bench supplies the port, the chip and the files.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace GARLATIX.Tests
{
    public class CommandLineTests
    {
        static string[] Run(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bench.Root, "src/bin/Debug/net48/GARLATIX.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process program = Process.Start(start))
            {
                Assert.True(program.WaitForExit(60000), "the program did not exit");
                // Carriage returns are dropped and blank lines removed, so lines compare by text
                // alone; the program has 60 seconds to exit.
                return program.StandardOutput.ReadToEnd().Replace("\r", "").Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void TheCommandLineDownloadsPrintsTheLogAndExits()
        {
            using (Bench bench = new Bench())
            {
                byte[] image = Bench.Data(0x100, 21);
                string[] lines = Run(bench.Port, "HC32L110x6xx", bench.HexFile("image.hex", Bench.Segment(0x800, image)));
                Assert.Equal("连接成功！", lines.First());
                // The last line carries the 16-bit sum of the image bytes, as four hex digits.
                Assert.Equal("验证成功，验证结果是：匹配(0x" + (image.Sum(b => b) & 0xFFFF).ToString("X4") + ")", lines.Last());
            }
        }

        [Fact]
        public void AHexFileThatDoesNotDecodeStopsBeforeTheChip()
        {
            using (Bench bench = new Bench())
            {
                string broken = bench.HexFile("broken.hex", ":10000000FF");
                File.WriteAllText(Path.Combine(bench.Dir, "empty.hex"), "");
                // A truncated record, a missing file, an empty file and a file holding only the
                // end record each print the format error as the only line, so no connection line
                // comes before it.
                foreach (string path in new[] { broken, Path.Combine(bench.Dir, "missing.hex"), Path.Combine(bench.Dir, "empty.hex"), bench.HexFile("end.hex") })
                    Assert.Equal(new[] { "Hex文件格式错误！" }, Run(bench.Port, "HC32L110x6xx", path));
            }
        }
    }
}
