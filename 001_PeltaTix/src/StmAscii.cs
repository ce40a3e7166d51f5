/*
 * Converts the stimulus patterns held by a StmFileData to and from a tab-separated text format.
 * Export writes two header lines, three "name:\tvalue" parameter lines, then one block per channel
 * and per sync output, each with a column header and one line per pulse segment. Import fills an
 * ImportSettings object built on the same StmFileData, then shows it as a dialog, and only OK
 * applies the data. A file without both recognised header lines is reread from the start as plain
 * data rows for one channel. lineNumber and error are shared by all parsing steps so that
 * ErrorMessage can report where reading stopped.
 */
using System.Globalization;

namespace PeltaTix
{
    #region StmAscii

    internal class StmAscii
    {
        internal StmAscii(StmFileData stmFileData)
        {
            importSettings = new ImportSettings(stmFileData);
            this.stmFileData = stmFileData;
        }

        /// <summary>
        /// Receives every value parsed during import and applies it to stmFileData when the user
        /// confirms.
        /// </summary>
        private readonly ImportSettings importSettings;
        private readonly StmFileData stmFileData;

        private const char CommentChar = '#';
        private const string Channel = "channel";
        /// <summary>
        /// Counts every physical line read, including blank and comment lines, because
        /// NextNonCommentLine increments it per ReadLine; -1 means "no position" for ErrorMessage.
        /// </summary>
        private int lineNumber;

        /// <summary>
        /// Import accepts either entry of header1 and header2, but Export always writes the second
        /// one.
        /// </summary>
        private readonly string[] header1 =
            ["Example Devices MC_Stimulus",
                    "Example Devices MC_Stimulus II"];

        private readonly string[] header2 =
            ["ASCII import Version 1.00",
                    "ASCII import Version 1.10"];

        /// <summary>
        /// Order matters: index i is the bit 1 &lt;&lt; i in ReadParameters and the case number in
        /// Export and ReadParameter.
        /// </summary>
        private readonly string[] parameters =
            ["channels",
                    "output mode",
                    "format"];

        /// <summary>
        /// With lineNumber 12 and error "Invalid Channel number" this gives "Line: 12: Invalid
        /// Channel number"; with lineNumber -1 only the error text is returned.
        /// </summary>
        internal string ErrorMessage => (lineNumber < 0 ? string.Empty : "Line: " + lineNumber.ToString() + ": ") + error;

        #region Export

        internal void Export(string filename)
        {
            using var sw = new StreamWriter(filename);

            //
            // Headers
            //
            sw.WriteLine(header1[1]);
            sw.WriteLine(header2[1]);
            sw.WriteLine();

            //
            // Parameters
            //
            for (var index = 0; index < parameters.Length; index++)
            {
                // With eight channel entries the first line becomes "channels:\t8".
                var line = parameters[index] + ":\t";

                switch (index)
                {
                    case 0:
                        line += stmFileData.ChannelData.Length.ToString();
                        break;
                    case 1:
                        {
                            // The enum name is lowercased and cut before its last "mode", so
                            // VoltageMode becomes "voltage"; ReadParameter matches that back with
                            // a case-insensitive prefix test.
                            var outputMode = stmFileData.OutputMode.ToString().ToLower();
                            line += outputMode[..outputMode.LastIndexOf("mode", StringComparison.Ordinal)];
                        }
                        break;
                    case 2:
                        // Import subtracts one from this value, so the written 5 is read back as
                        // DataFormat 4.
                        line += "5";
                        break;
                }
                sw.WriteLine(line);
            }

            //
            // Channels
            //
            var channel = 1;
            foreach (var channelOrSyncoutData in stmFileData.ChannelData)
                ExportChannel(sw, channel++, channelOrSyncoutData);

            foreach (var channelOrSyncoutData in stmFileData.SyncoutData)
                ExportChannel(sw, channel++, channelOrSyncoutData);
        }

        /// <summary>
        /// Writes one channel block; a segment is written only when its duration is greater than
        /// zero.
        /// </summary>
        private void ExportChannel(StreamWriter sw, int channel, ChannelOrSyncoutData channelOrSyncoutData)
        {
            sw.WriteLine();
            sw.WriteLine("channel: " + channel.ToString());
            sw.WriteLine("pulse\tvalue\tvalue\ttime");

            foreach (var patternRow in channelOrSyncoutData.PatternRows)
            {
                switch (patternRow.PulseForm)
                {
                    case PulseFormEnum.Rectangular:
                        // Each amplitude and duration pair of a rectangular row becomes its own
                        // line, with the first value fixed at 0.
                        for (var i = 0; i < patternRow.Amplitude.Length; i++)
                        {
                            const int pulseForm = (int)PulseFormEnum.Rectangular;
                            var ampltude1 = 0;
                            var ampltude2 = patternRow.AmplitudeInnAuV(i);
                            var duration = patternRow.DurationInus(i);
                            if (duration > 0)
                                ExportLine(sw, pulseForm, ampltude1, ampltude2, duration);
                        }
                        break;
                    // A ramp row is written as one line going from amplitude 0 to amplitude 1 over
                    // the duration of segment 0.
                    case PulseFormEnum.Ramp:
                        {
                            const int pulseForm = (int)PulseFormEnum.Ramp;
                            var ampltude1 = patternRow.AmplitudeInnAuV(0);
                            var ampltude2 = patternRow.AmplitudeInnAuV(1);
                            var duration = patternRow.DurationInus(0);
                            if (duration > 0)
                                ExportLine(sw, pulseForm, ampltude1, ampltude2, duration);
                        }
                        break;
                    case PulseFormEnum.Sine:
                        {
                            const int pulseForm = (int)PulseFormEnum.Sine;
                            const int ampltude1 = 0;
                            var ampltude2 = patternRow.AmplitudeInnAuV(0);
                            var duration = patternRow.DurationInus(0);
                            if (duration > 0)
                                ExportLine(sw, pulseForm, ampltude1, ampltude2, duration);
                        }
                        break;
                }
            }
        }

        private void ExportLine(StreamWriter sw, int pulseForm, int ampltude1, int ampltude2, long duration)
        {
            // Amplitudes are divided by 1000 and printed with three decimals in the invariant
            // culture, so 1500 becomes "1.500" on any locale; the pulse form is written as its
            // integer enum value.
            sw.WriteLine(pulseForm.ToString() + "\t" +
                         ((decimal)ampltude1 / 1000).ToString("0.000", CultureInfo.InvariantCulture) + "\t" +
                         ((decimal)ampltude2 / 1000).ToString("0.000", CultureInfo.InvariantCulture) + "\t" +
                         duration.ToString());
        }

        #endregion

        #region Import

        internal bool Import(string filename)
        {
            // Reset for each import so error positions refer to this file.
            lineNumber = 0;
            using var reader = new StreamReader(filename);
            return Parse(reader);
        }

        private bool Parse(StreamReader sr)
        {
            // Read File
            if (!(ParseHeader(sr) ? ReadDatawithHeader(sr) : ReadDataWithoutHeader(sr)))
                return false;

            // Let the User select the import settings
            if (importSettings.ShowDialog() == DialogResult.OK)
            {
                importSettings.Import();
                return true;
            }

            // Setting -1 removes the "Line:" prefix, because a cancelled dialog has no file
            // position.
            lineNumber = -1;
            error = "Import Canceled";
            return false;
        }

        private bool ReadDatawithHeader(StreamReader sr)
        {
            return ReadParameters(sr) && ReadData(sr);
        }

        private bool ReadDataWithoutHeader(StreamReader sr)
        {
            // StreamReader reads ahead into its own buffer, so the buffer must be discarded as
            // well as the base stream rewound, or stale characters would be returned.
            sr.DiscardBufferedData();
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            lineNumber = 0;
            // All rows of a header-less file go to the single channel added here, and their length
            // is not checked.
            importSettings.AddChannel(-1);

            while (true)
            {
                var st = NextNonCommentLine(sr);
                if (st == null)
                    break;

                if (!ParseDataRow(st, false))
                    return false;
            }
            
            return true;
        }

        private bool ParseHeader(StreamReader sr)
        {
            // The lines must match exactly after trimming, in order, skipping blank and comment
            // lines; if the first fails the second is not read.
            importSettings.ValidHeaderFound = Checkheaderline(sr, header1) && Checkheaderline(sr, header2);
            return importSettings.ValidHeaderFound;
        }

        private bool Checkheaderline(StreamReader sr, string[] allowedPattern)
        {
            var st = NextNonCommentLine(sr);
            return st != null && allowedPattern.Contains(st);
        }

        private bool ReadParameters(StreamReader sr)
        {
            var headerFlags = 0;
            int mask;

            // Reading stops once all three bits are set (7), so the next line belongs to ReadData,
            // or at the first line that is not a recognised parameter, and that line is consumed.
            // A repeated parameter only sets its bit again.
            while ((mask = ReadParameter(sr)) > 0)
            {
                headerFlags |= mask;
                if (headerFlags == ((1 << parameters.Length) - 1))
                    return true;
            }

            error = string.Empty;
            // If only "channels" was read (flags 1), this produces "'output mode' 'format'
            // Parameter(s) missing".
            for (var i = 0; i < parameters.Length; i++)
                if ((headerFlags & (1 << i)) == 0)
                    error = error + "'" + parameters[i] + "' ";

            error += "Parameter(s) missing";
            return false;
        }

        private int ReadParameter(StreamReader sr)
        {
            var st = NextNonCommentLine(sr);
            if (st == null)
                return 0;

            // "channels:\t8" splits into "channels" and "\t8"; the name must match exactly, while
            // int.TryParse accepts the surrounding whitespace and leaves 0 when parsing fails.
            var param = st.Split([':'], StringSplitOptions.RemoveEmptyEntries);
            if (param.Length < 2)
                return 0;

            int parameterIndex;
            switch (parameterIndex = Array.IndexOf(parameters, param[0]))
            {
                case 0 :    // channels    
                    int.TryParse(param[1], out var channels);
                    importSettings.NumChannels = channels;
                    return 1 << parameterIndex;

                case 1:     // output mode
                    // The first enum value whose name starts with the given text is chosen; if
                    // none matches, 0 is returned, which ends parameter reading.
                    foreach (OutputModeEnum outputMode in Enum.GetValues(typeof(OutputModeEnum)))
                    {
                        if (outputMode.ToString().StartsWith(param[1].Trim(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            importSettings.OutputMode = outputMode;
                            return 1 << parameterIndex;
                        }
                    }
                    break;

                case 2: // format id
                    int.TryParse(param[1], out var format);
                    // The file value is one-based: "5" is stored as 4, and an unparseable value as
                    // -1.
                    importSettings.DataFormat = format - 1;
                    return 1 << parameterIndex;
            }

            return 0;
        }

        private bool ReadData(StreamReader sr)
        {
            var channelLine = false;
            while (NextNonCommentLine(sr) is { } st)
            {
                // Any line containing "channel" starts a new channel; the line after it must be
                // the column header, and every other line is a data row checked for length.
                if (st.Contains(Channel))
                {
                    if (!ParseChannelNumber(st))
                        return false;

                    channelLine = true;
                }
                else if (channelLine)
                {
                    channelLine = false;
                    if (!ParseFormatHeader(st))
                        return false;
                }
                else
                {
                    if (!ParseDataRow(st, true))
                        return false;
                }
            }

            return true;
        }

        private string error;

        private bool ParseChannelNumber(string row)
        {
            // From "channel: 3" the token at index 1 is "3", which is stored as zero-based index
            // 2. A line with no token after the keyword is an error.
            var param = row.Split([':', ' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            if (param.Length < 2)
            {
                error = "Invalid Channel number";
                return false;
            }
            int.TryParse(param[1], out var channelNum);
            importSettings.AddChannel(channelNum - 1);
            return true;
        }

        private bool ParseFormatHeader(string row)
        {
            // A null separator array splits on any whitespace.
            var headerPattern = row.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return importSettings.CheckHeaderRow(headerPattern, out error);
        }

        private bool ParseDataRow(string row, bool checkLength)
        {
            var tokens = row.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // lineNumber is that of the row just read, so ImportSettings can place its error at
            // that row.
            return importSettings.AddDataFileLine(lineNumber, tokens, checkLength, out error);
        }

        /// <summary>
        /// Returns the next trimmed line that is neither empty nor starts with '#', or null at end
        /// of file.
        /// </summary>
        private string NextNonCommentLine(StreamReader sr)
        {
            string st;

            while ((st = sr.ReadLine()) != null)
            {
                lineNumber++;
                st = st.Trim();
                if (!String.IsNullOrEmpty(st) && !st.StartsWith(CommentChar))
                    break;
            }

            return st;
        }
        #endregion
    }
    #endregion
}
