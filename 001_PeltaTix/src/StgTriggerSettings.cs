using System;
using System.Collections;
using System.Linq;
using Branelor.Usb;

namespace PeltaTix;

/// <summary>
/// Holds trigger settings.
/// </summary>
public class StgTriggerSettings
{
    /// <summary>
    /// The trigger map to channels.
    /// </summary>
    public uint[] Channelmap;

    /// <summary>
    /// The trigger map to synchronisation out.
    /// </summary>
    public uint[] Syncoutmap;

    /// <summary>
    /// The repeat count.
    /// </summary>
    public uint[] Repeat;

    /// <summary>
    /// Initialises a new instance with default values.
    /// </summary>
    public StgTriggerSettings()
    {
        // Eight triggers, each with one 32-bit mask for channels and one for sync outputs.
        Channelmap = new uint[8];
        Syncoutmap = new uint[8];
        Repeat = new uint[8];

        for (var i = 0; i < 8; i++)
        {
            Channelmap[i] = 0;
            Syncoutmap[i] = 0;
            // Every trigger repeats once by default.
            Repeat[i] = 1;
        }

        // Only trigger 0 drives anything by default: its mask 0xff sets bits 0 to 7.
        Channelmap[0] = 0xff;
        Syncoutmap[0] = 0xff;
    }

    private uint GetUIntFromBitArray(BitArray bitArray)
    {
        // CopyTo into a single int holds at most 32 bits; a longer array would not fit.
        if (bitArray.Length > 32)
        {
            throw new ArgumentException("Argument length shall be at most 32 bits.");
        }

        var array = new int[1];
        bitArray.CopyTo(array, 0);
        // The cast keeps the bit pattern, so bit 31 set gives a large uint rather than a negative
        // value.
        return (uint)array[0];
    }

    private BitArray GetBitArrayFromUInt(uint value) => new(new[] { (int)value });

    /// <summary>
    /// Reads a channel-to-trigger mapping.
    /// </summary>
    /// <param name="trigger">Trigger index.</param>
    /// <param name="channel">Channel index.</param>
    /// <returns>Mapping state.</returns>
    public bool GetChannelmap(int trigger, int channel) =>
        GetBitArrayFromUInt(Channelmap[trigger])[channel];

    /// <summary>
    /// Writes a channel-to-trigger mapping.
    /// </summary>
    /// <param name="trigger">Trigger index.</param>
    /// <param name="channel">Channel index.</param>
    /// <param name="value">Mapping state.</param>
    public void SetChannelmap(int trigger, int channel, bool value)
    {
        // The uint is round-tripped through a 32-bit array, so channel must be 0 to 31 or the
        // indexer throws.
        var array = GetBitArrayFromUInt(Channelmap[trigger]);
        array[channel] = value;
        Channelmap[trigger] = GetUIntFromBitArray(array);
    }

    /// <summary>
    /// Reads a sync-out mapping.
    /// </summary>
    /// <param name="trigger">Trigger index.</param>
    /// <param name="channel">Channel index.</param>
    /// <returns>Mapping state.</returns>
    public bool GetSyncoutmap(int trigger, int channel) =>
        GetBitArrayFromUInt(Syncoutmap[trigger])[channel];

    /// <summary>
    /// Writes a sync-out mapping.
    /// </summary>
    /// <param name="trigger">Trigger index.</param>
    /// <param name="channel">Channel index.</param>
    /// <param name="value">Mapping state.</param>
    public void SetSyncoutmap(int trigger, int channel, bool value)
    {
        var array = GetBitArrayFromUInt(Syncoutmap[trigger]);
        array[channel] = value;
        Syncoutmap[trigger] = GetUIntFromBitArray(array);
    }

    /// <summary>
    /// Applies trigger settings to the device.
    /// </summary>
    /// <param name="device">Stimulus device.</param>
    /// <param name="repeatMode">Repeat mode selection.</param>
    public void SendToDevice(CStg200xDownloadNet device, RepeatModeEnum repeatMode)
    {
        // With no connection the settings are kept but nothing is sent.
        if (!device.IsConnected())
        {
            return;
        }

        // Outside trigger settings mode a zero repeat count is sent for every trigger instead of
        // the stored counts.
        var repeat = repeatMode == RepeatModeEnum.TriggerSettingsMode
            ? Repeat.ToArray()
            : Enumerable.Repeat(0u, Repeat.Length).ToArray();

        device.SetupTrigger(0, Channelmap, Syncoutmap, repeat);
    }
}
