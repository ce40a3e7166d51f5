// A short example of Branelor.UsbUpdateNetDll on the simulated devices of stubs/:
//   FirmwareUpdateExample [firmware-folder] [--auto] [--w2100]
// It lists the devices, connects to the first STG, checks its firmware against the folder's
// BranelorUsbUpdate.ini (default: the Firmware folder beside the program) and shows the update
// dialog, automatic with --auto. With --w2100 it opens the headstage dialog of the W2100 instead.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Branelor.Usb;
using Branelor.UsbUpdateNetDll;

internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        bool w2100 = args.Contains("--w2100"), automatic = args.Contains("--auto");
        string firmwarePath = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firmware");
        Application.EnableVisualStyles();

        CBranelorUsbListEntryNet[] stgs, receivers;
        using (var stgList = new CBranelorUsbListNet(DeviceEnumNet.INTXSYS_DEVICE_STG200X))
        using (var w2100List = new CBranelorUsbListNet(DeviceEnumNet.INTXSYS_DEVICE_W2100))
        {
            stgs = stgList.GetUsbListEntries();
            receivers = w2100List.GetUsbListEntries();
        }
        foreach (CBranelorUsbListEntryNet listEntry in stgs.Concat(receivers)) Console.WriteLine("Device: " + listEntry);

        CBranelorUsbListEntryNet entry = (w2100 ? receivers : stgs).FirstOrDefault();
        CBranelorUsbNet device = w2100 ? new CMeaUSBDeviceNet() : new CBranelorUsbNet();
        uint ret = entry == null ? uint.MaxValue : device.Connect(entry);
        if (ret != 0)
        {
            Console.WriteLine(entry == null ? "No device found." : CBranelorUsbNet.GetErrorText(ret));
            return 1;
        }
        Console.WriteLine("Connected to " + entry + ", firmware folder " + firmwarePath);
        using (var check = new CheckForFirmwareUpdate(device))
        {
            check.SetFirmwarePath(firmwarePath);
            if (w2100)
            {
                Application.Run(new W2100HSFirmwareUpdatePrepDlg(check));
            }
            else
            {
                check.GetNewFirmwareFromIniFile();
                Console.WriteLine("Update needed: " + check.CheckFirmwareUpdateNeeded());
                check.ShowAllButton = true;
                check.DoFirmwareUpdate(automatic);
                Console.WriteLine("Update needed after the dialog: " + check.CheckFirmwareUpdateNeeded());
            }
        }
        device.Disconnect();
        return 0;
    }
}
