// Stand-in for the vendor's USB device library (Branelor.Usb): no device can be had here, so the
// library simulates its devices. This file holds the device list, the generic device connection
// and the W2100 classes.
namespace Branelor.Usb
{
    /// <summary>
    /// A device as the list shows it. Equal entries name the same device.
    /// </summary>
    public class CBranelorUsbListEntryNet
    {
        public CBranelorUsbListEntryNet()
        {
        }

        internal CBranelorUsbListEntryNet(string deviceName, string serialNumber)
        {
            DeviceName = deviceName;
            SerialNumber = serialNumber;
        }

        public string DeviceName { get; }

        public string SerialNumber { get; }

        public override bool Equals(object obj) =>
            obj is CBranelorUsbListEntryNet other && other.DeviceName == DeviceName && other.SerialNumber == SerialNumber;

        public override int GetHashCode() => (DeviceName + "#" + SerialNumber).GetHashCode();

        public override string ToString() => DeviceName == null ? "" : DeviceName + " (s/n " + SerialNumber + ")";
    }

    /// <summary>
    /// The plugged devices, optionally of one kind, with arrival and removal events.
    /// </summary>
    public class CBranelorUsbListNet : IDisposable
    {
        private static readonly List<CBranelorUsbListNet> Live = new List<CBranelorUsbListNet>();
        private readonly DeviceEnumNet? kind;

        public CBranelorUsbListNet(DeviceEnumNet deviceType)
        {
            kind = deviceType;
            lock (SimulatedDevice.Lock)
            {
                Live.Add(this);
            }
        }

        public CBranelorUsbListNet(OnDeviceArrivalRemoval arrival, OnDeviceArrivalRemoval removal)
        {
            DeviceArrival += arrival;
            DeviceRemoval += removal;
            lock (SimulatedDevice.Lock)
            {
                Live.Add(this);
            }
        }

        public event OnDeviceArrivalRemoval DeviceArrival;

        public event OnDeviceArrivalRemoval DeviceRemoval;

        public CBranelorUsbListEntryNet[] GetUsbListEntries()
        {
            lock (SimulatedDevice.Lock)
            {
                return SimulatedDevice.All.Where(d => d.Plugged && Matches(d)).Select(d => d.Entry).ToArray();
            }
        }

        public void Dispose()
        {
            lock (SimulatedDevice.Lock)
            {
                Live.Remove(this);
            }
        }

        /// <summary>
        /// Test hook: plugs a simulated device in and raises DeviceArrival on every live list
        /// that shows it, on the calling thread.
        /// </summary>
        public static void SimulatePlug(CBranelorUsbListEntryNet entry) => SetPlugged(entry, true);

        /// <summary>
        /// Test hook: unplugs a simulated device, raises DeviceRemoval on every live list that
        /// showed it, on the calling thread, and drops its connections.
        /// </summary>
        public static void SimulateUnplug(CBranelorUsbListEntryNet entry) => SetPlugged(entry, false);

        private static void SetPlugged(CBranelorUsbListEntryNet entry, bool plugged)
        {
            SimulatedDevice device;
            CBranelorUsbListNet[] lists;
            lock (SimulatedDevice.Lock)
            {
                device = SimulatedDevice.Find(entry);
                if (device == null || device.Plugged == plugged)
                {
                    return;
                }
                device.Plugged = plugged;
                lists = Live.Where(l => l.Matches(device)).ToArray();
            }
            foreach (var list in lists)
            {
                (plugged ? list.DeviceArrival : list.DeviceRemoval)?.Invoke(device.Entry);
            }
            // As with a real device, a connection still counts as open when the removal is
            // reported, so that its owner can close it; what is left open is dropped after.
            lock (SimulatedDevice.Lock)
            {
                device.DropConnections();
            }
        }

        private bool Matches(SimulatedDevice device) => kind == null || device.Kind == kind;
    }

    /// <summary>
    /// A connection to a device. Connections with overlapping lock masks exclude each other.
    /// </summary>
    public class CBranelorUsbNet
    {
        public const uint Status_DeviceLocked = 0x0003;
        internal const uint Status_DeviceNotFound = 0x0001;
        internal const uint Status_NotConnected = 0x0002;
        internal const uint Status_NotSupported = 0x0004;
        internal const uint Status_InvalidParameter = 0x0005;
        internal const uint Status_MemoryFull = 0x0006;
        internal const uint Status_WrongDevice = 0x0007;
        internal const uint Status_NoResponse = 0x0008;

        private CBranelorUsbListEntryNet lastEntry;
        private uint lastLockMask;
        private volatile SimulatedDevice device;

        public uint Connect(CBranelorUsbListEntryNet entry) => Connect(entry, 0);

        /// <summary>
        /// Connects again to the device of the last Connect.
        /// </summary>
        public uint Connect() => Connect(lastEntry, lastLockMask);

        public uint Connect(CBranelorUsbListEntryNet entry, uint lockMask)
        {
            Disconnect();
            lastEntry = entry;
            lastLockMask = lockMask;
            lock (SimulatedDevice.Lock)
            {
                var found = SimulatedDevice.Find(entry);
                if (found == null || !found.Plugged)
                {
                    return Status_DeviceNotFound;
                }
                if (!Accepts(found))
                {
                    return Status_WrongDevice;
                }
                if (found.Connections.Any(c => (c.LockMask & lockMask) != 0))
                {
                    return Status_DeviceLocked;
                }
                LockMask = lockMask;
                found.Connections.Add(this);
                device = found;
                Connected(found);
            }
            return 0;
        }

        public void Disconnect()
        {
            lock (SimulatedDevice.Lock)
            {
                device?.Connections.Remove(this);
                device = null;
            }
        }

        public bool IsConnected() => device != null;

        /// <summary>
        /// The connected device's entry, or the last one asked for.
        /// </summary>
        public CBranelorUsbListEntryNet GetUsbListEntry() => device?.Entry ?? lastEntry;

        public DeviceIdNet GetDeviceId() => Query(d => new DeviceIdNet(d.ProductId, d.Revision));

        public string GetSerialNumber() => Query(d => d.SerialNumber);

        public string SerialNumber => GetSerialNumber();

        public void GetIdent(ref string ident)
        {
            ident = Query(d => d.DeviceName);
        }

        public string GetHardwareRevision() => Query(d => d.HardwareRevision);

        public DriverVersionNet GetVersion() => Query(d => new DriverVersionNet(d.Versions()));

        public uint GetFirmwareVersion(CFirmwareDestinationNet destination) => Query(d =>
        {
            foreach (var (code, version, status) in d.Versions())
            {
                if (code == destination)
                {
                    return status == 0 ? version : throw new CUsbExceptionNet(status);
                }
            }
            throw new CUsbExceptionNet(Status_NotSupported);
        });

        public static string GetErrorText(uint status)
        {
            switch (status)
            {
                case 0: return "No error";
                case Status_DeviceNotFound: return "Device not found";
                case Status_NotConnected: return "Device is not connected";
                case Status_DeviceLocked: return "Device is locked by another connection";
                case Status_NotSupported: return "Function not supported by the device";
                case Status_InvalidParameter: return "Invalid parameter";
                case Status_MemoryFull: return "Device memory is full";
                case Status_WrongDevice: return "The device is not of the required kind";
                case Status_NoResponse: return "The headstage does not respond";
                default: return "Unknown error 0x" + status.ToString("X4");
            }
        }

        internal uint LockMask { get; private set; }

        internal virtual bool Accepts(SimulatedDevice found) => true;

        internal virtual void Connected(SimulatedDevice found)
        {
        }

        /// <summary>
        /// The device went away (unplugged, restarted after a flash or reset).
        /// </summary>
        internal void Drop()
        {
            device = null;
        }

        /// <summary>
        /// Runs a query on the connected device under the simulation lock.
        /// </summary>
        internal T Query<T>(Func<SimulatedDevice, T> query)
        {
            lock (SimulatedDevice.Lock)
            {
                return query(device ?? throw new CUsbExceptionNet(Status_NotConnected));
            }
        }
    }

    /// <summary>
    /// A connection to a W2100 receiver.
    /// </summary>
    public class CMeaUSBDeviceNet : CBranelorUsbNet
    {
        internal override bool Accepts(SimulatedDevice found) => found is SimulatedW2100;
    }

    /// <summary>
    /// W2100 functions on a connection: headstage selection and its firmware types.
    /// </summary>
    public class CW2100_FunctionNet
    {
        private readonly CBranelorUsbNet device;

        public CW2100_FunctionNet(CBranelorUsbNet device)
        {
            this.device = device;
        }

        /// <summary>
        /// Selects the headstage with this id; an id whose low 16 bits are 0xFFFF selects none.
        /// </summary>
        public void SelectHeadstage(uint idOrEntry) => W2100(w =>
        {
            w.SelectedHeadstageId = (idOrEntry & 0xFFFF) == 0xFFFF ? 0xFFFF : idOrEntry;
            return 0;
        });

        public HeadStageIDTypeState GetSelectedHeadstageState() => W2100(w =>
        {
            var headstage = w.SelectedHeadstage;
            return new HeadStageIDTypeState(headstage?.IdType ?? new HeadStageIDType(w.SelectedHeadstageId, 0), headstage != null && headstage.Responding);
        });

        public HeadStageIDType[] GetAvailableHeadstages() => W2100(w => w.Headstages.Select(h => h.IdType).ToArray());

        public uint GetPicFirmwareType() => W2100(w => Responding(w).PicType ?? throw new CUsbExceptionNet(CBranelorUsbNet.Status_NotSupported));

        public uint GetFPGAFirmwareType() => W2100(w => Responding(w).FpgaType ?? throw new CUsbExceptionNet(CBranelorUsbNet.Status_NotSupported));

        private static SimulatedHeadstage Responding(SimulatedW2100 w2100)
        {
            var headstage = w2100.SelectedHeadstage;
            return headstage != null && headstage.Responding ? headstage : throw new CUsbExceptionNet(CBranelorUsbNet.Status_NoResponse);
        }

        private T W2100<T>(Func<SimulatedW2100, T> function) =>
            device.Query(d => d is SimulatedW2100 w2100 ? function(w2100) : throw new CUsbExceptionNet(CBranelorUsbNet.Status_NotSupported));
    }
}
