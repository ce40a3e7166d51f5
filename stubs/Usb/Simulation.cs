// Stand-in for the vendor's USB device library (Branelor.Usb): no device can be had here, so the
// library simulates its devices. This file holds the simulated devices, whose state lives across
// connections. Tests may read it; it changes only through the library's API, SimulatePlug,
// SimulateUnplug and Reset.
using System.Diagnostics;

namespace Branelor.Usb
{
    /// <summary>
    /// A simulated USB device: identity, firmware versions per destination and open connections.
    /// </summary>
    public abstract class SimulatedDevice
    {
        internal static readonly object Lock = new object();
        private static List<SimulatedDevice> all = Create();

        internal readonly List<CBranelorUsbNet> Connections = new List<CBranelorUsbNet>();

        protected SimulatedDevice(DeviceEnumNet kind, string name, string serial, ushort productId, ushort revision, string hardwareRevision)
        {
            Kind = kind;
            DeviceName = name;
            SerialNumber = serial;
            ProductId = productId;
            Revision = revision;
            HardwareRevision = hardwareRevision;
        }

        /// <summary>
        /// The simulated devices: two STGs and one W2100 receiver.
        /// </summary>
        public static IReadOnlyList<SimulatedDevice> All => all;

        public DeviceEnumNet Kind { get; }
        public string DeviceName { get; }
        public string SerialNumber { get; }
        public ushort ProductId { get; }
        public ushort Revision { get; }
        public string HardwareRevision { get; }
        public bool Plugged { get; internal set; } = true;
        public Dictionary<CFirmwareDestinationNet, uint> Firmware { get; } = new Dictionary<CFirmwareDestinationNet, uint>();

        public CBranelorUsbListEntryNet Entry => new CBranelorUsbListEntryNet(DeviceName, SerialNumber);

        /// <summary>
        /// Drops every connection and brings all devices back to their first state.
        /// </summary>
        public static void Reset()
        {
            lock (Lock)
            {
                foreach (var device in all)
                {
                    device.DropConnections();
                }
                all = Create();
            }
        }

        public static uint Version(uint major, uint minor) => major << 16 | minor;

        internal static SimulatedDevice Find(CBranelorUsbListEntryNet entry) =>
            all.FirstOrDefault(d => entry != null && d.DeviceName == entry.DeviceName && d.SerialNumber == entry.SerialNumber);

        internal void DropConnections()
        {
            foreach (var connection in Connections.ToArray())
            {
                connection.Drop();
            }
            Connections.Clear();
        }

        /// <summary>
        /// Destination, version and status (0 = read) of every firmware part the device reports.
        /// </summary>
        internal virtual List<(CFirmwareDestinationNet, uint, uint)> Versions() =>
            Firmware.Select(f => (f.Key, f.Value, 0u)).ToList();

        /// <summary>
        /// The firmware table a destination is flashed into, or null with the reason.
        /// </summary>
        internal virtual Dictionary<CFirmwareDestinationNet, uint> FlashTarget(CFirmwareDestinationNet destination, out string error)
        {
            error = Firmware.ContainsKey(destination) ? null : DeviceName + " has no firmware part " + destination;
            return error == null ? Firmware : null;
        }

        internal virtual void Flashed(CFirmwareDestinationNet destination)
        {
        }

        private static List<SimulatedDevice> Create()
        {
            var small = new SimulatedStg("STG 2004 Sim", "S04-000117", 0x2004, 0x0200, "B", 4, 2, 4, 14, 20000, 16u << 20,
                new[] { 8000000, 2000000 }, new[] { 1600000, 400000 }, false, false, false);
            small.Firmware[CFirmwareDestinationNet.FIRM_USB_BOOTSTRAP] = Version(1, 10);
            small.Firmware[CFirmwareDestinationNet.FIRM_USB_MAIN] = Version(3, 5);
            small.Firmware[CFirmwareDestinationNet.FIRM_FPGA] = Version(2, 1);

            var large = new SimulatedStg("STG 3008-FA Sim", "S08-000342", 0x3008, 0x0100, "C", 8, 8, 8, 16, 10000, 64u << 20,
                new[] { 10000000, 1000000 }, new[] { 2000000, 200000 }, true, true, true);
            large.Firmware[CFirmwareDestinationNet.FIRM_USB_BOOTSTRAP] = Version(1, 20);
            large.Firmware[CFirmwareDestinationNet.FIRM_USB_MAIN] = Version(4, 2);
            large.Firmware[CFirmwareDestinationNet.FIRM_FPGA] = Version(3, 0);
            large.Firmware[CFirmwareDestinationNet.FIRM_FILTERAMP] = Version(1, 3);

            var w2100 = new SimulatedW2100("W2100 Sim", "W21-000051", 0x2100, 0x0300, "A");
            w2100.Firmware[CFirmwareDestinationNet.FIRM_USB_BOOTSTRAP] = Version(1, 0);
            w2100.Firmware[CFirmwareDestinationNet.FIRM_USB_MAIN] = Version(2, 5);
            w2100.Firmware[CFirmwareDestinationNet.FIRM_FPGA] = Version(1, 10);
            w2100.Headstages.Add(new SimulatedHeadstage(0x0011, 0x0100, true, 1, 1,
                (CFirmwareDestinationNet.FIRM_HEADSTAGE, Version(1, 4)), (CFirmwareDestinationNet.FIRM_HEADSTAGE_WRITE, Version(2, 1))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0023, 0x0500, true, 1, 1,
                (CFirmwareDestinationNet.FIRM_HEADSTAGE, Version(1, 5)), (CFirmwareDestinationNet.FIRM_HEADSTAGE_WRITE, Version(2, 1)),
                (CFirmwareDestinationNet.FIRM_HSCLOUD, Version(2, 1))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0034, 0x0002, true, null, null,
                (CFirmwareDestinationNet.FIRM_POWERSTAGE, Version(1, 0))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0045, 0x0402, true, 3, null,
                (CFirmwareDestinationNet.FIRM_PUMPMODULE, Version(2, 0))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0056, 0x6000, false, 1, 3,
                (CFirmwareDestinationNet.FIRM_HEADSTAGE, Version(1, 0)), (CFirmwareDestinationNet.FIRM_HAW10, Version(1, 0))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0067, 0x0502, true, null, null,
                (CFirmwareDestinationNet.FIRM_PUMPMODULE, Version(1, 8))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0078, 0x0103, true, null, null,
                (CFirmwareDestinationNet.FIRM_HEADSTAGE, Version(1, 2))));
            w2100.Headstages.Add(new SimulatedHeadstage(0x0089, 0x6100, true, 2, null,
                (CFirmwareDestinationNet.FIRM_POWERSTAGE, Version(1, 0)), (CFirmwareDestinationNet.FIRM_IC, Version(1, 0))));
            w2100.SelectedHeadstageId = 0x0011;

            return new List<SimulatedDevice> { small, large, w2100 };
        }
    }

    public enum SimulatedChannelMode
    {
        Voltage,
        Current,
        Measurement
    }

    /// <summary>
    /// Values and durations (µs) downloaded for one channel or sync output. Channel values are µV in
    /// voltage mode and nA in current mode; sync output values are the states sent (0 = off, 1 = on).
    /// </summary>
    public sealed class SimulatedStgData
    {
        internal SimulatedStgData(int[] values, ulong[] duration)
        {
            Values = values;
            Duration = duration;
        }

        public int[] Values { get; }
        public ulong[] Duration { get; }
        public ulong TotalDuration => Duration.Aggregate(0ul, (sum, d) => sum + d);
    }

    /// <summary>
    /// A memory segment of an STG: its size in bytes (8 per point) and the data of each channel and
    /// sync output.
    /// </summary>
    public sealed class SimulatedStgSegment
    {
        internal SimulatedStgSegment(uint size)
        {
            Size = size;
        }

        public uint Size { get; }
        public Dictionary<uint, SimulatedStgData> Channels { get; } = new Dictionary<uint, SimulatedStgData>();
        public Dictionary<uint, SimulatedStgData> SyncOutputs { get; } = new Dictionary<uint, SimulatedStgData>();
        public uint UsedBytes => (uint)(Channels.Values.Concat(SyncOutputs.Values).Sum(d => d.Values.Length) * SimulatedStg.BytesPerPoint);
    }

    /// <summary>
    /// A simulated STG: its capabilities, its settings and memory, and the triggers it plays.
    /// </summary>
    public sealed class SimulatedStg : SimulatedDevice
    {
        internal const int BytesPerPoint = 8;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private readonly Run[] runs = new Run[8];
        private uint playSegment;

        internal SimulatedStg(string name, string serial, ushort productId, ushort revision, string hardwareRevision,
            int analogChannels, int syncOutputs, int triggerInputs, int dacBits, uint timeResolutionNs, uint totalMemory,
            int[] voltageRanges, int[] currentRanges, bool hasFilterAmp, bool hasDarkMode, bool canDisableCalibration)
            : base(DeviceEnumNet.INTXSYS_DEVICE_STG200X, name, serial, productId, revision, hardwareRevision)
        {
            AnalogChannels = analogChannels;
            SyncOutputChannels = syncOutputs;
            TriggerInputs = triggerInputs;
            DacBits = dacBits;
            TimeResolutionNs = timeResolutionNs;
            TotalMemory = totalMemory;
            VoltageRanges = voltageRanges;
            CurrentRanges = currentRanges;
            HasFilterAmp = hasFilterAmp;
            HasDarkMode = hasDarkMode;
            CanDisableCalibration = canDisableCalibration;
            HasDigitalPort = hasFilterAmp;
            LegacyOutputMap = !hasFilterAmp;
            VoltageRangeIndex = new int[analogChannels];
            CurrentRangeIndex = new int[analogChannels];
            ChannelMode = new SimulatedChannelMode[analogChannels];
            AutocalibrationDisabled = new bool[analogChannels];
            Segments.Add(new SimulatedStgSegment(totalMemory));
            for (int i = 0; i < 8; i++)
            {
                TriggerRepeat[i] = 1;
            }
            TriggerChannelMap[0] = (1u << analogChannels) - 1;
            TriggerSyncoutMap[0] = (1u << syncOutputs) - 1;
        }

        public int AnalogChannels { get; }
        public int SyncOutputChannels { get; }
        public int TriggerInputs { get; }
        public int DacBits { get; }
        public uint TimeResolutionNs { get; }
        public uint TotalMemory { get; }
        /// <summary>Ranges in µV.</summary>
        public int[] VoltageRanges { get; }
        /// <summary>Ranges in nA.</summary>
        public int[] CurrentRanges { get; }
        public bool HasFilterAmp { get; }
        public bool HasDarkMode { get; }
        public bool CanDisableCalibration { get; }
        public bool HasDigitalPort { get; }
        public bool LegacyOutputMap { get; }
        public bool Unipolar => false;

        public int[] VoltageRangeIndex { get; }
        public int[] CurrentRangeIndex { get; }
        public SimulatedChannelMode[] ChannelMode { get; }
        public bool[] AutocalibrationDisabled { get; }
        public Stg3008FilterAmpAmplificationEnumNet FilterAmpGain { get; internal set; }
        public bool Darkmode { get; internal set; }
        public RetriggerActionEnumNet RetriggerSameSegment { get; internal set; }
        public RetriggerActionEnumNet RetriggerOtherSegment { get; internal set; }
        /// <summary>Null while multi-file mode is off.</summary>
        public Stg200xMultiFileSubmodeEnumNet? MultiFileMode { get; internal set; }
        public List<SimulatedStgSegment> Segments { get; } = new List<SimulatedStgSegment>();
        /// <summary>The segment downloads go to.</summary>
        public uint SelectedSegment { get; internal set; }
        public Stg200xSegmentFlagsEnumNet SegmentFlags { get; internal set; }
        public uint[] TriggerChannelMap { get; } = new uint[8];
        public uint[] TriggerSyncoutMap { get; } = new uint[8];
        /// <summary>Repeats per trigger, 0 = until stopped.</summary>
        public uint[] TriggerRepeat { get; } = new uint[8];
        public bool Overcurrent { get; internal set; }

        internal int VoltageResolution(int channel) => Resolution(VoltageRanges[VoltageRangeIndex[channel]]);

        internal int CurrentResolutionPicoAmp(int channel) => Resolution(CurrentRanges[CurrentRangeIndex[channel]] * 1000L);

        private int Resolution(long range) => (int)Math.Round((Unipolar ? 1.0 : 2.0) * range / (1L << DacBits));

        internal void DefineSegments(uint[] sizes)
        {
            if (sizes == null || sizes.Length == 0 || sizes.Length > 256 || sizes.Sum(s => (long)s) > TotalMemory)
            {
                throw new CUsbExceptionNet(CBranelorUsbNet.Status_InvalidParameter);
            }
            Array.Clear(runs, 0, runs.Length);
            Segments.Clear();
            Segments.AddRange(sizes.Select(s => new SimulatedStgSegment(s)));
            SelectedSegment = playSegment = 0;
        }

        internal void SelectSegment(uint segment, Stg200xSegmentFlagsEnumNet flags)
        {
            if (segment >= Segments.Count)
            {
                throw new CUsbExceptionNet(CBranelorUsbNet.Status_InvalidParameter);
            }
            SelectedSegment = playSegment = segment;
            SegmentFlags = flags;
        }

        internal void Store(Dictionary<uint, SimulatedStgData> table, uint index, int count, int[] values, ulong[] duration)
        {
            if (index >= count || values == null || duration == null || values.Length != duration.Length)
            {
                throw new CUsbExceptionNet(CBranelorUsbNet.Status_InvalidParameter);
            }
            var segment = Segments[(int)SelectedSegment];
            long used = segment.UsedBytes - (table.TryGetValue(index, out var old) ? old.Values.Length * BytesPerPoint : 0);
            if (used + (long)values.Length * BytesPerPoint > segment.Size)
            {
                throw new CUsbExceptionNet(CBranelorUsbNet.Status_MemoryFull);
            }
            table[index] = new SimulatedStgData((int[])values.Clone(), (ulong[])duration.Clone());
        }

        /// <summary>
        /// Starts the triggers in the mask. A trigger that is still playing gets the retrigger
        /// action for its segment.
        /// </summary>
        internal void Start(uint mask)
        {
            Update();
            for (int t = 0; t < TriggerInputs; t++)
            {
                if ((mask & (1u << t)) == 0)
                {
                    continue;
                }
                uint segment = SegmentOf(t);
                var run = runs[t];
                if (run == null)
                {
                    runs[t] = NewRun(t, segment);
                    continue;
                }
                switch (segment == run.Segment ? RetriggerSameSegment : RetriggerOtherSegment)
                {
                    case RetriggerActionEnumNet.RETRIGGER_ACTION_ADD_TO_SEGMENT:
                        run.Pending += run.Repeats == 0 ? 0 : 1;
                        break;
                    case RetriggerActionEnumNet.Ret_RestartChannel:
                        runs[t] = NewRun(t, segment);
                        break;
                    case RetriggerActionEnumNet.Ret_StopChannel:
                    case RetriggerActionEnumNet.Ret_TriggerAsGate:
                        runs[t] = null;
                        break;
                    case RetriggerActionEnumNet.Ret_TriggerSingle:
                        run.Repeats = (uint)Math.Floor((Now - run.Start) / run.Length) + 1;
                        run.Pending = 0;
                        break;
                }
            }
        }

        internal void Stop(uint mask)
        {
            for (int t = 0; t < 8; t++)
            {
                if ((mask & (1u << t)) != 0)
                {
                    runs[t] = null;
                }
            }
        }

        /// <summary>
        /// The state of the eight triggers and the segment each one plays (-1 when ready).
        /// </summary>
        internal StgStatusNet Status(out int[] segments)
        {
            Update();
            var states = new Stg200xTriggerStatusEnumNet[8];
            segments = new int[8];
            for (int t = 0; t < 8; t++)
            {
                var run = runs[t];
                segments[t] = run == null ? -1 : (int)run.Segment;
                states[t] = run == null ? Stg200xTriggerStatusEnumNet.trigger_ready
                    : run.Repeats == 0 ? Stg200xTriggerStatusEnumNet.trigger_continuous_busy
                    : run.Pending > 0 ? Stg200xTriggerStatusEnumNet.trigger_busy_retrigger
                    : Stg200xTriggerStatusEnumNet.trigger_one_shot_busy;
            }
            return new StgStatusNet(states, Overcurrent ? Stg5OvercurrentStatusEnumNet.overcurrent_reached : Stg5OvercurrentStatusEnumNet.overcurrent_ok);
        }

        private static double Now => Clock.Elapsed.TotalMilliseconds * 1000.0;

        /// <summary>
        /// Multiple mode: trigger n plays segment n. Otherwise the play segment, which series mode
        /// with auto-increment moves on after each finished run.
        /// </summary>
        private uint SegmentOf(int trigger) =>
            MultiFileMode == Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmMultiple ? (uint)trigger : playSegment;

        /// <summary>
        /// A run of the trigger's channels in the segment, or null when there is nothing to play.
        /// One repeat lasts as long as the longest mapped channel or sync output.
        /// </summary>
        private Run NewRun(int trigger, uint segment)
        {
            if (segment >= Segments.Count)
            {
                return null;
            }
            bool all = MultiFileMode == Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmMultiple;
            uint channelMap = all ? uint.MaxValue : TriggerChannelMap[trigger];
            uint syncMap = all ? uint.MaxValue : TriggerSyncoutMap[trigger];
            var data = Segments[(int)segment];
            var channels = data.Channels.Where(c => c.Key < AnalogChannels && (channelMap & (1u << (int)c.Key)) != 0).ToList();
            var syncs = data.SyncOutputs.Where(s => s.Key < SyncOutputChannels && (syncMap & (1u << (int)s.Key)) != 0);
            double length = channels.Select(c => c.Value.TotalDuration).Concat(syncs.Select(s => s.Value.TotalDuration)).DefaultIfEmpty(0ul).Max();
            if (length == 0)
            {
                return null;
            }
            foreach (var channel in channels)
            {
                int range = ChannelMode[channel.Key] == SimulatedChannelMode.Voltage ? VoltageRanges[VoltageRangeIndex[channel.Key]] : CurrentRanges[CurrentRangeIndex[channel.Key]];
                if (ChannelMode[channel.Key] != SimulatedChannelMode.Measurement && channel.Value.Values.Any(v => Math.Abs((long)v) > range))
                {
                    // An amplitude beyond the selected range overloads the output.
                    Overcurrent = true;
                }
            }
            return new Run { Segment = segment, Start = Now, Length = length, Repeats = TriggerRepeat[trigger] };
        }

        /// <summary>
        /// Ends the runs whose time is over, playing queued retriggers first.
        /// </summary>
        private void Update()
        {
            double now = Now;
            for (int t = 0; t < 8; t++)
            {
                var run = runs[t];
                while (run != null && run.Repeats > 0 && now >= run.Start + run.Length * run.Repeats)
                {
                    if (run.Pending > 0)
                    {
                        run.Pending--;
                        run.Start += run.Length * run.Repeats;
                        continue;
                    }
                    runs[t] = run = null;
                    if (MultiFileMode == Stg200xMultiFileSubmodeEnumNet.Stg200xMfsmSeries && SegmentFlags == Stg200xSegmentFlagsEnumNet.StmSegmentSelectAutoIncSegments)
                    {
                        playSegment = (uint)((playSegment + 1) % Segments.Count);
                    }
                }
            }
        }

        private sealed class Run
        {
            internal uint Segment;
            internal double Start;
            internal double Length;
            internal uint Repeats;
            internal int Pending;
        }
    }

    /// <summary>
    /// A simulated W2100 headstage: id, type, whether it answers, its PIC and FPGA firmware types
    /// (null when it cannot tell) and its firmware versions.
    /// </summary>
    public sealed class SimulatedHeadstage
    {
        internal SimulatedHeadstage(uint id, uint typeValue, bool responding, uint? picType, uint? fpgaType, params (CFirmwareDestinationNet, uint)[] firmware)
        {
            IdType = new HeadStageIDType(id, typeValue);
            Responding = responding;
            PicType = picType;
            FpgaType = fpgaType;
            foreach (var (destination, version) in firmware)
            {
                Firmware[destination] = version;
            }
        }

        public HeadStageIDType IdType { get; }
        public bool Responding { get; }
        public uint? PicType { get; internal set; }
        public uint? FpgaType { get; internal set; }
        public Dictionary<CFirmwareDestinationNet, uint> Firmware { get; } = new Dictionary<CFirmwareDestinationNet, uint>();
    }

    /// <summary>
    /// A simulated W2100 receiver. The selected headstage's firmware is reported with the
    /// receiver's own and is flashed through it.
    /// </summary>
    public sealed class SimulatedW2100 : SimulatedDevice
    {
        internal SimulatedW2100(string name, string serial, ushort productId, ushort revision, string hardwareRevision)
            : base(DeviceEnumNet.INTXSYS_DEVICE_W2100, name, serial, productId, revision, hardwareRevision)
        {
        }

        public List<SimulatedHeadstage> Headstages { get; } = new List<SimulatedHeadstage>();

        /// <summary>0xFFFF when none is selected.</summary>
        public uint SelectedHeadstageId { get; internal set; } = 0xFFFF;

        public SimulatedHeadstage SelectedHeadstage => Headstages.FirstOrDefault(h => h.IdType.ID == SelectedHeadstageId);

        internal override List<(CFirmwareDestinationNet, uint, uint)> Versions()
        {
            var versions = base.Versions();
            var headstage = SelectedHeadstage;
            if (headstage != null && headstage.Responding)
            {
                versions.AddRange(headstage.Firmware.Select(f => (f.Key, f.Value, 0u)));
            }
            return versions;
        }

        internal override Dictionary<CFirmwareDestinationNet, uint> FlashTarget(CFirmwareDestinationNet destination, out string error)
        {
            if (destination < CFirmwareDestinationNet.FIRM_HS_DEFAULT_WRITE)
            {
                return base.FlashTarget(destination, out error);
            }
            var headstage = SelectedHeadstage;
            error = headstage == null ? "no headstage is selected"
                : !headstage.Responding ? "the headstage does not respond"
                : !headstage.Firmware.ContainsKey(destination) ? "the headstage has no firmware part " + destination
                : null;
            return error == null ? headstage.Firmware : null;
        }

        /// <summary>
        /// A write image sets the headstage's FPGA type, a module image its PIC type.
        /// </summary>
        internal override void Flashed(CFirmwareDestinationNet destination)
        {
            var headstage = SelectedHeadstage;
            var fpga = new[] { CFirmwareDestinationNet.FIRM_HEADSTAGE_WRITE, CFirmwareDestinationNet.FIRM_HSCLOUD, CFirmwareDestinationNet.FIRM_HAW10, CFirmwareDestinationNet.FIRM_MXONE };
            var pic = new[] { CFirmwareDestinationNet.FIRM_POWERSTAGE, CFirmwareDestinationNet.FIRM_PUMPMODULE, CFirmwareDestinationNet.FIRM_IC };
            if (headstage?.FpgaType != null && Array.IndexOf(fpga, destination) >= 0)
            {
                headstage.FpgaType = (uint)Array.IndexOf(fpga, destination) + 1;
            }
            if (headstage?.PicType >= 2 && Array.IndexOf(pic, destination) >= 0)
            {
                headstage.PicType = (uint)Array.IndexOf(pic, destination) + 2;
            }
        }
    }
}
