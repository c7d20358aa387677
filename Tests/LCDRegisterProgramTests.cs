using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.LCDRegister.Model;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// The LCD Register program started through its own Main: splash, container, main form and the
    /// IR port setting.
    /// </summary>
    [Collection("Forms")]
    public class LCDRegisterProgramTests
    {
        public LCDRegisterProgramTests(ProgramFolder folder)
        {
            // Each test starts as a first start: no port chosen yet.
            var settings = Path.Combine(folder.Folder, "settings");
            if (Directory.Exists(settings))
            {
                Directory.Delete(settings, true);
            }
        }

        [Fact]
        public void StartsWithItsListsAndWantsAPortToRead()
        {
            using (var screen = RegisterScreen.StartProgram())
            {
                Assert.Equal(new[] { "Sample 5/8in Meter" }, screen.Items("ddlMeterType").Skip(1));
                Assert.Equal(SerialPort.GetPortNames(), screen.Items("ddlComPort"));
                var read = screen.Press("btnRead");
                Assert.Contains("IR port setting is not configured", screen.Answer(DialogResult.OK), StringComparison.OrdinalIgnoreCase);
                read();
                Assert.True(screen.Enabled("btnRead"));
                // With no port chosen the window still closes and the program ends.
                screen.Close();
            }
        }

        [Fact]
        public void ChosenPortIsSavedAndUsedAfterARestart()
        {
            // A port listed as this machine's that cannot be opened.
            const string port = "/dev/ttyUSB-missing";
            using (var screen = RegisterScreen.StartProgram())
            {
                screen.On(() => screen.Main.ComPortDataSource = new[] { port });
                screen.Choose("ddlComPort", port);
                // The choice is written when the user leaves the list.
                screen.On(() => screen.Main.ValidateChildren());
                Assert.Equal(port, SettingsFormViewModel.LoadFromFile().ComPort);
                screen.Close();
            }

            // Started again, the program reads the setting and tries that port.
            using (var screen = RegisterScreen.StartProgram())
            {
                var read = screen.Press("btnRead");
                Assert.StartsWith("I/O Error Encountered: Unable to open communications.", screen.Answer(DialogResult.OK));
                read();
                screen.Close();
            }
        }
    }
}
