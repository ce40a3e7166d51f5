// Stand-in for the vendor's USB device library (Branelor.Usb): no device can be had here, so the
// library simulates its devices. This file holds the library's small types: enums, delegates,
// the exception, version and id records, the STG status and the W2100 headstage ids.
namespace Branelor.Usb
{
    public enum DeviceEnumNet
    {
        INTXSYS_DEVICE_STG200X,
        INTXSYS_DEVICE_W2100
    }

    /// <summary>
    /// Firmware destinations. Versions are packed as major &lt;&lt; 16 | minor.
    /// </summary>
    public enum CFirmwareDestinationNet
    {
        FIRM_USB_BOOTSTRAP = 0,
        FIRM_USB_MAIN = 1,
        FIRM_FPGA = 2,
        FIRM_FILTERAMP = 3,
        FIRM_HS_DEFAULT_WRITE = 64,
        FIRM_HEADSTAGE = 131,
        FIRM_HEADSTAGE_WRITE = 132,
        FIRM_POWERSTAGE = 133,
        FIRM_PUMPMODULE = 134,
        FIRM_HSCLOUD = 135,
        FIRM_HAW10 = 136,
        FIRM_IC = 137,
        FIRM_MXONE = 138
    }

    public enum Stg200xTriggerStatusEnumNet
    {
        trigger_ready,
        trigger_one_shot_busy,
        trigger_continuous_busy,
        trigger_busy_retrigger
    }

    public enum Stg5OvercurrentStatusEnumNet
    {
        overcurrent_ok,
        overcurrent_reached
    }

    public enum Stg200xSegmentFlagsEnumNet
    {
        StmSegmentSelectAutoIncNone,
        StmSegmentSelectAutoIncSegments
    }

    public enum Stg200xMultiFileSubmodeEnumNet
    {
        /// <summary>Trigger n plays segment n.</summary>
        Stg200xMfsmMultiple,
        /// <summary>Triggers play the segments one after another.</summary>
        Stg200xMfsmSeries
    }

    /// <summary>
    /// What a start does to a trigger that is still playing.
    /// </summary>
    public enum RetriggerActionEnumNet
    {
        /// <summary>Plays the segment once more after the current run.</summary>
        RETRIGGER_ACTION_ADD_TO_SEGMENT,
        Ret_StopChannel,
        Ret_RestartChannel,
        Ret_IgnoreEvent,
        /// <summary>A second start closes the gate, which stops the trigger.</summary>
        Ret_TriggerAsGate,
        /// <summary>The trigger ends after the repeat it is playing.</summary>
        Ret_TriggerSingle
    }

    public enum Stg3008FilterAmpAmplificationEnumNet
    {
        FA_GAIN_1,
        FA_GAIN_10,
        FA_GAIN_100,
        FA_GAIN_1000
    }

    public delegate void OnDeviceArrivalRemoval(CBranelorUsbListEntryNet entry);

    public delegate void OnUpdateFirmwareStatusChange(string text);

    /// <summary>
    /// Progress in percent, 0 to 100.
    /// </summary>
    public delegate void OnUpdateFirmwareProgress(int progress);

    /// <summary>
    /// Status 0 is OK. indexList holds, per trigger, the segment it plays, or -1 when ready.
    /// </summary>
    public delegate void OnStg200xPollStatus(uint status, StgStatusNet stgStatusNet, int[] indexList);

    public class CUsbExceptionNet : Exception
    {
        public CUsbExceptionNet(uint status)
            : base(CBranelorUsbNet.GetErrorText(status))
        {
            Status = status;
        }

        public uint Status { get; }
    }

    public class DeviceIdNet
    {
        internal DeviceIdNet(ushort idProduct, ushort bcdDevice)
        {
            this.idProduct = idProduct;
            this.bcdDevice = bcdDevice;
        }

        public readonly ushort idProduct;
        public readonly ushort bcdDevice;
    }

    /// <summary>
    /// The firmware versions a device reported, one entry per destination.
    /// </summary>
    public class DriverVersionNet
    {
        private readonly List<(CFirmwareDestinationNet Code, uint Version, uint Status)> entries;

        internal DriverVersionNet(List<(CFirmwareDestinationNet, uint, uint)> entries)
        {
            this.entries = entries;
        }

        public static string FormatVersion(uint version) => (version >> 16) + "." + (version & 0xFFFF).ToString("D2");

        public uint GetNumEntries() => (uint)entries.Count;

        public string GetDestinationName(uint index) => entries[(int)index].Code.ToString();

        public CFirmwareDestinationNet GetDestinationCode(uint index) => entries[(int)index].Code;

        public uint GetVersionInt(uint index) => entries[(int)index].Version;

        public uint GetStatus(uint index) => entries[(int)index].Status;

        /// <summary>
        /// The formatted version of a destination, or "N/A" when the device did not report it.
        /// </summary>
        public string GetVersionString(CFirmwareDestinationNet destination)
        {
            foreach (var entry in entries)
            {
                if (entry.Code == destination && entry.Status == 0)
                {
                    return FormatVersion(entry.Version);
                }
            }
            return "N/A";
        }
    }

    public class StgStatusNet
    {
        internal StgStatusNet(Stg200xTriggerStatusEnumNet[] triggerStatus, Stg5OvercurrentStatusEnumNet overcurrentStatus)
        {
            TiggerStatus = triggerStatus;
            OvercurrentStatus = overcurrentStatus;
        }

        /// <summary>
        /// One state per trigger, always eight.
        /// </summary>
        public Stg200xTriggerStatusEnumNet[] TiggerStatus { get; }

        public Stg5OvercurrentStatusEnumNet OvercurrentStatus { get; }
    }

    /// <summary>
    /// A W2100 headstage: its radio id and its type. Equal when both are equal; sorted by id.
    /// </summary>
    public sealed class HeadStageIDType : IComparable<HeadStageIDType>
    {
        public HeadStageIDType(uint id, uint typeValue)
        {
            ID = id;
            TypeValue = typeValue;
        }

        public uint ID { get; }

        public uint TypeValue { get; }

        public int CompareTo(HeadStageIDType other) => other == null ? 1 : ID != other.ID ? ID.CompareTo(other.ID) : TypeValue.CompareTo(other.TypeValue);

        public override bool Equals(object obj) => obj is HeadStageIDType other && other.ID == ID && other.TypeValue == TypeValue;

        public override int GetHashCode() => (int)(ID * 31 + TypeValue);

        public static bool operator ==(HeadStageIDType a, HeadStageIDType b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(HeadStageIDType a, HeadStageIDType b) => !(a == b);

        public override string ToString() => "ID " + ID.ToString("X4") + " Type " + TypeValue.ToString("X4");
    }

    /// <summary>
    /// The headstage selected on a W2100 and whether it answers (ControlState).
    /// </summary>
    public class HeadStageIDTypeState
    {
        internal HeadStageIDTypeState(HeadStageIDType idType, bool controlState)
        {
            IdType = idType;
            ControlState = controlState;
        }

        public HeadStageIDType IdType { get; }

        public bool ControlState { get; }
    }
}
