// Stand-in for the vendor's USB device library (Branelor.Usb): no device can be had here, so the
// library simulates its devices. This file holds the firmware updater: it reads the stand-in's
// own text firmware files and "flashes" their version into the simulated device.
using System.Globalization;

namespace Branelor.Usb
{
    /// <summary>
    /// Reads firmware files and flashes them. A firmware file is text: the first line
    /// "BranelorFirmware", then "key = value" lines: "destination" (a CFirmwareDestinationNet name
    /// or number) and "version" (major.minor). Blank lines and lines starting with '#' or ';' are
    /// skipped, other keys are ignored.
    /// </summary>
    public class CBranelorUsbFactoryNet
    {
        private const int FlashSteps = 20;
        private const int FlashStepMilliseconds = 15;

        /// <summary>
        /// Returns whether the file is a valid firmware file; version gets its version, or 0.
        /// </summary>
        public bool GetFirmwareVersionFromFile(string fileName, ref uint version)
        {
            return TryRead(fileName, out _, out version);
        }

        /// <summary>
        /// Flashes the file into a destination of the device, reporting status text and progress
        /// on the calling thread. The file must be built for that destination unless force is set.
        /// The device restarts afterwards, which drops its connections; a connection holding a
        /// lock refuses the update.
        /// </summary>
        public void UpdateFirmware(string fileName, CBranelorUsbListEntryNet entry, CFirmwareDestinationNet destination,
            OnUpdateFirmwareStatusChange statusChange, OnUpdateFirmwareProgress progress, bool force)
        {
            void Status(string text) => statusChange?.Invoke(text);
            void Progress(int percent) => progress?.Invoke(percent);

            Progress(0);
            Status("Reading " + Path.GetFileName(fileName));
            if (!TryRead(fileName, out var fileDestination, out var version))
            {
                Status("Update failed: " + Path.GetFileName(fileName) + " is not a valid firmware file");
                return;
            }
            if (!force && fileDestination != destination)
            {
                Status("Update failed: the file holds " + fileDestination + " firmware, not " + destination);
                return;
            }
            string error = Check(entry, destination, out _);
            if (error != null)
            {
                Status("Update failed: " + error);
                return;
            }
            Status("Erasing " + destination);
            for (int step = 1; step <= FlashSteps; step++)
            {
                Thread.Sleep(FlashStepMilliseconds);
                if (step == 2)
                {
                    Status("Writing " + destination + " " + DriverVersionNet.FormatVersion(version));
                }
                Progress(step * 100 / FlashSteps);
            }
            lock (SimulatedDevice.Lock)
            {
                error = Check(entry, destination, out var device);
                if (error == null)
                {
                    device.FlashTarget(destination, out _)[destination] = version;
                    device.Flashed(destination);
                    device.DropConnections();
                }
            }
            Status(error == null ? "Update finished: " + destination + " " + DriverVersionNet.FormatVersion(version) : "Update failed: " + error);
        }

        /// <summary>
        /// Why the device cannot take the destination now, or null.
        /// </summary>
        private static string Check(CBranelorUsbListEntryNet entry, CFirmwareDestinationNet destination, out SimulatedDevice device)
        {
            lock (SimulatedDevice.Lock)
            {
                device = SimulatedDevice.Find(entry);
                if (device == null || !device.Plugged)
                {
                    return "device not found";
                }
                if (device.Connections.Any(c => c.LockMask != 0))
                {
                    return CBranelorUsbNet.GetErrorText(CBranelorUsbNet.Status_DeviceLocked);
                }
                device.FlashTarget(destination, out var error);
                return error;
            }
        }

        private static bool TryRead(string fileName, out CFirmwareDestinationNet destination, out uint version)
        {
            destination = default;
            version = 0;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
            {
                return false;
            }
            var content = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#' && l[0] != ';').ToList();
            if (content.Count == 0 || content[0] != "BranelorFirmware")
            {
                return false;
            }
            var values = content.Skip(1).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .GroupBy(p => p[0].Trim().ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Last()[1].Trim());
            if (!values.TryGetValue("destination", out var destinationText) || !values.TryGetValue("version", out var versionText)
                || !Enum.TryParse(destinationText, true, out destination) || !Enum.IsDefined(typeof(CFirmwareDestinationNet), destination))
            {
                return false;
            }
            var parts = versionText.Split('.');
            if (parts.Length != 2 || !ushort.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var major)
                || !ushort.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var minor) || (major | minor) == 0)
            {
                return false;
            }
            version = SimulatedDevice.Version(major, minor);
            return true;
        }
    }
}
