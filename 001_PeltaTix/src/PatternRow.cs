using Newtonsoft.Json;

namespace PeltaTix
{
    /// <summary>
    /// One row of a channel's pattern: a pulse form over up to three phases, each an amplitude and
    /// a duration in the units the grid shows, and the repeat counts of the row and its group.
    /// </summary>
    public class PatternRow
    {
        // Device units per unit index: µV per mV and V, nA per nA, µA and mA, µs per µs, ms and s.
        private static readonly decimal[] VoltageUnitFactors = [1000m, 1000000m];
        private static readonly decimal[] CurrentUnitFactors = [1m, 1000m, 1000000m];
        private static readonly decimal[] DurationUnitFactors = [1m, 1000m, 1000000m];

        public PatternRow(ChannelOrSyncoutData channelOrSyncoutData)
        {
            ChannelOrSyncoutData = channelOrSyncoutData;
        }

        /// <summary>
        /// Rectangular plays all three phases, Ramp goes from amplitude 0 to amplitude 1 over
        /// duration 0, Sine plays one period of amplitude 0 over duration 0.
        /// </summary>
        public PulseFormEnum PulseForm;

        /// <summary>
        /// In the unit AmplitudeUnit names; on a sync output the state, 0 (off) or 1 (on).
        /// </summary>
        public decimal[] Amplitude = new decimal[3];

        /// <summary>
        /// An AmplitudeVoltageUnitEnum in voltage mode, an AmplitudeCurrentUnitEnum in current mode.
        /// </summary>
        public int[] AmplitudeUnit = new int[3];

        public decimal[] Duration = new decimal[3];
        public DurationUnitEnum[] DurationUnit = new DurationUnitEnum[3];

        /// <summary>
        /// How often the row is played; 0 plays it once, as 1 does.
        /// </summary>
        public int RowRepeat;

        /// <summary>
        /// -1 on every row of a group but its last, which holds how often the group is played
        /// (0 plays it once, as 1 does).
        /// </summary>
        public int GroupRepeat;

        /// <summary>
        /// Marks the row AutoSync keeps at the top of a channel to delay it by the pre time.
        /// </summary>
        public bool AutoSyncPreTime;

        [JsonIgnore]
        public ChannelOrSyncoutData ChannelOrSyncoutData;

        private bool IsSync => ChannelOrSyncoutData?.ChannelType == ChannelTypeEnum.Sync;

        private OutputModeEnum OutputMode => ChannelOrSyncoutData?.OutputMode ?? Form1.UserSettings.OutputMode;

        /// <summary>
        /// The amplitude in nA (current mode) or µV (voltage mode); the state on a sync output.
        /// </summary>
        public int AmplitudeInnAuV(int index)
        {
            return ClampToInt(AmplitudeIn(index, OutputMode));
        }

        /// <summary>
        /// Stores a value in nA or µV in the largest unit that shows it with at most one decimal;
        /// a sync output stores it as off (0) or on (1).
        /// </summary>
        public void SetAmplitudeInnAuV(int index, decimal value, OutputModeEnum outputMode)
        {
            if (IsSync)
            {
                Amplitude[index] = value != 0 ? 1 : 0;
                return;
            }

            (Amplitude[index], AmplitudeUnit[index]) = InLargestUnit(value, outputMode == OutputModeEnum.VoltageMode ? VoltageUnitFactors : CurrentUnitFactors);
        }

        public long DurationInus(int index)
        {
            var us = decimal.Round(Duration[index] * DurationUnitFactors[(int)DurationUnit[index]]);
            return (long)Math.Max(long.MinValue, Math.Min(long.MaxValue, us));
        }

        public void SetDurationInus(int index, decimal us)
        {
            (Duration[index], var unit) = InLargestUnit(us, DurationUnitFactors);
            DurationUnit[index] = (DurationUnitEnum)unit;
        }

        public bool IsEmpty()
        {
            return Amplitude.All(a => a == 0) && Duration.All(d => d == 0) && RowRepeat == 0 && GroupRepeat == 0;
        }

        public PatternRow Clone()
        {
            return Clone(ChannelOrSyncoutData);
        }

        public PatternRow Clone(ChannelOrSyncoutData owner)
        {
            return new PatternRow(owner)
            {
                PulseForm = PulseForm,
                Amplitude = (decimal[])Amplitude.Clone(),
                AmplitudeUnit = (int[])AmplitudeUnit.Clone(),
                Duration = (decimal[])Duration.Clone(),
                DurationUnit = (DurationUnitEnum[])DurationUnit.Clone(),
                RowRepeat = RowRepeat,
                GroupRepeat = GroupRepeat,
                AutoSyncPreTime = AutoSyncPreTime
            };
        }

        /// <summary>
        /// The amplitude in the device units of the given mode, unrounded.
        /// </summary>
        internal decimal AmplitudeIn(int index, OutputModeEnum outputMode)
        {
            if (IsSync)
                return Amplitude[index];

            var factors = outputMode == OutputModeEnum.VoltageMode ? VoltageUnitFactors : CurrentUnitFactors;
            var unit = Math.Max(0, Math.Min(factors.Length - 1, AmplitudeUnit[index]));
            return Amplitude[index] * factors[unit];
        }

        internal static int ClampToInt(decimal value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, decimal.Round(value)));
        }

        /// <summary>
        /// The largest unit in which the value is at least 1 and has at most one decimal, as the
        /// grid shows it; otherwise the smallest unit. 1500 µV gives 1.5 mV, 2000000 µs 2 s.
        /// </summary>
        private static (decimal Value, int Unit) InLargestUnit(decimal value, decimal[] factors)
        {
            for (var unit = factors.Length - 1; unit > 0; unit--)
            {
                var inUnit = value / factors[unit];
                if (Math.Abs(inUnit) >= 1 && inUnit == decimal.Round(inUnit, 1))
                    return (inUnit, unit);
            }

            return (value / factors[0], 0);
        }
    }
}
