/*
 * Option sets for file, output, repeat, unit, pulse-form and channel choices. Unit members use
 * plain ASCII names, and two of them also carry a Description holding the µ spelling.
 */
using System.ComponentModel;

namespace PeltaTix
{
    public enum FileModeEnum
    {
        Standard,

        MultiFile,

        ExtendedMultiFile
    }

    public enum OutputModeEnum
    {
        CurrentMode,

        VoltageMode
    }

    public enum RepeatModeEnum
    {
        ContinuousMode,

        TriggerSettingsMode
    }

    public enum DurationUnitEnum
    {
        /// <summary>
        /// Code that reads the Description gets µs for this member rather than its name us.
        /// </summary>
        [Description("µs")]
        us,

        ms,

        s
    }

    public enum AmplitudeVoltageUnitEnum
    {
        mV,

        V
    }

    public enum AmplitudeCurrentUnitEnum
    {
        nA,

        [Description("µA")]
        uA,

        mA
    }

    public enum DigoutOffOnEnum
    {
        Off,

        On
    }

    public enum PulseFormEnum
    {
        Rectangular,

        Ramp,

        Sine
    }

    public enum ChannelTypeEnum
    {
        Channel,

        Sync
    }
}
