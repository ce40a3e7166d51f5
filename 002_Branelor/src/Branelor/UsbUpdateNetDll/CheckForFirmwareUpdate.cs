/*
 * Keeps a list of firmware files per device destination, compares it with the versions the
 * connected device reports, and drives the update dialog. Files come from SetFirmwareFile, either
 * called directly or fed from an ini section chosen by the device's product id and release. An
 * entry keyed by a name instead of a code waits in namedFirmwareFiles until UpdateDictionary
 * learns that name's code from the device. UpdateDictionary also reads each file's version, merges
 * in the device's destinations and sets updateneeded, which CheckFirmwareUpdateNeeded collects.
 * SetFirmwarePath has to come first, because both the ini path and the file paths are combined
 * with it.
 */
namespace Branelor.UsbUpdateNetDll
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Branelor.Usb;

    public class CheckForFirmwareUpdate : IUpdateHandler, IDisposable
    {
        /// <summary>
        /// Keyed by destination code. It holds entries with a parsed code, named entries once the
        /// device reported their code, and every destination the device reports, even one with no
        /// file.
        /// </summary>
        private FirmwareCodeListDictionary firmwareListDictionary = new FirmwareCodeListDictionary();
        /// <summary>
        /// Ini entries whose key is a destination name rather than a code wait here until the
        /// device reports the code for that name.
        /// </summary>
        private Dictionary<string, FirmwareCodeEntry> namedFirmwareFiles = new Dictionary<string, FirmwareCodeEntry>(StringComparer.OrdinalIgnoreCase);

        public event PrepareForFirmwareUpdate PrepareForFirmwareUpdateEvent;
        public event Update UpdateEvent;
        public event PrepareDialog PrepareDialogEvent;
        /// <summary>
        /// Raised for each entry whenever the list is refreshed; a handler may hide the entry or
        /// overwrite its versions.
        /// </summary>
        public event OverwriteFirmwareEntry OverwriteFirmwareEntryEvent;

        /// <summary>
        /// Handed to the UpdateDialog, which then shows "Update All".
        /// </summary>
        public bool ShowAllButton = false;

        private bool enumerationdone;
        /// <summary>
        /// Set to the value of the first key in the chosen ini section; that key is never treated
        /// as a firmware entry.
        /// </summary>
        private string DeviceNameIniFile;
        /// <summary>
        /// Remembered even when the read fails on a disconnected device, so
        /// UpdateNewFirmwareFromIniFile can retry the same file later.
        /// </summary>
        private string IniFileName;
        private string FirmwarePath;
        private CBranelorUsbNet device;
        private CBranelorUsbListNet usblist;
        /// <summary>
        /// The USB list entry that arrival and removal are compared against. Until DoFirmwareUpdate
        /// replaces it, it is a fresh empty entry.
        /// </summary>
        private CBranelorUsbListEntryNet entry = new CBranelorUsbListEntryNet();
        /// <summary>
        /// While true, the arrival and removal handlers neither disconnect nor reconnect the
        /// device.
        /// </summary>
        private bool inupdate;
        private string serialnumber;
        private bool disposed;

        public CheckForFirmwareUpdate(CBranelorUsbNet device)
        {
            this.device = device;
            // The list calls OnArrival and OnRemoval; it is released in Dispose.
            this.usblist = new CBranelorUsbListNet(OnArrival, OnRemoval);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing, so usblist is disposed only once.
            if (!disposed)
            {
                this.usblist.Dispose();
                disposed = true;
            }
        }

        private void OnArrival(CBranelorUsbListEntryNet newentry)
        {
            // Disconnect comes before Connect so the old connection is dropped before a new one is
            // opened. UpdateEvent then lets listeners refresh.
            if (!inupdate && newentry.Equals(entry))
            {
                device.Disconnect();
                device.Connect();
                UpdateEventHandler();
            }
        }

        private void OnRemoval(CBranelorUsbListEntryNet newentry)
        {
            if (!inupdate && newentry.Equals(entry))
            {
                device.Disconnect();
                UpdateEventHandler();
            }
        }

        public void SetFirmwarePath(string path)
        {
            this.FirmwarePath = path;
        }

        public void SetFirmwareFile(string dest, string filename)
        {
            SetFirmwareFile(dest, null, filename);
        }

        /// <summary>
        /// dest is a destination code (decimal, "0x" hex or the enum name) or the name the device
        /// reports for the destination. A destination listed again replaces the earlier file.
        /// </summary>
        public void SetFirmwareFile(string dest, string nice_dest, string filename)
        {
            // Each call builds a new entry, so a destination given again replaces the earlier
            // entry instead of merging with it.
            FirmwareCodeEntry entry = new FirmwareCodeEntry();
            entry.destinationname = dest;
            entry.nice_destinationname = nice_dest;
            entry.filename = filename;
            CFirmwareDestinationNet code;
            // The entry keeps the -1 destination code until the device reports the destination.
            if (TryParseDestinationCode(dest, out code)) firmwareListDictionary[code] = entry;
            else namedFirmwareFiles[dest] = entry;
        }

        /// <summary>
        /// "0x1A" gives code 26 and "17" gives 17; either number is accepted whether or not the
        /// enum defines it. NumberStyles.None rejects signs and spaces, so "-1" or " 17" fall
        /// through to the name check. That check accepts only a defined enum member, matched
        /// without case, and any other text counts as a device-reported name.
        /// </summary>
        private static bool TryParseDestinationCode(string dest, out CFirmwareDestinationNet code)
        {
            uint number;
            if ((dest.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && uint.TryParse(dest.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out number))
                || uint.TryParse(dest, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                code = (CFirmwareDestinationNet)number;
                return true;
            }
            return Enum.TryParse(dest, true, out code) && Enum.IsDefined(typeof(CFirmwareDestinationNet), code);
        }

        public void GetNewFirmwareFromIniFile()
        {
            GetNewFirmwareFromIniFile("BranelorUsbUpdate.ini");
        }

        public void GetNewFirmwareFromIniFile(string IniFile)
        {
            IniFileName = IniFile;
            // Throws before the ini is opened when the device is not connected; IniFileName is
            // already stored by then.
            CheckConnected();
            DeviceIdNet deviceid = device.GetDeviceId();
            string IniPath = Path.Combine(FirmwarePath, IniFile);
            if (!File.Exists(IniPath)) throw new FileNotFoundException("Firmware list not found", IniPath);
            // IniFileHandler compares section names without regard to case.
            IniFileHandler source = new IniFileHandler(IniPath);
            // Product 0x123 with release 0x200 gives "0x0123#0x0200". Without that section, the
            // reader falls back to "0x0123". With neither section, nothing is loaded and no error
            // is raised.
            string section = "0x" + deviceid.idProduct.ToString("X4") + "#0x" + deviceid.bcdDevice.ToString("X4");
            if (!source.HasSection(section))
            {
                section = "0x" + deviceid.idProduct.ToString("X4");
            }
            if (source.HasSection(section))
            {
                string[] keys = source.KeyNames(section);
                string[] values = Array.ConvertAll(keys, key => source[section][key]);
                if (keys.Length > 0) DeviceNameIniFile = values[0];
                for (int pos = 1; pos < keys.Length; pos++)
                {
                    // The value is split at its first comma into file and shown name. For example,
                    // "stg.bin,Main Firmware" gives file "stg.bin" and shown name "Main Firmware".
                    // Without a comma, the shown name is null.
                    int posi = values[pos].IndexOf(',');
                    if (posi > -1) SetFirmwareFile(keys[pos], values[pos].Substring(posi + 1), values[pos].Substring(0, posi));
                    else SetFirmwareFile(keys[pos], values[pos]);
                }
            }
        }

        /// <summary>
        /// The list is read again from the ini file named last, for the device as it is now.
        /// </summary>
        public void UpdateNewFirmwareFromIniFile()
        {
            if (IniFileName == null) return;
            // Both lists are emptied first so entries dropped from the ini do not linger. If the
            // reread throws, the lists stay empty.
            firmwareListDictionary.Clear();
            namedFirmwareFiles.Clear();
            GetNewFirmwareFromIniFile(IniFileName);
        }

        public bool CheckFirmwareUpdateNeeded()
        {
            bool ret = false;
            // Refreshes versions and flags first; the result is true when at least one entry needs
            // an update.
            UpdateDictionary();
            foreach (KeyValuePair<CFirmwareDestinationNet, FirmwareCodeEntry> kvp in firmwareListDictionary)
            {
                if (kvp.Value.updateneeded) ret = true;
            }
            return ret;
        }

        public bool DoFirmwareUpdate(bool automatic, string text)
        {
            // Captured before the dialog, so arrival and removal of this device are handled while
            // it runs. The method returns true whatever happens in the dialog.
            entry = device.GetUsbListEntry();
            serialnumber = device.GetSerialNumber();
            using (UpdateDialog dlg = new UpdateDialog(this))
            {
                if (automatic) dlg.SetAutomatic();
                dlg.ShowAllButton = ShowAllButton;
                dlg.SetText(text);
                dlg.ShowDialog();
            }
            return true;
        }

        public bool DoFirmwareUpdate(bool automatic)
        {
            string ident = null;
            device.GetIdent(ref ident);
            ident = ident + " (s/n " + device.SerialNumber + ")";
            if (automatic)
            {
                return DoFirmwareUpdate(true, "The device " + ident + " needs a firmware update.\n\nPlease do not turn off the device during the update!");
            }
            return DoFirmwareUpdate(false, "Firmware List of the device " + ident + ".\n\nPlease do not turn off the device during the update!");
        }

        public void UpdateDictionary()
        {
            CBranelorUsbFactoryNet factory = new CBranelorUsbFactoryNet();

            // Named entries get their file version read too. An entry without a filename keeps its
            // earlier filevalid and fileversion.
            foreach (FirmwareCodeEntry fwentry in firmwareListDictionary.Values.Concat(namedFirmwareFiles.Values))
            {
                if (fwentry.filename != null)
                {
                    fwentry.filevalid = factory.GetFirmwareVersionFromFile(Path.Combine(FirmwarePath, fwentry.filename), ref fwentry.fileversion);
                }
            }

            try
            {
                // On any exception from the connection check, every keyed entry gets versionstatus
                // uint.MaxValue and no update. The method returns before the removal and handler
                // steps.
                CheckConnected();
            }
            catch
            {
                foreach (KeyValuePair<CFirmwareDestinationNet, FirmwareCodeEntry> entry in firmwareListDictionary)
                {
                    entry.Value.versionstatus = uint.MaxValue;
                    entry.Value.updateneeded = false;
                }
                return;
            }
            DriverVersionNet version = device.GetVersion();

            for (uint num = 0; num < version.GetNumEntries(); num++)
            {
                string dest = version.GetDestinationName(num);
                CFirmwareDestinationNet code = version.GetDestinationCode(num);
                FirmwareCodeEntry entry;
                // A named entry moves only when its code is not listed yet; otherwise it stays
                // waiting in namedFirmwareFiles.
                if (!firmwareListDictionary.ContainsKey(code) && namedFirmwareFiles.TryGetValue(dest, out entry))
                {
                    // An ini entry named by destination is filed under the code the device
                    // reports for that name.
                    namedFirmwareFiles.Remove(dest);
                    firmwareListDictionary.Add(code, entry);
                }
                if (firmwareListDictionary.ContainsKey(code))
                {
                    entry = firmwareListDictionary[code];
                    entry.destinationname = dest;
                    entry.destinationcode = code;
                    entry.version = version.GetVersionInt(num);
                    entry.versionstatus = version.GetStatus(num);
                }
                else
                {
                    // A destination missing from the ini is still listed, with no filename, so it
                    // is shown but never needs an update unless a handler decides otherwise.
                    entry = new FirmwareCodeEntry();
                    entry.destinationname = dest;
                    entry.destinationcode = code;
                    entry.version = version.GetVersionInt(num);
                    entry.versionstatus = version.GetStatus(num);
                    firmwareListDictionary.Add(code, entry);
                }
            }

            // Scanning starts over after each removal, because removing from a Dictionary during
            // foreach would break the enumerator.
            bool removed = true;
            while (removed)
            {
                removed = false;
                foreach (KeyValuePair<CFirmwareDestinationNet, FirmwareCodeEntry> entry in firmwareListDictionary)
                {
                    // destinationcode is set only by the loop above, so an entry still at -1 has
                    // not been reported by the device since it was added.
                    if (entry.Value.destinationcode == unchecked((CFirmwareDestinationNet)(-1)))
                    {
                        firmwareListDictionary.Remove(entry.Key);
                        removed = true;
                        break;
                    }
                }
            }

            // Each entry is shown again and offered to the handlers, which may hide it or
            // overwrite its versions. An update is needed only for a shown entry with a valid file,
            // a readable version and a device older than the file, unless a handler decided it.
            foreach (FirmwareCodeEntry fwentry in firmwareListDictionary.Values)
            {
                fwentry.show = true;
                fwentry.overwrite_updateneeded = false;
                if (OverwriteFirmwareEntryEvent != null)
                    OverwriteFirmwareEntryEvent(this, fwentry);
                // For example, device version 0x0102, file version 0x0103, status 0 and a valid
                // file give true. A file version of 0 or a nonzero status gives false.
                if (!fwentry.show) fwentry.updateneeded = false;
                else if (!fwentry.overwrite_updateneeded)
                    fwentry.updateneeded = fwentry.filevalid && fwentry.versionstatus == 0 && fwentry.fileversion != 0 && fwentry.version < fwentry.fileversion;
            }
        }

        private void CheckConnected()
        {
            // A plain Exception; UpdateDictionary catches it and marks the entries unknown.
            if (!device.IsConnected()) throw new Exception("Device Is Not Connected");
        }

        public string GetPath()
        {
            return FirmwarePath;
        }

        public CBranelorUsbNet GetDevice()
        {
            return device;
        }

        public FirmwareCodeListDictionary GetFirmwareListDictionary()
        {
            return firmwareListDictionary;
        }

        public void PrepareForFirmwareUpdateEventHandler(bool prepare)
        {
            // inupdate is set before listeners run, so USB events they cause are already ignored.
            this.inupdate = prepare;
            if (PrepareForFirmwareUpdateEvent != null)
                PrepareForFirmwareUpdateEvent(prepare);
        }

        public void PrepareDialogEventHandler(Form dlg)
        {
            if (PrepareDialogEvent != null)
                PrepareDialogEvent(dlg);
        }

        public void UpdateEventHandler()
        {
            if (UpdateEvent != null)
                UpdateEvent();
        }
    }
}
