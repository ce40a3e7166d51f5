/*
 * Holds per-user settings and persists them as indented JSON through Newtonsoft. The JSON file is
 * named after the executing assembly and sits in a same-named folder under the local application
 * data directory. LoadFromFile falls back to a fresh default instance whenever reading or parsing
 * fails. Device-derived values such as ranges, resolutions, channel counts and capability flags
 * start at built-in defaults. Reset restores those defaults, and ReadFromDevice overwrites them
 * from a connected device. AmplitudeRange and AmplitudeResoltion choose between the voltage and
 * current values according to OutputMode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PeltaTix
{
    public class UserSettings
    {
        // These are the "static" property definitions
        private static readonly string Filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                               Assembly.GetExecutingAssembly().GetName().Name ?? string.Empty);

        /// <summary>
        /// For an assembly named X, the file is X.json inside Filepath.
        /// </summary>
        private static readonly string Filename = $"{Assembly.GetExecutingAssembly().GetName().Name}.json";

        private const         bool DefaultOutputIsUnipolar = false;
        private const         int  DefaultVoltageRangeInMicroVolt = 8000000;
        private const         decimal DefaultVoltageResolutionInMicroVolt = 1000;
        private const         int  DefaultCurrentRangeInNanoAmpere = 1600000;
        /// <summary>
        /// This is decimal because the current resolution is fractional in nanoamperes: 0.2 nA
        /// equals 200 pA, the unit that ReadFromDevice receives.
        /// </summary>
        private const         decimal DefaultCurrentResolutionInNanoAmpere = 0.2m;
        private const         int  DefaultTimeResolutiuonInNanoSeconds = 20000;
        private const         int  DefaultDacResolution = 14;

        public OutputModeEnum OutputMode;
        public RepeatModeEnum RepeatMode;

        public FileModeEnum FileMode;
        /// <summary>
        /// New instances start with 8 and 256 null slots respectively.
        /// </summary>
        public string[]     MultiFileFilename = new string[8];
        public string[]     ExtMfPatternFilename = new string[256];

        public string  SelectedDeviceName;
        public string  SelectedSerialNumber;

        public bool Reconnect;

        public List<string> MruFilenameList;
        public bool         OutputIsUnipolar;

        /// <summary>
        /// Amplitude range of the active output mode (voltage or current).
        /// </summary>
        internal int AmplitudeRange => (OutputMode == OutputModeEnum.VoltageMode) ?
                                       VoltageRangeInMicroVolt :
                                       CurrentRangeInNanoAmpere;

        /// <summary>
        /// The unit follows the mode, µV in voltage mode and nA in current mode, so callers must
        /// know OutputMode to read the number. Both selectors are internal and get-only, so
        /// Newtonsoft does not write them to the JSON.
        /// </summary>
        internal decimal AmplitudeResoltion => (OutputMode == OutputModeEnum.VoltageMode) ?
                                               VoltageResoltionInMicroVolt :
                                               CurrentResoltionInNanoAmpere;

        /// <summary>
        /// Deserialization first runs the constructor and these initializers, then fills in values
        /// from JSON. A key missing from an older file therefore keeps its default.
        /// </summary>
        public int VoltageRangeInMicroVolt = DefaultVoltageRangeInMicroVolt;
        public decimal VoltageResoltionInMicroVolt = DefaultVoltageResolutionInMicroVolt;

        public int CurrentRangeInNanoAmpere = DefaultCurrentRangeInNanoAmpere;
        public decimal CurrentResoltionInNanoAmpere = DefaultCurrentResolutionInNanoAmpere;

        public int TimeResolutionInNanoSeconds = DefaultTimeResolutiuonInNanoSeconds;

        public int DacResolution = DefaultDacResolution;

        public int AnalogChannels = 8;
        public int SyncOutChannels = 8;
        public int TriggerInputs = 8;

        public bool HasFilterAmplifier = true;
        public bool HasOutputMap = true;
        public bool HasDigitalPort = true;

        public bool CanDisableCalibration = true;

        public Rectangle DesktopBounds;
        public int       Splitter1Distance;
        public int       Splitter2Distance;

        /// <summary>
        /// Without these assignments the enums would default to their zero members, ContinuousMode
        /// and CurrentMode.
        /// </summary>
        public UserSettings()
        {
            RepeatMode = RepeatModeEnum.TriggerSettingsMode;
            OutputMode = OutputModeEnum.VoltageMode;

            MruFilenameList = new List<string>();
        }

        /// <summary>
        /// Any exception is swallowed, for example a missing file or directory, unreadable content
        /// or malformed JSON. A file containing just null also deserializes to null. In every such
        /// case the caller gets a default instance instead of an error.
        /// </summary>
        public static UserSettings LoadFromFile()
        {
            UserSettings? tempUserSettings = null;

            try
            {
                using (var fileStream = new StreamReader(Path.Combine(UserSettings.Filepath, Filename)))
                {
                    tempUserSettings = JsonConvert.DeserializeObject<UserSettings>(fileStream.ReadToEnd());
                }
            }
            catch
            {
                // Nothing to do
            }

            return tempUserSettings ?? new UserSettings(); // UserSettings file does not exist or is corrupt
        }

        /// <summary>
        /// CreateDirectory does nothing if the folder exists, and CreateText truncates any existing
        /// file. Unlike loading, failures here propagate to the caller. All public fields are
        /// written, device-derived ones included.
        /// </summary>
        public void Save()
        {
            // Serialize this object
            Directory.CreateDirectory(Filepath);

            using (var sw = File.CreateText(Path.Combine(Filepath, Filename)))
            {
                sw.WriteLine(JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        /// <summary>
        /// Resets the device-derived settings to their built-in defaults.
        /// Mode/file/MRU/position settings are not touched here.
        /// </summary>
        public void Reset()
        {
            OutputIsUnipolar = DefaultOutputIsUnipolar;

            VoltageRangeInMicroVolt = DefaultVoltageRangeInMicroVolt;
            VoltageResoltionInMicroVolt = DefaultVoltageResolutionInMicroVolt;

            CurrentRangeInNanoAmpere = DefaultCurrentRangeInNanoAmpere;
            CurrentResoltionInNanoAmpere = DefaultCurrentResolutionInNanoAmpere;

            TimeResolutionInNanoSeconds = DefaultTimeResolutiuonInNanoSeconds;

            DacResolution = DefaultDacResolution;

            // These counts have no named constants, so these literals must be kept equal to the
            // field initializers.
            AnalogChannels = 8;
            SyncOutChannels = 8;
            TriggerInputs = 8;

            HasFilterAmplifier = true;
            HasOutputMap = true;
            HasDigitalPort = true;

            CanDisableCalibration = true;
        }

        /// <summary>
        /// Overwrites the device-derived settings from the device.
        /// Device/serial selection stays untouched.
        /// </summary>
        public void ReadFromDevice(Branelor.Usb.CStg200xDownloadNet stgDevice)
        {
            // Getters that take an argument are called with 0, so only the values the device
            // reports for that index are stored.
            OutputIsUnipolar = stgDevice.GetOutputIsUnipolar(0);

            VoltageRangeInMicroVolt = stgDevice.GetVoltageRangeInMicroVolt(0);
            VoltageResoltionInMicroVolt = stgDevice.GetVoltageResolutionInMicroVolt(0);

            CurrentRangeInNanoAmpere = stgDevice.GetCurrentRangeInNanoAmp(0);
            // The device reports picoamperes, and dividing by 1000m keeps the fraction in
            // nanoamperes: 200 pA becomes 0.2 nA, the same as the default.
            CurrentResoltionInNanoAmpere = (decimal)stgDevice.GetCurrentResolutionInPicoAmp(0) / 1000m;

            TimeResolutionInNanoSeconds = (int)stgDevice.GetTimeResolutionInNanoSeconds();

            DacResolution = stgDevice.GetDACResolution();

            // The device's counts are cast to int to fit these fields.
            AnalogChannels = (int)stgDevice.GetNumberOfAnalogChannels();
            SyncOutChannels = (int)stgDevice.GetNumberOfSyncoutChannels();
            TriggerInputs = (int)stgDevice.GetNumberOfTriggerInputs();

            HasFilterAmplifier = stgDevice.HasFilterAmp();
            HasOutputMap = stgDevice.LegacyHasOutputMap();
            HasDigitalPort = stgDevice.HasDigitalPort();

            CanDisableCalibration = stgDevice.GetCanDisableCalibration(0);
        }
    }
}
