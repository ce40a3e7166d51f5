using Branelor.Usb;
using Newtonsoft.Json;

namespace PeltaTix
{
    /// <summary>
    /// One step of an output: an amplitude held for a duration in µs. The amplitude is in µV
    /// (voltage mode) or nA (current mode), on a sync output the state 0 or 1.
    /// </summary>
    public readonly struct DataPoint
    {
        public DataPoint(decimal amplitude, long duration)
        {
            Amplitude = amplitude;
            Duration = duration;
        }

        public decimal Amplitude { get; }
        public long Duration { get; }
    }

    /// <summary>
    /// The pattern of one analog channel or sync output: its rows and what is derived from them.
    /// </summary>
    public class ChannelOrSyncoutData
    {
        public ChannelOrSyncoutData(StmFileData stmFileData, ChannelTypeEnum channelType, int channelNumber)
        {
            StmFileData = stmFileData;
            ChannelType = channelType;
            ChannelNumber = channelNumber;
            // An empty row to type into.
            PatternRows.Add(new PatternRow(this));
            UpdateChannelInfo();
        }

        public ChannelTypeEnum ChannelType;
        public int ChannelNumber;
        public List<PatternRow> PatternRows = [];

        [JsonIgnore]
        public StmFileData StmFileData;

        /// <summary>
        /// The tab caption, counted from 1.
        /// </summary>
        [JsonIgnore]
        public string Name => (ChannelType == ChannelTypeEnum.Channel ? "Channel " : "Sync ") + (ChannelNumber + 1);

        // Set by UpdateChannelInfo: TotalTime in µs with all repeats, amplitudes in µV or nA.
        [JsonIgnore]
        public long TotalTime { get; private set; }
        [JsonIgnore]
        public decimal MinChannelAmplitude { get; private set; }
        [JsonIgnore]
        public decimal MaxChannelAmplitude { get; private set; }

        [JsonIgnore]
        public decimal MaxAbsAmplitude => Math.Max(Math.Abs(MinChannelAmplitude), Math.Abs(MaxChannelAmplitude));

        internal OutputModeEnum OutputMode => StmFileData?.OutputMode ?? Form1.UserSettings.OutputMode;

        public void UpdateReferece(StmFileData stmFileData)
        {
            StmFileData = stmFileData;
            foreach (var patternRow in PatternRows)
                patternRow.ChannelOrSyncoutData = this;

            UpdateChannelInfo();
        }

        public void UpdateChannelInfo()
        {
            var mode = OutputMode;
            TotalTime = MakeDataPoints(false, mode).Sum(point => point.Duration);

            // The output rests at 0 before and after the pattern, so 0 is always in the range.
            decimal min = 0, max = 0;
            foreach (var patternRow in PatternRows)
            {
                foreach (var amplitude in UsedAmplitudes(patternRow, mode))
                {
                    min = Math.Min(min, amplitude);
                    max = Math.Max(max, amplitude);
                }
            }
            MinChannelAmplitude = min;
            MaxChannelAmplitude = max;
        }

        /// <summary>
        /// The AutoSync pre row and empty rows don't count.
        /// </summary>
        public bool HasData()
        {
            return PatternRows.Any(patternRow => !patternRow.AutoSyncPreTime && !patternRow.IsEmpty());
        }

        /// <summary>
        /// The output as steps, rows and groups repeated. withoutAutoSyncPre leaves out the AutoSync
        /// pre row, so that the time of the first pulse does not depend on it.
        /// </summary>
        public List<DataPoint> MakeDataPointsFromGrid(bool withoutAutoSyncPre)
        {
            return MakeDataPoints(withoutAutoSyncPre, OutputMode);
        }

        /// <summary>
        /// Keeps an "AutoSync Pre" row of preTime µs at the top while AutoSync is enabled and
        /// preTime is positive, and removes it otherwise. Returns whether the rows changed.
        /// </summary>
        public bool AutoSyncEntry(bool enabled, long preTime)
        {
            var hasEntry = PatternRows.Count > 0 && PatternRows[0].AutoSyncPreTime;

            if (!enabled || preTime <= 0)
            {
                if (!hasEntry)
                    return false;

                PatternRows.RemoveAt(0);
                UpdateChannelInfo();
                return true;
            }

            if (hasEntry && PatternRows[0].DurationInus(0) == preTime)
                return false;

            if (!hasEntry)
                PatternRows.Insert(0, new PatternRow(this) { AutoSyncPreTime = true });

            PatternRows[0].SetDurationInus(0, preTime);
            UpdateChannelInfo();
            return true;
        }

        /// <summary>
        /// Multiplies the amplitudes by scalar, keeping their units. Going over to the other mode,
        /// each unit becomes the one of the same factor: mV and µA, V and mA; nA becomes mV.
        /// The channel's current mode is the one its StmFileData still holds.
        /// </summary>
        public void ScaleAmplitude(decimal scalar, OutputModeEnum outputMode)
        {
            if (ChannelType != ChannelTypeEnum.Channel)
                return;

            var fromMode = OutputMode;
            foreach (var patternRow in PatternRows)
            {
                for (var i = 0; i < patternRow.Amplitude.Length; i++)
                {
                    patternRow.Amplitude[i] *= scalar;

                    if (fromMode == outputMode)
                        continue;

                    if (outputMode == OutputModeEnum.CurrentMode)
                        patternRow.AmplitudeUnit[i]++;
                    else if (patternRow.AmplitudeUnit[i] > 0)
                        patternRow.AmplitudeUnit[i]--;
                    else
                        patternRow.Amplitude[i] /= 1000;
                }
            }
        }

        /// <summary>
        /// Downloads the output into the STG's selected segment: a channel as amplitudes in µV or
        /// nA, a sync output as its digital states.
        /// </summary>
        public void SendToDevice(CStg200xDownloadNet device, OutputModeEnum outputMode)
        {
            if (!device.IsConnected())
                return;

            var points = MakeDataPoints(false, outputMode);
            var durations = points.Select(point => (ulong)point.Duration).ToArray();

            if (ChannelType == ChannelTypeEnum.Sync)
                device.SendSyncData((uint)ChannelNumber, points.Select(point => point.Amplitude != 0 ? 1u : 0u).ToArray(), durations);
            else
                device.SendChannelData((uint)ChannelNumber, points.Select(point => PatternRow.ClampToInt(point.Amplitude)).ToArray(), durations);
        }

        private List<DataPoint> MakeDataPoints(bool withoutAutoSyncPre, OutputModeEnum mode)
        {
            var points = new List<DataPoint>();
            var group = new List<DataPoint>();

            foreach (var patternRow in PatternRows)
            {
                if (withoutAutoSyncPre && patternRow.AutoSyncPreTime)
                    continue;

                var rowPoints = RowPoints(patternRow, mode);
                for (var r = 0; r < Math.Max(1, patternRow.RowRepeat); r++)
                    group.AddRange(rowPoints);

                // A group runs up to its first row not marked -1, which holds the group's count.
                if (patternRow.GroupRepeat < 0)
                    continue;

                for (var g = 0; g < Math.Max(1, patternRow.GroupRepeat); g++)
                    points.AddRange(group);

                group.Clear();
            }

            // Rows still marked -1 at the end have lost their last row and play once.
            points.AddRange(group);
            return points;
        }

        /// <summary>
        /// Sync outputs have no pulse form: their rows play as rectangular.
        /// </summary>
        private PulseFormEnum PulseFormOf(PatternRow patternRow)
        {
            return ChannelType == ChannelTypeEnum.Channel ? patternRow.PulseForm : PulseFormEnum.Rectangular;
        }

        /// <summary>
        /// Phases without duration give no point.
        /// </summary>
        private List<DataPoint> RowPoints(PatternRow patternRow, OutputModeEnum mode)
        {
            var points = new List<DataPoint>();

            switch (PulseFormOf(patternRow))
            {
                case PulseFormEnum.Ramp:
                    {
                        var duration = patternRow.DurationInus(0);
                        if (duration <= 0)
                            break;

                        // Steps from the start amplitude to the end one, no finer than the
                        // amplitude resolution.
                        var start = patternRow.AmplitudeIn(0, mode);
                        var end = patternRow.AmplitudeIn(1, mode);
                        var steps = StepDurations(duration, AmplitudeSteps(end - start, mode) + 1);
                        for (var k = 0; k < steps.Count; k++)
                        {
                            var amplitude = steps.Count == 1 ? start : start + (end - start) * k / (steps.Count - 1);
                            points.Add(new DataPoint(amplitude, steps[k]));
                        }
                        break;
                    }
                case PulseFormEnum.Sine:
                    {
                        var duration = patternRow.DurationInus(0);
                        if (duration <= 0)
                            break;

                        // One period starting at 0; a period passes 4 times through the amplitude.
                        var peak = patternRow.AmplitudeIn(0, mode);
                        var steps = StepDurations(duration, peak == 0 ? 1 : Math.Max(4, 4 * AmplitudeSteps(peak, mode)));
                        for (var k = 0; k < steps.Count; k++)
                            points.Add(new DataPoint(peak * (decimal)Math.Sin(2 * Math.PI * k / steps.Count), steps[k]));
                        break;
                    }
                default:
                    for (var i = 0; i < patternRow.Duration.Length; i++)
                    {
                        var duration = patternRow.DurationInus(i);
                        if (duration > 0)
                            points.Add(new DataPoint(patternRow.AmplitudeIn(i, mode), duration));
                    }
                    break;
            }

            return points;
        }

        /// <summary>
        /// The extreme amplitudes a row reaches: a sine reaches its amplitude on both sides.
        /// </summary>
        private IEnumerable<decimal> UsedAmplitudes(PatternRow patternRow, OutputModeEnum mode)
        {
            switch (PulseFormOf(patternRow))
            {
                case PulseFormEnum.Ramp:
                    if (patternRow.DurationInus(0) > 0)
                    {
                        yield return patternRow.AmplitudeIn(0, mode);
                        yield return patternRow.AmplitudeIn(1, mode);
                    }
                    break;
                case PulseFormEnum.Sine:
                    if (patternRow.DurationInus(0) > 0)
                    {
                        yield return patternRow.AmplitudeIn(0, mode);
                        yield return -patternRow.AmplitudeIn(0, mode);
                    }
                    break;
                default:
                    for (var i = 0; i < patternRow.Duration.Length; i++)
                    {
                        if (patternRow.DurationInus(i) > 0)
                            yield return patternRow.AmplitudeIn(i, mode);
                    }
                    break;
            }
        }

        /// <summary>
        /// How many amplitude resolution steps span covers.
        /// </summary>
        private static long AmplitudeSteps(decimal span, OutputModeEnum mode)
        {
            var resolution = mode == OutputModeEnum.VoltageMode
                ? Form1.UserSettings.VoltageResoltionInMicroVolt
                : Form1.UserSettings.CurrentResoltionInNanoAmpere;

            if (resolution <= 0)
                return int.MaxValue;

            return (long)Math.Min(Math.Abs(span) / resolution, int.MaxValue);
        }

        /// <summary>
        /// Splits duration into at most maxSteps steps on the device's time grid; what is left
        /// below one time step goes to the last step, so the steps add up to duration.
        /// </summary>
        private static List<long> StepDurations(long duration, long maxSteps)
        {
            var tick = Math.Max(1L, Form1.UserSettings.TimeResolutionInNanoSeconds / 1000);
            var ticks = duration / tick;
            var count = Math.Max(1, Math.Min(ticks, maxSteps));

            var steps = new List<long>();
            for (long k = 0; k < count; k++)
                steps.Add((ticks * (k + 1) / count - ticks * k / count) * tick);

            steps[steps.Count - 1] += duration - ticks * tick;
            return steps;
        }
    }
}
