using Branelor.Usb;
using Branelor.UsbUpdateNetDll;
using static PeltaTix.Tests.TestSupport;

namespace PeltaTix.Tests
{
    /// <summary>
    /// The main window's own jobs: opening, connecting, modes, trigger settings, device
    /// information and settings, window bounds.
    /// </summary>
    public class MainWindowTests
    {
        private static string[] TabCaptions(Form1 form) =>
            Get<TabControl>(form, "tcOlvChannels").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();

        [Fact]
        public void MainWindowOpensWithTitleDevicesAndTabs()
        {
            using var form = StartForm1();

            Assert.Matches(@" - Version \d+\.\d+\.\d+$", form.Text);
            var devices = Get<ComboBox>(form, "cbDeviceList").Items.Cast<CBranelorUsbListEntryNet>().Select(e => e.DeviceName).ToList();
            Assert.Contains("STG 2004 Sim", devices);
            Assert.Contains("STG 3008-FA Sim", devices);
            Assert.DoesNotContain("W2100 Sim", devices);
            Assert.Equal(16, TabCaptions(form).Length);
            Assert.Equal("Channel 1", TabCaptions(form)[0]);
            Assert.Equal("Sync 8", TabCaptions(form)[15]);
        }

        [Fact]
        public void ConnectOffersNewerFirmwareThenShowsTheDevice()
        {
            using var form = StartForm1();
            string firmwareList = null;
            Answer<UpdateDialog>(dialog =>
            {
                firmwareList = string.Join("|", Texts(dialog));
                dialog.Close();
            });

            Connect(form, "STG 2004 Sim");

            Assert.Contains("3.07", firmwareList);
            Assert.True(Get<Bulb.LedBulb>(form, "ledConnected").On);
            Assert.Equal("Disconnect", Get<Button>(form, "btnConnect").Text);
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Sync 1", "Sync 2" }, TabCaptions(form));
            Assert.Equal(2, Get<ComboBox>(form, "cbVoltageRange").Items.Count);

            Click(form, "btnConnect");

            Assert.False(Get<Bulb.LedBulb>(form, "ledConnected").On);
            Assert.Equal("Connect", Get<Button>(form, "btnConnect").Text);
        }
    }
}
