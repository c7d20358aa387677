/*
 * Drives the LCD Register main screen through RegisterScreen against a MemoryRegister, one job per
 * test. The jobs are read, list choices, apply, clear total, alarms, a locked register and a
 * silent one. A press returns an action that the test calls after answering whatever dialogs the
 * press opens. Answer replies to the open dialog and returns its text. The checks cover control
 * text, selections and enabled states, plus the request types and blocks the register received.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.LCDRegister;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using CalvaVo.FieldSoftware.LCDRegister.View;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// Each job of the LCD Register program through its presenters and real forms, 001's
    /// LCDEncoderCommunications talking to a register played in memory; the collection's folder is
    /// the program's working folder.
    /// </summary>
    [Collection("Forms")]
    public class LCDRegisterJobTests
    {
        /// <summary>
        /// The six units the sample meter type offers, in list order, used for both the total unit
        /// and the rate unit.
        /// </summary>
        private static readonly string[] Units = { "Gallon", "Cubic Feet", "Cubic Meter", "Liters", "Imperial Gallon", "Acre Feet" };

        [Fact]
        public void ReadShowsTheRegisterAndLogsIt()
        {
            // Earlier runs' logs are removed so that the Single below sees only this run's file.
            foreach (var log in Directory.GetFiles(".", "LCDRegisterLog*.txt"))
            {
                File.Delete(log);
            }

            var register = new MemoryRegister();
            // 10000 output counts (BCD) at 1000 counts a gallon: a pulse every 0.1 gallon.
            LCDEncoderTests.Hex("00000100").CopyTo(register.Blocks[6], 0);
            // The output block now starts 00 00 01 00, which BCD read low byte first turns into 1,
            // then 100, then 10000.
            using (var screen = RegisterScreen.Open(register))
            {
                screen.Press("btnRead")();
                Assert.Equal(new[] { "123456789", "14", "HR-E LCD 4-20", "0001234.56", "50", "0.1" },
                    new[] { "label10", "lblVersionValue", "lblEncoderType", "rtbReading", "lblKFactor", "txtScaledOutputToPulseEvery" }.Select(screen.Text));
                Assert.Equal(new[] { "Sample 5/8in Meter", "Sample Model A", "Gallon", "Gallon", "Per Minute", "1000", "9" },
                    new[] { "ddlMeterType", "ddlModel", "ddlUnit", "ddlRateUnit", "ddlRateTime", "ddlBillingUnits", "cbDials" }.Select(screen.Selected));
                Assert.True(screen.Enabled("ddlUnit") && screen.Enabled("btnApply"));
                // The read also writes a log in the working folder that contains "Reading Device".
                Assert.Contains("Reading Device", File.ReadAllText(Directory.GetFiles(".", "LCDRegisterLog*.txt").Single()));
            }
        }

        [Fact]
        public void EachChoiceFillsTheNextListsAndTheReadingFollows()
        {
            using (var screen = RegisterScreen.Open(new MemoryRegister()))
            {
                screen.Press("btnRead")();
                screen.Choose("ddlMeterType", null);
                Assert.Empty(screen.Items("ddlModel").Concat(screen.Items("ddlUnit")));
                screen.Choose("ddlMeterType", "Sample 5/8in Meter");
                Assert.Equal(new[] { "Sample Model A" }, screen.Items("ddlModel"));
                Assert.Equal(Units, screen.Items("ddlUnit"));
                Assert.Equal(Units, screen.Items("ddlRateUnit"));

                screen.Choose("ddlUnit", "Acre Feet");
                Assert.Equal(new[] { "1", "10", "100", "1000" }, screen.Items("ddlBillingUnits"));
                // The digits stay the same and the point moves for the new unit: 0001.23456 here
                // against 0001234.56 for gallons.
                Assert.Equal("0001.23456", screen.Text("rtbReading"));
                screen.Choose("ddlRateUnit", "Acre Feet");
                Assert.Equal(new[] { "Per Minute", "Per Hour" }, screen.Items("ddlRateTime"));

                screen.Choose("ddlUnit", "Gallon");
                Assert.Equal(new[] { "1", "10", "100", "1000", "10000" }, screen.Items("ddlBillingUnits"));
                Assert.Equal("0001", screen.Underlined("rtbReading"));
                screen.Choose("ddlBillingUnits", "100");
                // The underlined digits are the billed ones: four at 1000 gallons, five at 100.
                Assert.Equal("00012", screen.Underlined("rtbReading"));
                screen.Choose("cbDials", "6");
                Assert.Equal("000123", screen.Text("rtbEncoderOutput"));

                // Nine dials past the seven centre-line digits, all billed: the encoder shows them
                // with the point.
                screen.On(() => screen.Main.SetReading(123456, 10, 9, 4));
                Assert.Equal("0001234.56", screen.Text("rtbEncoderOutput"));
            }
        }

        [Fact]
        public void ApplyWritesTheThreeBlocksOrListsWhatIsMissing()
        {
            var register = new MemoryRegister();
            // A register flag in the high nibble of the total decimal, which Apply keeps.
            register.Blocks[3][12] |= 0x40;
            using (var screen = RegisterScreen.Open(register))
            {
                screen.Press("btnRead")();
                screen.Choose("ddlUnit", "Cubic Feet");
                screen.Choose("ddlRateTime", "Per Hour");
                screen.Press("btnApply")();
                // 3, 5 and 6 are the write types for the configuration, alarm and output blocks,
                // as in LCDEncoderTests' Writes map, sent in that order.
                Assert.Equal(new byte[] { 3, 5, 6 }, register.Written);
                // 0x40 survives in the high nibble while the low nibble becomes 3.
                Assert.Equal(0x43, register.Blocks[3][12]);
                screen.Press("btnRead")();
                // A second read shows that the written values came back.
                Assert.Equal(new[] { "Cubic Feet", "Gallon", "Per Hour", "100" }, new[] { "ddlUnit", "ddlRateUnit", "ddlRateTime", "ddlBillingUnits" }.Select(screen.Selected));

                // Cleared so the check at the end sees only this apply attempt.
                register.Written.Clear();
                screen.Choose("ddlMeterType", null);
                var apply = screen.Press("btnApply");
                var message = screen.Answer(DialogResult.OK);
                Assert.StartsWith("Validation Errors: ", message);
                Assert.Contains("You must select the meter the register is being attached to.", message);
                // The press ends once the validation message is dismissed, having written nothing.
                apply();
                Assert.Empty(register.Written);
            }

            // A pulse every 500 gallons at 100 gal/min is 300 ms apart: 200 ms off after 100 ms on.
            var output = new MainFormViewModel { Model = new MeterModel { TwentyMilliampSetpoint = 100 }, Unit = new UnitOfMeasure { Name = "Gallon", TestCircle = 10 } };
            output.ScaledOutputQuantity = 500;
            output.PulseWidth = 100;
            Assert.Equal(200, output.CalculateScaledOutputOffTime());
        }

        [Fact]
        public void ClearTotalTakesThePasswordAndRefusesAnotherRegister()
        {
            var register = new MemoryRegister();
            using (var screen = RegisterScreen.Open(register))
            {
                screen.Press("btnRead")();
                var clear = screen.Press("btnClearTotal");
                // Clear Total first asks for a password in a PasswordDialog.
                var dialog = screen.Await<PasswordDialog>();
                var password = screen.Find<TextBox>("txtPassword", dialog);
                // Confirm stays disabled until a password is typed.
                Assert.False(screen.Enabled("btnConfirm", dialog));
                // The code's own password, in any case.
                screen.On(() => password.Text = "password_placeholder");
                var confirm = screen.Find<Button>("btnConfirm", dialog);
                screen.On(() => confirm.PerformClick());
                clear();
                // After the clear, all 16 bytes of the reading block are zero.
                Assert.Equal(new byte[16], register.Blocks[1]);
                Assert.Equal("0000000.00", screen.Text("rtbReading"));

                // Another register on the port: serial 123456798.
                register.Blocks[2][1] = 0x98;
                // Cleared so only this second attempt is checked.
                register.Written.Clear();
                // The password is kept for the rest of the process; now only a yes/cancel question.
                clear = screen.Press("btnClearTotal");
                Assert.StartsWith("Are you sure?: ", screen.Answer(DialogResult.Yes));
                // The serial changed since the read, so the clear stops with a message and writes
                // nothing.
                Assert.Contains("Serial number does not match.", screen.Answer(DialogResult.Cancel));
                clear();
                Assert.Empty(register.Written);
            }
        }

        [Fact]
        public void AlarmsShowTheFlagsAndClearAlarmClearsThem()
        {
            var register = new MemoryRegister();
            using (var screen = RegisterScreen.Open(register))
            {
                screen.Press("btnRead")();
                var view = screen.Press("btnAlarms");
                var alarms = screen.Await<AlarmForm>();
                // The register's alarm block arrives with the leak and no-usage flags set.
                Assert.Equal(new[] { "LeakAlarm", "NoUsage" }, screen.Checked(alarms));
                screen.Press("btnClearAalrm", alarms)();
                Assert.Empty(screen.Checked(alarms));
                // Fields in order: 03E8 = 1000, 00FA = 250 twice, 7, 0, 2, 3C = 60, and the alarm
                // flags byte is now 00.
                Assert.Equal(LCDEncoderTests.Hex("E803 FA00 FA00 0700 00 02 3C 00"), register.Blocks[5]);
                var close = screen.Find<Button>("button1", alarms);
                screen.On(() => close.PerformClick());
                // The alarm view's press returns only after its form is closed.
                view();
            }
        }

        [Fact]
        public void LockedRegisterIsReadButNotEditedProgrammedOrCleared()
        {
            var register = new MemoryRegister();
            // Bit 0 of the encoder type byte.
            register.Blocks[2][0] |= 1;
            using (var screen = RegisterScreen.Open(register))
            {
                screen.Press("btnRead")();
                // A locked register is still read in full.
                Assert.Equal(new[] { "123456789", "0001234.56" }, new[] { "label10", "rtbReading" }.Select(screen.Text));
                var locked = screen.Find<Label>("lblLocked");
                Assert.True(screen.On(() => locked.Visible) && screen.Enabled("btnRead"));
                Assert.Empty(new[] { "ddlMeterType", "ddlModel", "ddlUnit", "ddlBillingUnits", "cbDials", "ddlRateUnit", "ddlRateTime", "btnApply", "btnClearTotal" }
                    .Where(name => screen.Enabled(name)));
            }
        }

        [Fact]
        public void SilentRegisterOffersRetryAndCancelGivesUp()
        {
            using (var screen = RegisterScreen.Open(new MemoryRegister { Silent = true }))
            {
                var read = screen.Press("btnRead");
                // The first failure names the IR head and is answered Retry; the retry fails too,
                // and Cancel on the next question ends the read.
                Assert.Contains("Please realign the IR head", screen.Answer(DialogResult.Retry));
                Assert.StartsWith("Do you want to retry?: ", screen.Answer(DialogResult.Cancel));
                read();
                Assert.True(screen.Enabled("btnRead"));
                // Nothing was read, so Apply stays disabled while Read is enabled again.
                Assert.False(screen.Enabled("btnApply"));
            }
        }
    }
}
