/*
 * Holds one complete stimulus setup: output and repeat modes, trigger and retrigger settings,
 * eight channel and eight sync-output pattern sets, and auto-sync and filter-amplifier settings.
 * Change detection compares a hash of the object's Newtonsoft.Json text with the one stored at
 * construction or by UpdateHashCode. Derived patterns are rebuilt in place: cloning copies channel
 * 0 rows to the other channels, and GenerateAutoSync rebuilds a sync output's rows from the
 * nonzero segments of the channels mapped to it. The number of channels in use comes from
 * Form1.UserSettings, not from the array lengths, and the Send methods pass settings to a
 * CStg200xDownloadNet device.
 */
using Branelor.Usb;
using Newtonsoft.Json;

namespace PeltaTix
{
    public class StmFileData
    {
        public StmFileData()
        {
            RepeatMode = Form1.UserSettings.RepeatMode;
            OutputMode = Form1.UserSettings.OutputMode;
            // All 16 entries are created here so no array element is null, and the hash is taken
            // last so a new object does not count as modified.
            for (var i = 0; i < 8; i++)
                ChannelData[i] = new ChannelOrSyncoutData(this, ChannelTypeEnum.Channel, i);
            for (var i = 0; i < 8; i++)
                SyncoutData[i] = new ChannelOrSyncoutData(this, ChannelTypeEnum.Sync, i);
            UpdateHashCode();
        }

        public const int CurrentSerializeVersion = 259;

        public int SerializeVersion = CurrentSerializeVersion;

        public string ProgramVersion;

        public DateTime DateAndTime;

        public string Comment;

        public OutputModeEnum OutputMode;
        public RepeatModeEnum RepeatMode;

        public StgTriggerSettings StgTriggerSettings = new();

        public bool CloneChannels;

        public RetriggerActionEnumNet RetriggerModeSameSegment = RetriggerActionEnumNet.RETRIGGER_ACTION_ADD_TO_SEGMENT;
        public RetriggerActionEnumNet RetriggerModeOtherSegment = RetriggerActionEnumNet.RETRIGGER_ACTION_ADD_TO_SEGMENT;

        public ChannelOrSyncoutData[] ChannelData = new ChannelOrSyncoutData[8];
        public ChannelOrSyncoutData[] SyncoutData = new ChannelOrSyncoutData[8];

        public long AutoSyncPreTime, AutoSyncPostTime;
        public bool[,] AutoSyncMap = new bool[8, 8];

        public Stg3008FilterAmpAmplificationEnumNet FilterAmpGain;
        public bool[] FilterAmpEnableMeasurement = new bool[8];
        public bool DisableAutoCalibration;

        /// <summary>
        /// Internal and therefore not written by JsonConvert, so the stored hash does not feed into
        /// itself.
        /// </summary>
        internal int HashCode;

        /// <summary>
        /// Returns the longest total time of all 16 entries, refreshing each one with
        /// UpdateChannelInfo before reading it.
        /// </summary>
        internal long TotalTime
        {
            get
            {
                long max = 0;
                foreach (var channel in ChannelData)
                {
                    channel.UpdateChannelInfo();

                    if (channel.TotalTime > max)
                        max = channel.TotalTime;
                }

                foreach (var synout in SyncoutData)
                {
                    synout.UpdateChannelInfo();

                    if (synout.TotalTime > max)
                        max = synout.TotalTime;
                }
                return max;
            }
        }
        
        private int CalcHashCode()
        {
            // Any change to a serialized public field changes this text, which IsModified detects
            // by comparing hashes.
            var txt = JsonConvert.SerializeObject(this);
            return txt.GetHashCode();
        }

        internal void UpdateHashCode()
        {
            HashCode = CalcHashCode();
        }

        internal bool IsModified()
        {
            return HashCode != CalcHashCode();
        }

        public bool IsAutoSyncEnabled()
        {
            // Only the AutoSync map counts: cloning makes sync outputs read-only too.
            for (var i=0; i < Form1.UserSettings.SyncOutChannels; i++)
                for (var c = 0; c < Form1.UserSettings.AnalogChannels; c++)
                    if (AutoSyncMap[i, c])
                        return true;

            return false;
        }
        
        /// <summary>
        /// A sync output is read-only when it is mapped to any used analog channel; with cloning
        /// on, every entry except index 0 is read-only.
        /// </summary>
        public bool IsChannelReadonly(ChannelTypeEnum channelType, int channel)
        {
            if (channelType == ChannelTypeEnum.Sync)
            {
                for (var c = 0; c < Form1.UserSettings.AnalogChannels; c++)
                {
                    if (AutoSyncMap[channel, c])
                        return true;
                }
            }

            return channel > 0 && CloneChannels;
        }

        /// <summary>
        /// Returns the earliest start time of a nonzero amplitude across the used analog channels,
        /// or long.MaxValue if none has one; for example, first nonzero points at 300 in channel 0
        /// and 100 in channel 1 give 100. Each channel's scan stops at its first nonzero point.
        /// </summary>
        public long FirstNonZeroAmplitudeInChannels()
        {
            var firstNonZeroAmplitude = long.MaxValue;

            for (var c = 0; c < Form1.UserSettings.AnalogChannels; c++)
            {
                long totalTime = 0;

                foreach (var t in ChannelData[c].MakeDataPointsFromGrid(true))
                {
                    if (t.Amplitude != 0)
                    {
                        if (totalTime >= firstNonZeroAmplitude)
                            break;

                        firstNonZeroAmplitude = totalTime;
                        break;
                    }

                    totalTime += t.Duration;
                }
            }

            return firstNonZeroAmplitude;
        }

        private void ClonePatternRows(ChannelOrSyncoutData source, ChannelOrSyncoutData destination)
        {
            // Clearing first makes the destination a copy of the source instead of an extension of
            // it, and each row is cloned so the channels do not share row objects.
            destination.PatternRows.Clear();
            foreach (var patternRow in source.PatternRows)
                destination.PatternRows.Add(patternRow.Clone());

            destination.UpdateChannelInfo();
        }

        public bool GenerateCloneChannel()
        {
            if (!CloneChannels)
                return false;

            // Channel 0 and sync output 0 are the sources; nothing is copied when CloneChannels is
            // off.
            for (var i = 1; i < Form1.UserSettings.AnalogChannels; i++)
                ClonePatternRows(ChannelData[0], ChannelData[i]);

            for (var i = 1; i < Form1.UserSettings.SyncOutChannels; i++)
                ClonePatternRows(SyncoutData[0], SyncoutData[i]);

            return true;
        }

        public bool GenerateAutoSync(int syncOut)
        {
            var rowsChanged = false;

            var width = FirstNonZeroAmplitudeInChannels();
            for (var i = 0; i < Form1.UserSettings.AnalogChannels; i++)
                rowsChanged |= ChannelData[i].AutoSyncEntry(IsAutoSyncEnabled(), AutoSyncPreTime - width);

            var prePostList = new List<(long, long)>();
            var somethingHasBeenSynced = false;

            for (var c = 0; c < Form1.UserSettings.AnalogChannels; c++)
            {
                if (!AutoSyncMap[syncOut, c])
                    continue;

                somethingHasBeenSynced = true;

                long first = 0;
                long totalTime = 0;
                foreach (var t in ChannelData[c].MakeDataPointsFromGrid(false))
                {
                    totalTime += t.Duration;
                    // Each nonzero segment gives an interval from its start minus AutoSyncPreTime
                    // to its end plus AutoSyncPostTime.
                    if (t.Amplitude != 0)
                        prePostList.Add((first - AutoSyncPreTime, totalTime + AutoSyncPostTime));

                    first = totalTime;
                }
            }

            // If no channel is mapped to this sync output, its existing rows are left unchanged.
            if (!somethingHasBeenSynced)
                return rowsChanged;

            // Sorting by start lets overlapping or touching intervals be merged in one pass:
            // (100,300), (250,500) and (600,700) become (100,500) and (600,700).
            prePostList.Sort();

            var uniqueList = new List<(long, long)>();
            for (var i = 0; i < prePostList.Count; i++)
            {
                var prepost = prePostList[i];

                for (var k = i + 1; k < prePostList.Count; k++)
                {
                    if (prepost.Item2 < prePostList[k].Item1)
                        break;

                    prepost.Item2 = Math.Max(prepost.Item2, prePostList[k].Item2);
                    // Moving i past the merged intervals keeps them from being added again.
                    i = k;
                }
                uniqueList.Add(prepost);
            }

            long now = 0;

            SyncoutData[syncOut].PatternRows.Clear();

            // Each merged interval becomes one row: a low segment covering the gap since the
            // previous interval, then a high segment; (100,500) and (600,700) give rows of low
            // 100, high 400, then low 100, high 100.
            foreach (var prepost in uniqueList)
            {
                var patternRow = new PatternRow(SyncoutData[syncOut]);

                patternRow.SetDurationInus(0, prepost.Item1 - now);
                patternRow.Amplitude[0] = 0;

                patternRow.SetDurationInus(1, prepost.Item2 - prepost.Item1);
                patternRow.Amplitude[1] = 1;

                SyncoutData[syncOut].PatternRows.Add(patternRow);
                now = prepost.Item2;
            }
            SyncoutData[syncOut].UpdateChannelInfo();
            
            // The result reports only changes made by AutoSyncEntry, not the rebuilt sync rows.
            return rowsChanged;
        }

        public void UpdateReference()
        {
            // Points each of the 16 entries back to this object.
            foreach (var channel in ChannelData)
                channel.UpdateReferece(this);

            foreach (var synout in SyncoutData)
                synout.UpdateReferece(this);
        }

        public void SendFilterAmpGain(CStg200xDownloadNet stgDevice)
        {
            if (Form1.UserSettings.HasFilterAmplifier)
                if (stgDevice.IsConnected())
                    stgDevice.SetFAAmplification(FilterAmpGain);
        }

        public void SendRetriggerMode(CStg200xDownloadNet stgDevice)
        {
            if (stgDevice.IsConnected())
                stgDevice.SetupRetriggerMode(RetriggerModeSameSegment, RetriggerModeOtherSegment);
        }

        public void SendAutocalibrationDisabled(CStg200xDownloadNet stgDevice, int channel)
        {
            if (!stgDevice.IsConnected())
                return;

            if (Form1.UserSettings.CanDisableCalibration)
                stgDevice.SetAutocalibrationDisabled((uint)channel, DisableAutoCalibration);
        }

        public void SendChannelMode(CStg200xDownloadNet stgDevice, int channel)
        {
            if (!stgDevice.IsConnected())
                return;

            // Measurement mode takes priority when a filter amplifier is present and enabled for
            // the channel; an output mode other than voltage or current sends nothing.
            if (Form1.UserSettings.HasFilterAmplifier && FilterAmpEnableMeasurement[channel])
                stgDevice.SetMeasurementMode((uint)channel);
            else if (OutputMode == OutputModeEnum.VoltageMode)
                stgDevice.SetVoltageMode((uint)channel);
            else if (OutputMode == OutputModeEnum.CurrentMode)
                stgDevice.SetCurrentMode((uint)channel);
        }

        /// <summary>
        /// The counts come from the caller, and unlike the other Send methods this one does not
        /// check the connection itself.
        /// </summary>
        public void SendChannelData(CStg200xDownloadNet stgDevice, int analogChannels, int syncoutChannels)
        {
            for (var i = 0; i < analogChannels; i++)
                ChannelData[i].SendToDevice(stgDevice, OutputMode);

            for (var i = 0; i < syncoutChannels; i++)
                SyncoutData[i].SendToDevice(stgDevice, OutputMode);
        }

        public bool HasData()
        {
            // Checks all 16 entries, not only the channels in use.
            return ChannelData.Any(channel => channel.HasData()) || SyncoutData.Any(synout => synout.HasData());
        }
    }
}
