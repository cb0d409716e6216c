/*
 * Opens hex files through the window's picture box and file dialog, with no chip attached, and
 * checks what the form makes of them. The tests read the segment table in segsInfo, the bytes in
 * the static MainForm.HexData and the error line in the log. They also check the protection
 * options that some chip selections read from the image.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace GARLATIX.Tests
{
    public class HexFileTests
    {
        [Fact]
        public void OpeningAHexFileDecodesItsSegments()
        {
            using (Bench bench = new Bench(chip: false))
            {
                byte[] a = Bench.Data(40, 1), b = Bench.Data(32, 2), c = Bench.Data(24, 3);
                // a at 0x100; b at 0x1FFF0 runs over the 64 KiB boundary; c at 0x12340 through a type 02 record.
                string path = bench.HexFile("three.hex", Bench.Segment(0x100, a), Bench.Segment(0x1FFF0, b),
                    Bench.Record(2, 0, 0x10, 0x00), Bench.Record(5, 0, 0, 0, 0, 0), Bench.Record(0, 0x2340, c.Take(16).ToArray()), Bench.Record(0, 0x2350, c.Skip(16).ToArray()));
                bench.OpenHex(path);
                MainForm form = bench.Form;
                Assert.Equal(path, Bench.OnUi(() => form.TextBox_HexFile.Text));
                // The 0x1FFF0 lines cross into 0x20000 under a new 04 record yet stay one 32-byte
                // segment; the type 02 record gives base 0x1000 × 16 = 0x10000, so c lands at
                // 0x10000 + 0x2340 = 0x12340, and the type 05 record adds no data.
                Assert.Equal(new uint[] { 0x100, 0x1FFF0, 0x12340 }, form.segsInfo.flashAddr);
                Assert.Equal(new uint[] { 40, 32, 24 }, form.segsInfo.Len);
                // Offsets run on through HexData: 0, then 40, then 40 + 32 = 72.
                Assert.Equal(new uint[] { 0, 40, 72 }, form.segsInfo.Offset);
                Assert.Equal(a.Concat(b).Concat(c), MainForm.HexData);
            }
        }

        [Fact]
        public void AWrongChecksumOrABrokenLineIsReported()
        {
            using (Bench bench = new Bench(chip: false))
            {
                string good = Bench.Record(0, 0x10, 1, 2, 3);
                // The four lines: the checksum replaced by 00, no leading colon, non-hex data, and
                // a count of 3 followed by only one byte.
                foreach (string bad in new[] { good.Substring(0, good.Length - 2) + "00", good.Replace(":", ""), good.Substring(0, 9) + "ZZ", ":0300100001" })
                {
                    bench.OpenHex(bench.HexFile("bad.hex", Bench.Record(0, 0, 9), bad));
                    Assert.EndsWith("Hex文件格式错误！", bench.Log);
                    // A good record comes first, yet after the bad line no segment is kept.
                    Assert.Empty(bench.Form.segsInfo.flashAddr);
                    // Clears the log, so EndsWith sees only the next file's result.
                    Bench.OnUi(() => bench.Form.richTextBox_Info.Clear());
                }
                // A file without data records: empty, or the end record alone.
                File.WriteAllText(Path.Combine(bench.Dir, "empty.hex"), "");
                foreach (string empty in new[] { Path.Combine(bench.Dir, "empty.hex"), bench.HexFile("end.hex") })
                {
                    bench.OpenHex(empty);
                    Assert.EndsWith("Hex文件格式错误！", bench.Log);
                }
            }
        }

        [Fact]
        public void AnM010ImageSetsTheProtectionPasswordAndDisorderOptions()
        {
            using (Bench bench = new Bench(chip: false))
            {
                bench.Select("HC32F460xExx");
                byte[] keys = new byte[0x20];
                for (int i = 0; i < 0x20; i++)
                    keys[i] = 0xFF;
                // The enable values go little-endian at 0x10, 0x14 and 0x18 of the 0x20-byte block
                // at 0x400.
                System.BitConverter.GetBytes(MainForm.ENCRYPTE_LV1_EN).CopyTo(keys, 0x10);
                System.BitConverter.GetBytes(MainForm.ENCRYPTE_LV2_EN).CopyTo(keys, 0x14);
                System.BitConverter.GetBytes(MainForm.PAGE_DISORDER_EN).CopyTo(keys, 0x18);
                // Little-endian this is 0x9235; with bits 0 and 15 dropped it gives the 1234
                // expected in the disorder box.
                keys[0x1C] = 0x35;
                keys[0x1D] = 0x92;
                bench.OpenHex(bench.HexFile("m010.hex", Bench.Segment(0x400, keys), Bench.Segment(0x7FFEC, Encoding.ASCII.GetBytes("Pass-Word-12"))));
                MainForm form = bench.Form;
                Assert.Equal(new object[] { true, true, true, "1234", "Pass-Word-12" }, Bench.OnUi(() => new object[] {
                    form.CheckBox_Encrypt.Checked, form.CheckBox_Encrypt2.Checked, form.CheckBox_Disorder.Checked, form.TextBox_Disorder.Text, form.TextBox_Password.Text }));
                // Everything after the first 0x20 bytes is the password segment, and it reads 0xFF
                // in HexData, so the password is no longer part of the image.
                Assert.All(MainForm.HexData.Skip(0x20), x => Assert.Equal(0xFF, x));

                // An image without the enable values clears the options again.
                bench.OpenHex(bench.HexFile("plain.hex", Bench.Segment(0x400, Bench.Data(0x20, 4))));
                Assert.Equal(new object[] { false, false, false, "" }, Bench.OnUi(() => new object[] {
                    form.CheckBox_Encrypt.Checked, form.CheckBox_Encrypt2.Checked, form.CheckBox_Disorder.Checked, form.TextBox_Disorder.Text }));
            }
        }

        [Fact]
        public void AnM012ImageSetsTheProtectionAndPassword()
        {
            using (Bench bench = new Bench(chip: false))
            {
                bench.Select("HC32F120");
                // Eight 0xFF bytes and then a 12-byte ASCII password; the first four take
                // ENCRYPTE_LV1_EN, so only Encrypt is expected to be ticked.
                byte[] keys = Enumerable.Repeat((byte)0xFF, 8).Concat(Encoding.ASCII.GetBytes("abcdefghijkl")).ToArray();
                System.BitConverter.GetBytes(MainForm.ENCRYPTE_LV1_EN).CopyTo(keys, 0);
                bench.OpenHex(bench.HexFile("m012.hex", Bench.Segment(0xC8, keys)));
                MainForm form = bench.Form;
                Assert.Equal(new object[] { true, false, "abcdefghijkl" }, Bench.OnUi(() => new object[] {
                    form.CheckBox_Encrypt.Checked, form.CheckBox_Encrypt2.Checked, form.TextBox_Password.Text }));
            }
        }
    }
}
