/*
 * Fills a read-only device information dialog. The constructor always fills the range, resolution,
 * channel and trigger fields from Form1.UserSettings. It fills status, name, firmware, hardware
 * revision and serial number only when a connected device is passed. Settings store amplitudes in
 * micro- or nano-units, and FormatAmplitude rescales them to a readable prefix; FormatText wraps
 * that result with a sign and a resolution.
 */
using System;
using System.Windows.Forms;
using System.Media;
using Branelor.Usb;

namespace PeltaTix
{
    public partial class StgInfo : Form
    {
        public enum Unit {
            Volt,
            Ampere
        };

        /// <summary>
        /// The order of these members must match the prefix array in FormatAmplitude, since the
        /// enum value is used as the array index.
        /// </summary>
        public enum Exponent {
            None,
            Milli,
            Micro,
            Nano
        };

        /// <summary>
        /// A non-empty zeroAmplitude replaces the whole result for a zero value.
        /// </summary>
        public static string FormatAmplitude(decimal value, Exponent exponent, OutputModeEnum unit, string format = "0.##", string zeroAmplitude="")
        {
            string[] exponents = { "", "m", "μ", "n" };
            // Both this array and the quantity names in FormatText are indexed by the integer
            // value of OutputModeEnum.
            string[] units = { "A", "V" };

            if (zeroAmplitude!="" && value == 0)
                return zeroAmplitude;

            // Rescales by 1000 while the magnitude is 2000 or more. For example, 5000000 µV
            // becomes 5000 mV, then 5 V, while 1500 mV stays as it is. It stops at None, so
            // 2500 V stays 2500 V.
            while (Math.Abs(value) >= 2000 && exponent > Exponent.None)
            {
                value /= 1000;
                exponent -= 1;
            }


            return value.ToString(format) + " " + exponents[(int)exponent] + units[(int)unit];
        }

        private string FormatText(bool outputIsUnipolar, decimal range, decimal resolution, Exponent exponent, OutputModeEnum unit)
        {
            string quantity = new string[] { "Current", "Voltage" }[(int)unit];

            // A range of zero means the device has no such output, so the resolution is not shown.
            if (range == 0)
                return "no " + quantity + " Output";

            // For example, a unipolar range of 10000000 µV gives "+10 V".
            return (outputIsUnipolar ? "+" : "±") + FormatAmplitude(range, exponent, unit, "#.###") +
                " (" + FormatAmplitude(resolution, exponent, unit, "#.###") + " Resolution)";
        }

        public StgInfo(CStg200xDownloadNet device)
        {
            var settings = Form1.UserSettings;

            InitializeComponent();



            this.tbVoltageRange.Text = FormatText(settings.OutputIsUnipolar, settings.VoltageRangeInMicroVolt, settings.VoltageResoltionInMicroVolt, Exponent.Micro, OutputModeEnum.VoltageMode);
            this.tbCurrentRange.Text = FormatText(settings.OutputIsUnipolar, settings.CurrentRangeInNanoAmpere, settings.CurrentResoltionInNanoAmpere, Exponent.Nano, OutputModeEnum.CurrentMode);
            this.tbDacResolution.Text = Form1.UserSettings.DacResolution.ToString() + " Bits";
            // Converts nanoseconds to microseconds, so 20 ns is shown as "0.02 μs".
            this.tbTimeResolution.Text = (Form1.UserSettings.TimeResolutionInNanoSeconds / 1000.0).ToString() + " μs";
            this.tbChannels.Text = Form1.UserSettings.AnalogChannels.ToString() + " Analog Outputs / " + Form1.UserSettings.SyncOutChannels.ToString() + " Sync Outputs";
            this.tbTrigger.Text = Form1.UserSettings.TriggerInputs.ToString() + " Trigger Inputs";
            


            // Without a connected device, the identity fields stay empty and only the status is
            // set.
            if (device != null && device.IsConnected())
            {
                this.tbStatus.Text = "OK";
                this.tbDevice.Text = device.GetUsbListEntry().DeviceName;
                this.tbSwVersion.Text = device.GetVersion().GetVersionString(CFirmwareDestinationNet.FIRM_USB_BOOTSTRAP);
                this.tbHwVersion.Text = device.GetHardwareRevision();
                this.tbSerialNumber.Text = device.SerialNumber;
            }
            else
            {
                this.tbStatus.Text = "Not Connected";
            }
        }
    }
}
