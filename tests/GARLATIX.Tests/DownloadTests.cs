/*
 * Runs whole downloads from the main window against a Chip on the socat port and checks the log
 * the program writes: the final verify line with its checksum, the erase, protection and reset
 * lines, the prompts the user sees and the failed-run colour. The image data come from fixed
 * seeds, so Match can rebuild every expected checksum. Each test makes and disposes its own Bench,
 * and with it a new Chip; within a test, runs follow one another on the same chip and form, so
 * later runs see what earlier ones left.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GARLATIX.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// Shared by all tests and never changed; a test that needs other bytes clones them first.
        /// </summary>
        static readonly byte[] Image = Bench.Data(0x600, 7), Tail = Bench.Data(0x40, 8);

        /// <summary>Selects the chip and opens an image at 0 (0x600 bytes, over both key areas), with a second segment at 0x2000 unless one is asked for.</summary>
        static void Open(Bench bench, string chip, bool oneSegment = false)
        {
            bench.Select(chip);
            bench.OpenHex(bench.HexFile("image.hex", Bench.Segment(0, Image), oneSegment ? "" : Bench.Segment(0x2000, Tail)));
        }

        static string Match(params byte[][] data)
        {
            // Sums every byte of every array and keeps the low 16 bits. Example: bytes summing to
            // 0x12345 give 0x2345 in the expected line.
            int sum = data.Sum(d => d.Sum(b => b)) & 0xFFFF;
            return "验证成功，验证结果是：匹配(0x" + sum.ToString("X4") + ")";
        }

        [Theory]
        [InlineData("HC32L15xxA", false)]
        [InlineData("HC32L110x6xx", false)]
        [InlineData("HC32L13xx8", false)]
        [InlineData("HC32x19xxCxx", false)]
        [InlineData("HC32F460xExx", true)]
        [InlineData("HC32F120", true)]
        [InlineData("HC32F4A0", false)]
        public void EachFamilyProgramsAndVerifiesTheImage(string chip, bool oneSegment)
        {
            using (Bench bench = new Bench(part: "HC32L196PCTA"))
            {
                Open(bench, chip, oneSegment);
                string log = bench.Download();
                // With oneSegment only Image is written, so only its bytes enter the checksum.
                Assert.EndsWith(oneSegment ? Match(Image) : Match(Image, Tail), log);
                Assert.Contains("编程成功！", log);
                Assert.False(bench.Failed);
            }
        }

        [Fact]
        public void AOnePacketSegmentAfterAShorterLastPacketIsProgrammed()
        {
            using (Bench bench = new Bench())
            {
                // Tail at 0 is 0x40 bytes; this segment is 0x200 bytes at 0x2000, and both must
                // reach the checksum.
                byte[] packet = Bench.Data(0x200, 9);
                bench.Select("HC32L110x6xx");
                bench.OpenHex(bench.HexFile("image.hex", Bench.Segment(0, Tail), Bench.Segment(0x2000, packet)));
                Assert.EndsWith(Match(Tail, packet), bench.Download());
            }
        }

        [Fact]
        public void ChipErasePageEraseAndBlankCheck()
        {
            using (Bench bench = new Bench())
            {
                MainForm form = bench.Form;
                Open(bench, "HC32L110x6xx");
                Assert.Contains("片擦除芯片成功！", bench.Download());
                // Switches to page erase and clears the log, so the asserts below see only the
                // second run.
                Bench.OnUi(() => { form.RadioButton_PageErase.Checked = true; form.richTextBox_Info.Clear(); });
                string log = bench.Download();
                Assert.Contains("页擦除芯片成功！\n", log.Replace("\r", ""));
                Assert.Contains("空白检查成功！检查结果：空白", log);
                Assert.EndsWith(Match(Image, Tail), log);

                // With erase, program and verify all off, the run only blank-checks a chip that
                // still holds Image from the runs before.
                Bench.OnUi(() => { form.CheckBox_Erase.Checked = false; form.CheckBox_Program.Checked = false; form.CheckBox_Verify.Checked = false; });
                // Image lies at address 0, so its index is also the address of the first byte that
                // is not 0xFF, printed as eight hex digits.
                int first = Array.FindIndex(Image, b => b != 0xFF);
                Assert.EndsWith("空白检查成功！检查结果：非空白0x" + first.ToString("X8"), bench.Download());
            }
        }

        [Fact]
        public void AProtectedL005ChipIsFullyErasedOnlyWhenTheUserAgrees()
        {
            using (Bench bench = new Bench(protectedChip: true))
            {
                Open(bench, "HC32L15xx8");
                // Cancel answers the erase question and the run ends failed; the OK run that
                // follows is asked the same question, so Prompts holds it twice.
                bench.Answer = DialogResult.Cancel;
                Assert.EndsWith("芯片已加密！选择退出", bench.Download());
                Assert.True(bench.Failed);
                bench.Answer = DialogResult.OK;
                Assert.EndsWith(Match(Image, Tail), bench.Download());
                Assert.Equal(new[] { "芯片已加密，确实需要全擦除吗？", "芯片已加密，确实需要全擦除吗？" }, bench.Prompts);
            }
        }

        [Fact]
        public void AProtectedM001ChipIsResetByHand()
        {
            using (Bench bench = new Bench(protectedChip: true))
            {
                Open(bench, "HC32L110x4xx");
                // Yes answers the single prompt to restart the chip by hand.
                bench.Answer = DialogResult.Yes;
                string log = bench.Download();
                Assert.Contains("您已确认手动重启了MCU", log);
                Assert.EndsWith(Match(Image, Tail), log);
                Assert.StartsWith("MCU已被加密，需要手动重启MCU", bench.Prompts.Single());
            }
        }

        [Fact]
        public void AProtectedM002ChipIsResetByCommand()
        {
            using (Bench bench = new Bench(protectedChip: true))
            {
                Open(bench, "HC32L13xx8");
                string log = bench.Download();
                Assert.Contains("重启芯片成功！", log);
                Assert.Contains("写Upper RamCode成功！", log);
                Assert.EndsWith(Match(Image, Tail), log);
                // A reset by command needs no answer from the user.
                Assert.Empty(bench.Prompts);
            }
        }

        [Theory]
        [InlineData(true, "MainErase成功！")]
        [InlineData(false, "解密成功！")]
        public void AProtectedL008ChipIsErasedOrUnlockedAsTheEncryptBoxSays(bool encrypt, string action)
        {
            using (Bench bench = new Bench(protectedChip: true))
            {
                Open(bench, "HC32xx7xxAxx");
                // The Encrypt box chooses between erasing and unlocking the protected chip, as the
                // two data rows show.
                Bench.OnUi(() => bench.Form.CheckBox_Encrypt.Checked = encrypt);
                string log = bench.Download();
                Assert.Contains(action, log);
                Assert.Contains(Match(Image, Tail), log);
            }
        }

        [Fact]
        public void AChipProtectedAfterProgrammingIsFoundProtectedNextTime()
        {
            using (Bench bench = new Bench())
            {
                Open(bench, "HC32L110x6xx");
                // The first run ends with the protection line; the box stays ticked for the second
                // run, so its verify line is checked with Contains rather than EndsWith.
                Bench.OnUi(() => bench.Form.CheckBox_Encrypt.Checked = true);
                Assert.EndsWith("芯片加密成功！", bench.Download());
                // The chip now reports protected and asks for a restart by hand, which Yes
                // answers.
                bench.Answer = DialogResult.Yes;
                Assert.Contains(Match(Image, Tail), bench.Download());
                Assert.StartsWith("MCU已被加密，需要手动重启MCU", bench.Prompts.Single());
            }
        }

        [Fact]
        public void M010ProtectionWritesTheLevelsPasswordAndDisorderPages()
        {
            using (Bench bench = new Bench())
            {
                MainForm form = bench.Form;
                Open(bench, "HC32F460xExx", true);
                Bench.OnUi(() =>
                {
                    form.CheckBox_Encrypt.Checked = true;
                    form.CheckBox_Encrypt2.Checked = true;
                    form.TextBox_Password.Text = "密码";
                    form.CheckBox_Disorder.Checked = true;
                    form.TextBox_Disorder.Text = "8001";
                    // Dev mode puts the raw frames into the log after |:-->, so the frame bytes
                    // can be matched.
                    form.DevModeToolStripMenuItem.PerformClick();
                });
                // The disorder pages are bits 1-14 only, as the boxes show them.
                const string disorderFrame = "|:-->49 0B 18 04 00 00 08 00 63 78 77 40 ";
                string log = bench.Download();
                // The password goes whole, as its bytes, into the 12-byte field.
                Assert.Contains("|:-->49 04 EC FF 17 03 0C 00 E5 AF 86 E7 A0 81 00 00 00 00 00 00 ", log);
                // 0x8001 sets only bits 0 and 15, so keeping bits 1-14 leaves 0 in the frame.
                Assert.Contains(disorderFrame + "00 00 00 00 ", log);
                Assert.Contains(Match(Image), log);
                Assert.Contains("-->加密成功！", log);
                // Both read-protection lines must close the log, the second as its very last text.
                Assert.Matches("读保护1成功\r\n[^\n]*读保护2成功$", log);
                // Clearing the log keeps the frame checks below to the second run.
                Bench.OnUi(() => { form.richTextBox_Info.Clear(); form.TextBox_Disorder.Text = "400A"; });
                log = bench.Download();
                // 0x400A sets bits 1, 3 and 14, all inside the range, so it goes unchanged, low
                // byte first as 0A 40.
                Assert.Contains(disorderFrame + "0A 40 00 00 ", log);
                // The chip protected by the first run is restarted by command this time.
                Assert.Contains("重启芯片成功！", log);
                Assert.Matches("读保护1成功\r\n[^\n]*读保护2成功$", log);
                Bench.OnUi(() => form.TextBox_Password.Text = "密码密码密码");
                // This longer password does not fit the 12-byte field, and the run ends failed.
                Assert.EndsWith("口令超过12字节！", bench.Download());
                Assert.True(bench.Failed);
            }
        }

        [Fact]
        public void M020ProtectionIsConfirmedByTheChipsSilence()
        {
            using (Bench bench = new Bench())
            {
                MainForm form = bench.Form;
                bench.Select("HC32F4A0");
                bench.OpenHex(bench.HexFile("image.hex", Bench.Segment(0, Image.Take(0x400).ToArray())));
                Bench.OnUi(() => { form.CheckBox_Encrypt.Checked = true; form.checkBox_Encrypt3.Checked = true; form.TextBox_Password.Text = "pw"; });
                Assert.EndsWith("保护成功", bench.Download());
                Assert.False(bench.Failed);
                // With Encrypt cleared the protected chip is restarted by command; Encrypt3 stays
                // ticked, and the run's last line is its write.
                Bench.OnUi(() => form.CheckBox_Encrypt.Checked = false);
                string log = bench.Download();
                Assert.Contains("重启芯片成功！", log);
                Assert.EndsWith("写保护3成功！", log);
            }
        }

        [Fact]
        public void AutoNumberingWritesEachNumberUntilTheRangeEnds()
        {
            using (Bench bench = new Bench())
            {
                MainForm form = bench.Form;
                Open(bench, "HC32L110x6xx");
                // Address 0x7000, start 261, length 1, interval 2: the first run writes 261 and
                // the next number becomes 263.
                bench.AutoNumber("7000", "261", "1", "2");
                // The sums match the numbers taken as bytes: 261 is 0x0105 and 0x05 + 0x01 = 6;
                // 263 is 0x0107 and 0x07 + 0x01 = 8.
                Assert.Contains("自动编号：验证成功，验证结果是：匹配(0x0006)", bench.Download());
                Assert.Equal(new[] { "263", "261" }, Bench.OnUi(() => new[] { form.Label_CurrentNumbers.Text, form.Label_HistoryNumbers.Text }));
                Bench.OnUi(() => form.RadioButton_PageErase.Checked = true);
                string log = bench.Download();
                Assert.Contains("自动编号：验证成功，验证结果是：匹配(0x0008)", log);
                Assert.EndsWith(Match(Image, Tail) + "\r\n", log.Substring(0, log.LastIndexOf("<--")));
                Assert.EndsWith("自动编号完成!", log);
                // After the second number the range is used up: auto numbering turns off, the
                // current number goes blank, 263 stays as history and the button shows its open
                // caption again.
                Assert.Equal(new object[] { false, "", "263", "启用" }, Bench.OnUi(() => new object[] { form.CheckBox_AutoNumber.Checked, form.Label_CurrentNumbers.Text, form.Label_HistoryNumbers.Text, form.Button_OpenClose.Text }));
            }
        }

        [Fact]
        public void AnAutoNumberInsideTheImageIsPatchedIntoIt()
        {
            using (Bench bench = new Bench())
            {
                Open(bench, "HC32L110x6xx");
                // 0x2010 lies 0x10 bytes into Tail at 0x2000, and start 16909060 is 0x01020304.
                bench.AutoNumber("2010", "16909060", "5", "1");
                // Yes agrees to write the number over the image where the two overlap.
                bench.Answer = DialogResult.Yes;
                byte[] tail = (byte[])Tail.Clone();
                // The number goes low byte first at Tail offset 0x10, as 04 03 02 01.
                new byte[] { 4, 3, 2, 1 }.CopyTo(tail, 0x10);
                Assert.EndsWith(Match(Image, tail), bench.Download());
                // HexData holds Image first, so the patched Tail starts at 0x600.
                Assert.Equal(tail, MainForm.HexData.Skip(0x600));
                Assert.Equal("自动编号地址与用户代码重叠，是否继续操作？", bench.Prompts.Single());
            }
        }

        [Fact]
        public void L008RefusesAChipWithAnotherPartNumber()
        {
            using (Bench bench = new Bench(part: "HC32L196PCTA"))
            {
                Open(bench, "HC32xx7xxAxx");
                string log = bench.Download();
                // The connected chip reports another part number than the selection expects; the
                // run ends failed and quotes it with its trailing spaces.
                Assert.EndsWith("请选择正确的目标MCU! 连接的MCU商业编号为：HC32L196PCTA    ", log);
                Assert.True(bench.Failed);
            }
        }

        [Fact]
        public void AFailedRunIsShownAndTheNextRunClearsIt()
        {
            using (Bench bench = new Bench(chip: false))
            {
                Open(bench, "HC32L15xxA");
                Assert.EndsWith("连接不成功！", bench.Download());
                Assert.True(bench.Failed);
            }
            using (Bench bench = new Bench())
            {
                Open(bench, "HC32L15xxA");
                // A port path that does not exist fails the run; back on the real port, the next
                // run succeeds and the log turns white again.
                Bench.OnUi(() => bench.Form.ComboBox_COM.Text = bench.Dir + "/none");
                bench.Download();
                Assert.True(bench.Failed);
                Bench.OnUi(() => bench.Form.ComboBox_COM.Text = bench.Port);
                Assert.EndsWith(Match(Image, Tail), bench.Download());
                Assert.False(bench.Failed);
            }
        }
    }
}
