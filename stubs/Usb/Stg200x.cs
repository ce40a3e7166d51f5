// Stand-in for the vendor's USB device library (Branelor.Usb): no device can be had here, so the
// library simulates its devices. This file holds the STG connection: ranges, modes, memory
// segments, trigger setup, data download, start and stop, and the status poll.
namespace Branelor.Usb
{
    /// <summary>
    /// A connection to an STG. While connected, the status is polled about every 100 ms from the
    /// connection's own thread, and Stg200xPollStatusEvent is raised when it has changed (and once
    /// after connecting).
    /// </summary>
    public class CStg200xDownloadNet : CBranelorUsbNet
    {
        private volatile object session;

        public event OnStg200xPollStatus Stg200xPollStatusEvent;

        public List<int> GetVoltageRangeListInMicroVolt(uint channel) => OnChannel(channel, (s, c) => s.VoltageRanges.ToList());

        public List<int> GetCurrentRangeListInNanoAmp(uint channel) => OnChannel(channel, (s, c) => s.CurrentRanges.ToList());

        public int GetVoltageRangeInMicroVolt(uint channel) => OnChannel(channel, (s, c) => s.VoltageRanges[s.VoltageRangeIndex[c]]);

        public int GetCurrentRangeInNanoAmp(uint channel) => OnChannel(channel, (s, c) => s.CurrentRanges[s.CurrentRangeIndex[c]]);

        public int GetVoltageResolutionInMicroVolt(uint channel) => OnChannel(channel, (s, c) => s.VoltageResolution(c));

        public int GetCurrentResolutionInPicoAmp(uint channel) => OnChannel(channel, (s, c) => s.CurrentResolutionPicoAmp(c));

        public void SetVoltageRangeSelectedIndex(uint channel, uint index) => OnChannel(channel, (s, c) => s.VoltageRangeIndex[c] = RangeIndex(s.VoltageRanges, index));

        public void SetCurrentRangeSelectedIndex(uint channel, uint index) => OnChannel(channel, (s, c) => s.CurrentRangeIndex[c] = RangeIndex(s.CurrentRanges, index));

        public bool GetOutputIsUnipolar(uint channel) => OnChannel(channel, (s, c) => s.Unipolar);

        public uint GetTimeResolutionInNanoSeconds() => Stg(s => s.TimeResolutionNs);

        public int GetDACResolution() => Stg(s => s.DacBits);

        public uint GetNumberOfAnalogChannels() => Stg(s => (uint)s.AnalogChannels);

        public uint GetNumberOfSyncoutChannels() => Stg(s => (uint)s.SyncOutputChannels);

        public uint GetNumberOfTriggerInputs() => Stg(s => (uint)s.TriggerInputs);

        public bool HasFilterAmp() => Stg(s => s.HasFilterAmp);

        public bool LegacyHasOutputMap() => Stg(s => s.LegacyOutputMap);

        public bool HasDigitalPort() => Stg(s => s.HasDigitalPort);

        public bool GetCanDisableCalibration(uint channel) => OnChannel(channel, (s, c) => s.CanDisableCalibration);

        public void SetVoltageMode(uint channel) => OnChannel(channel, (s, c) => s.ChannelMode[c] = SimulatedChannelMode.Voltage);

        public void SetCurrentMode(uint channel) => OnChannel(channel, (s, c) => s.ChannelMode[c] = SimulatedChannelMode.Current);

        /// <summary>
        /// Switches a channel to the filter amplifier's measurement input.
        /// </summary>
        public void SetMeasurementMode(uint channel) => OnChannel(channel, (s, c) => s.ChannelMode[c] = Supported(s.HasFilterAmp, SimulatedChannelMode.Measurement));

        public void SetAutocalibrationDisabled(uint channel, bool disabled) => OnChannel(channel, (s, c) => s.AutocalibrationDisabled[c] = Supported(s.CanDisableCalibration, disabled));

        public void SetFAAmplification(Stg3008FilterAmpAmplificationEnumNet gain) => Stg(s => s.FilterAmpGain = Supported(s.HasFilterAmp, gain));

        public void SetupRetriggerMode(RetriggerActionEnumNet sameSegment, RetriggerActionEnumNet otherSegment) => Stg(s =>
        {
            s.RetriggerSameSegment = sameSegment;
            s.RetriggerOtherSegment = otherSegment;
            return 0;
        });

        public bool GetDarkmode() => Stg(s => Supported(s.HasDarkMode, s.Darkmode));

        public void SetDarkmode(bool on) => Stg(s => s.Darkmode = Supported(s.HasDarkMode, on));

        public void ResetOvercurrent() => Stg(s => s.Overcurrent = false);

        /// <summary>
        /// The memory in bytes that SegmentDefine shares out; each downloaded point takes 8.
        /// </summary>
        public uint GetTotalMemory() => Stg(s => s.TotalMemory);

        /// <summary>
        /// Shares the memory into segments of the given sizes in bytes, clearing all data and
        /// stopping all triggers.
        /// </summary>
        public void SegmentDefine(uint[] segmentSizes) => Stg(s =>
        {
            s.DefineSegments(segmentSizes);
            return 0;
        });

        /// <summary>
        /// Selects the segment that downloads go to and triggers play from.
        /// </summary>
        public void SegmentSelect(uint segment, Stg200xSegmentFlagsEnumNet flags) => Stg(s =>
        {
            s.SelectSegment(segment, flags);
            return 0;
        });

        public void EnableMultiFileMode(Stg200xMultiFileSubmodeEnumNet submode) => Stg(s => s.MultiFileMode = submode);

        public void DisableMultiFileMode() => Stg(s => s.MultiFileMode = null);

        /// <summary>
        /// Sets, from firstTrigger on, each trigger's channel mask, sync output mask and repeat
        /// count (0 = until stopped). Entries beyond the device's trigger inputs are ignored.
        /// </summary>
        public void SetupTrigger(uint firstTrigger, uint[] channelmap, uint[] syncoutmap, uint[] repeat) => Stg(s =>
        {
            for (uint i = 0; i < channelmap.Length && firstTrigger + i < s.TriggerInputs; i++)
            {
                s.TriggerChannelMap[firstTrigger + i] = channelmap[i];
                s.TriggerSyncoutMap[firstTrigger + i] = syncoutmap[i];
                s.TriggerRepeat[firstTrigger + i] = repeat[i];
            }
            return 0;
        });

        /// <summary>
        /// Downloads one analog channel into the selected segment, replacing its data: amplitudes
        /// in µV (voltage mode) or nA (current mode), durations in µs, one per point.
        /// </summary>
        public void SendChannelData(uint channel, int[] amplitude, ulong[] duration) => Stg(s =>
        {
            s.Store(s.Segments[(int)s.SelectedSegment].Channels, channel, s.AnalogChannels, amplitude, duration);
            return 0;
        });

        /// <summary>
        /// Downloads one sync output into the selected segment, replacing its data: states (0 = off,
        /// 1 = on), durations in µs, one per point.
        /// </summary>
        public void SendSyncData(uint syncOut, uint[] digitalState, ulong[] duration) => Stg(s =>
        {
            s.Store(s.Segments[(int)s.SelectedSegment].SyncOutputs, syncOut, s.SyncOutputChannels, digitalState?.Select(d => (int)d).ToArray(), duration);
            return 0;
        });

        /// <summary>
        /// Starts the triggers whose bits are set (bit n = trigger n).
        /// </summary>
        public void SendStart(uint triggerMask) => Stg(s =>
        {
            s.Start(triggerMask);
            return 0;
        });

        public void SendStop(uint triggerMask) => Stg(s =>
        {
            s.Stop(triggerMask);
            return 0;
        });

        internal override bool Accepts(SimulatedDevice found) => found is SimulatedStg;

        internal override void Connected(SimulatedDevice found)
        {
            var current = session = new object();
            var thread = new Thread(() => Poll(current)) { IsBackground = true, Name = "Stg200x poll" };
            thread.Start();
        }

        /// <summary>
        /// Raises the poll event until this connection ends or another one starts.
        /// </summary>
        private void Poll(object current)
        {
            string last = null;
            while (true)
            {
                Thread.Sleep(100);
                StgStatusNet status;
                int[] segments = null;
                try
                {
                    if (current != session || !IsConnected())
                    {
                        return;
                    }
                    status = Stg(s => s.Status(out segments));
                }
                catch (CUsbExceptionNet)
                {
                    return;
                }
                var now = string.Join(",", status.TiggerStatus) + "," + status.OvercurrentStatus + "," + string.Join(",", segments);
                if (now == last)
                {
                    continue;
                }
                last = now;
                try
                {
                    Stg200xPollStatusEvent?.Invoke(0, status, segments);
                }
                catch (Exception exception)
                {
                    // A failing handler must not end the process from this thread.
                    Console.Error.WriteLine(exception);
                }
            }
        }

        private T Stg<T>(Func<SimulatedStg, T> function) => Query(d => function((SimulatedStg)d));

        private T OnChannel<T>(uint channel, Func<SimulatedStg, int, T> function) =>
            Stg(s => channel < s.AnalogChannels ? function(s, (int)channel) : throw new CUsbExceptionNet(Status_InvalidParameter));

        private static int RangeIndex(int[] ranges, uint index) =>
            index < ranges.Length ? (int)index : throw new CUsbExceptionNet(Status_InvalidParameter);

        private static T Supported<T>(bool supported, T value) =>
            supported ? value : throw new CUsbExceptionNet(Status_NotSupported);
    }
}
