/*
 * Exercises the programmer form's flash upload end to end through the Bench helper. Each test
 * selects a chip, usually opens and downloads a hex image, then uploads. It checks the log text
 * and decodes the saved file with the same Intel HEX decoder, comparing bytes and segment start
 * addresses with what was downloaded.
 */
using System.IO;
using System.Linq;
using TargetFile_SegProcess;
using Xunit;

namespace GARLATIX.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// Requires the decoder to return zero; it fills the buffer through ref and records each
        /// segment's start address in segs.
        /// </summary>
        static byte[] Decode(string path, SegsInfo segs)
        {
            byte[] data = null;
            Assert.Equal(0, new FileProcesser().IntelHexFormatDecode(path, ref data, segs));
            return data;
        }

        [Fact]
        public void WithAHexFileOpenItsSegmentsAreReadBackAndSaved()
        {
            using (Bench bench = new Bench())
            {
                byte[] low = Bench.Data(0x300, 11), high = Bench.Data(0x30, 12);
                bench.Select("HC32L15xxA");
                // The high segment runs from 0x1FFF0 to 0x2001F and crosses 0x20000, so the saved
                // file needs an extended linear address record with upper address 0x0002, asserted
                // below.
                bench.OpenHex(bench.HexFile("image.hex", Bench.Segment(0x100, low), Bench.Segment(0x1FFF0, high)));
                bench.Download();
                string saved = Path.Combine(bench.Dir, "saved.hex");
                bench.Upload(saved);
                SegsInfo segs = new SegsInfo();
                Assert.Equal(low.Concat(high), Decode(saved, segs));
                Assert.Equal(new uint[] { 0x100, 0x1FFF0 }, segs.flashAddr);
                Assert.Contains(":020000040002F8", File.ReadAllLines(saved));
                // The progress bar must finish at 100 once the upload completes.
                Assert.Equal(100, Bench.OnUi(() => bench.Form.ProgressBar_ISP.Value));
            }
        }

        [Fact]
        public void WithoutAHexFileOrWithOneWithoutDataTheWholeFlashIsSaved()
        {
            using (Bench bench = new Bench())
            {
                byte[] image = Bench.Data(0x200, 13);
                bench.Select("HC32L110x4xx");
                bench.OpenHex(bench.HexFile("image.hex", Bench.Segment(0x3E00, image)));
                bench.Download();
                // An empty path makes the first pass fall back to the whole flash; the second pass
                // uses a hex file with no data records.
                Bench.OnUi(() => bench.Form.TextBox_HexFile.Text = "");
                for (int i = 0; i < 2; i++)
                {
                    string saved = Path.Combine(bench.Dir, "all" + i + ".hex");
                    Assert.Contains("Hex文件不存在或格式错误！上传目标MCU整个Flash数据...", bench.Upload(saved));
                    SegsInfo segs = new SegsInfo();
                    // Whole flash is 0x3E00 + 0x200 = 0x4000 bytes from address 0, and unwritten
                    // bytes come back as 0xFF ahead of the image.
                    Assert.Equal(Enumerable.Repeat((byte)0xFF, 0x3E00).Concat(image), Decode(saved, segs));
                    Assert.Equal(0u, segs.flashAddr.Single());
                    bench.OpenHex(bench.HexFile("end.hex"));
                }
            }
        }

        [Theory]
        [InlineData("HC32L110x6xx")]
        [InlineData("HC32x19xxCxx")]
        public void AProtectedChipIsRefused(string chip)
        {
            using (Bench bench = new Bench(protectedChip: true, part: "HC32L196PCTA"))
            {
                bench.Select(chip);
                Assert.EndsWith("MCU Flash被加密！", bench.Run(bench.Form.Button_Upload));
                Assert.True(bench.Failed);
                // Reads the dialog's private form by reflection to show that the refusal happens
                // before any save dialog appears.
                Assert.False(Bench.OnUi(() => ((System.Windows.Forms.Form)Bench.Field(bench.Form.SaveFileDialog_ISP, "form")).Visible));
            }
        }

        [Fact]
        public void CancellingTheSaveDialogIsLogged()
        {
            using (Bench bench = new Bench())
            {
                bench.Select("HC32L110x4xx");
                Assert.EndsWith("用户选择取消保存！", bench.Upload(null));
            }
        }
    }
}
