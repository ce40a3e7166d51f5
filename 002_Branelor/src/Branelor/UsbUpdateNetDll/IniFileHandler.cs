/*
 * Reads INI text into an in-memory map from section name to a NameValueCollection of keys, serves
 * typed reads and writes against that map, and writes it back out as INI text. Loading happens
 * once, inside a constructor. The whole text is read, one regex collapses comment and blank lines
 * away, and a second regex sorts each remaining line into a section header or a key=value pair.
 * Typed getters and setters go through TypeDescriptor converters or ToString, and Save serialises
 * the same map to a file or stream. Next to the handler sit a firmware entry record and a
 * dictionary of such entries that counts the ones marked to show.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;

using Branelor.Usb;

namespace Branelor.UsbUpdateNetDll
{
    /// <summary>
    /// Plain record of public fields for one firmware destination. The flags start false, except
    /// show, which starts true. The status and destination code start at the values set below
    /// rather than at their type defaults.
    /// </summary>
    public class FirmwareCodeEntry
    {
        public string destinationname;
        public string nice_destinationname;
        public uint version;
        public string filename;
        public uint fileversion;
        /// <summary>
        /// Starts as -1 converted to the enum type, so a fresh entry does not carry the enum's zero
        /// member.
        /// </summary>
        public CFirmwareDestinationNet destinationcode = unchecked((CFirmwareDestinationNet)(-1));
        public uint versionstatus = uint.MaxValue;
        public Boolean filevalid = false;
        public Boolean updateneeded = false;
        public Boolean overwrite_updateneeded = false;
        public Boolean show = true;
    }

    /// <summary>
    /// Entries are keyed by destination code, so each code holds one entry. Adding a second entry
    /// with Add throws, while the indexer replaces the existing one.
    /// </summary>
    public class FirmwareCodeListDictionary : Dictionary<CFirmwareDestinationNet, FirmwareCodeEntry>
    {
        public int ShowCount
        {
            // Walks every entry on each read and counts those whose show flag is true, so the
            // result follows later changes to the flags; an empty dictionary gives 0.
            get
            {
                int count = 0;
                foreach (var fw in this)
                    if (fw.Value.show)
                        ++count;
                return count;
            }
        }
    }

    /// <summary>
    /// Provides methods for reading and writing ini files.
    /// </summary>
    public class IniFileHandler
    {
        // Data
        private Dictionary<string, NameValueCollection> data;
        /// <summary>
        /// Target of the parameterless Save; it stays null when the handler is built from a stream,
        /// which makes Save() throw.
        /// </summary>
        private string currentFileName;

        /// <summary>
        /// Every constructor shown passes false, so section lookups ignore case: "[Main]" and
        /// "[main]" share one collection.
        /// </summary>
        public bool IsSectionNameCaseSensitive { get; private set; }
        public bool WriteWithBlanks { get; set; }

        /// <summary>
        /// Collapses every run of comment lines and blank lines, with their line breaks, into one
        /// "\n", so the later split sees only content lines. A comment is a line starting with ';'
        /// and is removed only when a line break follows it; a ';' inside a value is kept.
        /// </summary>
        private readonly Regex regRemoveEmptyAndCommentLines = new Regex(@"(^\s*;.*\r?\n)+|\r?\n(\s*\r?\n)*", RegexOptions.Multiline | RegexOptions.Compiled);
        /// <summary>
        /// Matches one line that has already been split out, and the layout spaces here are not
        /// part of the pattern. A header is '[' name ']' with optional blanks around it, and "[]"
        /// gives an empty name. Any other line with '=' is a pair: the key is everything before the
        /// first '=', and the value is the rest after the blanks. For example, "  port = 8080 "
        /// gives key "port " (trimmed later) and value "8080 ". The header branch is tried first,
        /// so "[a=b]" is a header, and lines matching neither branch are ignored.
        /// </summary>
        private readonly Regex regParseIniData =
          new Regex(@"
                (?<IsSection>
                    ^\s*\[(?<SectionName>[^\]]+)?\]\s*$
                )
                |
                (?<IsKeyValue>
                    ^\s*(?<Key>[^=]+)\s*\=\s*(?<Value>.*)$
                )", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Construction
        public IniFileHandler() // Empty instance
        {
            // No file name is kept, so the parameterless Save throws; use an overload that takes a
            // file name or a stream.
            InitializeIniFileHandler(false);
            currentFileName = string.Empty;
            IsSectionNameCaseSensitive = false;
            WriteWithBlanks = false;
        }

        /// <summary>
        /// Reads the file as UTF-8 if it exists. A missing file leaves the map empty but keeps the
        /// name, so a later Save() creates the file.
        /// </summary>
        public IniFileHandler(string fileName)
            : this(fileName, Encoding.UTF8)
        {
        }

        private IniFileHandler(string fileName, Encoding encoding)
        {
            InitializeIniFileHandler(false);
            currentFileName = fileName;
            if (File.Exists(fileName))
            {
                // Opened without sharing, so no other handle can open the file while it is being
                // read.
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    ReadIniData(stream, encoding);
                }
            }
        }

        private void InitializeIniFileHandler(bool caseSensitive)
        {
            IsSectionNameCaseSensitive = caseSensitive;
            WriteWithBlanks = false;
            // Sections are compared ordinally when case-sensitive and by invariant culture
            // ignoring case otherwise. This comparer governs AddSection, HasSection, the indexer
            // and the loader alike.
            if (caseSensitive) data = new Dictionary<string, NameValueCollection>(); // object for Sections and KeyValue pairs
            else data = new Dictionary<string, NameValueCollection>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the stream as UTF-8 to its end. The StreamReader used for this closes the stream
        /// afterwards, so the caller cannot reuse it.
        /// </summary>
        public IniFileHandler(Stream stream)
            : this(stream, Encoding.UTF8)
        {
        }

        private IniFileHandler(Stream stream, Encoding encoding)
        {
            InitializeIniFileHandler(false);
            if (stream == null || stream == Stream.Null) throw new ArgumentNullException("stream");
            if (encoding == null) throw new ArgumentNullException("encoding");

            ReadIniData(stream, encoding);
        }

        #region Properties and methods

        /// <summary>
        /// Creates an empty section on first access instead of returning null, so this[s][k] never
        /// throws on a missing section. The catch is that merely reading an unknown section adds it
        /// to the map, and Save then writes its header.
        /// </summary>
        public NameValueCollection this[string section]
        {
            get
            {
                if (!data.ContainsKey(section))
                {
                    data.Add(section, new NameValueCollection());
                }
                return data[section];
            }
        }

        //
        // Return Section keys array
        public string[] SectionNames
        {
            get
            {
                // Make a new array, so that the dictionary's key collection 
                // can't be changed
                var names = new string[data.Count];
                data.Keys.CopyTo(names, 0);
                return names;
            }
        }

        //
        // Return array names of all keys via Section         
        public string[] KeyNames(string section)
        {
            // New array not to change NameValueCollection
            return this[section].AllKeys;
        }
        
        #region Get methods

        /// <summary>
        /// Returns defaultValue when the section or key is missing, when the stored text is empty,
        /// or when conversion fails. The typed Get wrappers below call this with T inferred from
        /// their default argument.
        /// </summary>
        public T GetValue<T>(string section, string key, T defaultValue)
        {
            return (T)GetValue(section, key, defaultValue, typeof(T));
        }

        /// <summary>
        /// Gets a string from the .ini file. Returns defaultValue if the specified string doesn't exist.
        /// </summary>
        /// <param name="section">the section name</param>
        /// <param name="key">the name of the string within the specified section</param>
        /// <param name="defaultValue">default value of the string to retrieve</param>
        /// <returns>The string in string format with the specified name within the specified section</returns>
        public string GetString(string section, string key, string defaultValue) { return GetValue(section, key, defaultValue); }
        /// <summary>
        /// GetBool and GetBoolean make the same call. The bool converter accepts "true" and "false"
        /// in any letter case, while a value like "1" fails conversion and yields the default.
        /// </summary>
        public bool GetBool(string section, string key, bool defaultValue) { return GetValue(section, key, defaultValue); }
        public bool GetBoolean(string section, string key, bool defaultValue) { return GetValue(section, key, defaultValue); }
        public byte GetByte(string section, string key, byte defaultValue) { return GetValue(section, key, defaultValue); }
        public sbyte GetSByte(string section, string key, sbyte defaultValue) { return GetValue(section, key, defaultValue); }
        public short GetShort(string section, string key, short defaultValue) { return GetValue(section, key, defaultValue); }
        public ushort GetUShort(string section, string key, ushort defaultValue) { return GetValue(section, key, defaultValue); }
        public int GetInt(string section, string key, int defaultValue) { return GetValue(section, key, defaultValue); }
        public uint GetUInt(string section, string key, uint defaultValue) { return GetValue(section, key, defaultValue); }
        public long GetLong(string section, string key, long defaultValue) { return GetValue(section, key, defaultValue); }
        public ulong GetULong(string section, string key, ulong defaultValue) { return GetValue(section, key, defaultValue); }
        public double GetDouble(string section, string key, double defaultValue) { return GetValue(section, key, defaultValue); }
        public decimal GetDecimal(string section, string key, decimal defaultValue) { return GetValue(section, key, defaultValue); }
        /// <summary>
        /// Dates are parsed by the DateTime converter with the current culture, so stored dates
        /// must be in a format that culture reads.
        /// </summary>
        public DateTime GetDateTime(string section, string key, DateTime defaultValue) { return GetValue(section, key, defaultValue); }

        #endregion

        #region Set methods

        /// <summary>
        /// A null value is stored as an empty string, which the getters and HasKey treat as absent
        /// and Save omits. Otherwise the instance's TypeConverter produces the text, falling back
        /// to ToString when it cannot convert to string.
        /// </summary>
        public void SetValue(string section, string key, object value)
        {
            if (value == null)
            {
                this[section][key] = string.Empty;
                return;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(value);
            Debug.Assert(converter != null);
            if (!converter.CanConvertTo(typeof(string))) 
                this[section][key] = value.ToString();
            else
                this[section][key] = (string)converter.ConvertTo(value, typeof(string));            
        }

        /// <summary>
        /// The typed setters store plain ToString output, formatted by the current culture, and
        /// create the section if needed. Thanks to GetDouble's separator retry, "13,5" written
        /// under one culture still reads back as 13.5 where ',' is rejected.
        /// </summary>
        public void SetBool(string section, string key, bool value) { SetValueToString(section, key, value); }
        public void SetByte(string section, string key, byte value) { SetValueToString(section, key, value); }
        public void SetsByte(string section, string key, sbyte value) { SetValueToString(section, key, value); }
        public void SetShort(string section, string key, short value) { SetValueToString(section, key, value); }
        public void SetInt(string section, string key, int value) { SetValueToString(section, key, value); }
        public void SetLong(string section, string key, long value) { SetValueToString(section, key, value); }
        public void SetUShort(string section, string key, ushort value) { SetValueToString(section, key, value); }
        public void SetUInt(string section, string key, uint value) { SetValueToString(section, key, value); }
        public void SetULong(string section, string key, ulong value) { SetValueToString(section, key, value); }
        public void SetDouble(string section, string key, double value) { SetValueToString(section, key, value); }
        public void SetDecimal(string section, string key, decimal value) { SetValueToString(section, key, value); }
        public void SetDateTime(string section, string key, DateTime value) { SetValueToString(section, key, value); }

        #endregion

        /// <summary>
        /// Returns false without changing anything when the name already exists under the section
        /// comparer, so "Main" after "main" is refused in the default mode.
        /// </summary>
        public bool AddSection(string section)
        {
            if (data.ContainsKey(section)) return false;
            data.Add(section, new NameValueCollection());
            return true;
        }

        public bool HasSection(string section)
        {
            return data.ContainsKey(section);
        }

        /// <summary>
        /// True only when the section exists and the key has a non-empty value, so a key set to
        /// null through SetValue counts as missing. Unlike the indexer, this never creates the
        /// section.
        /// </summary>
        public bool HasKey(string section, string key)
        {
            return data.ContainsKey(section) && !string.IsNullOrEmpty(data[section][key]);
        }

        /// <summary>
        /// Writes UTF-8 without a byte order mark to the file name given at construction.
        /// </summary>
        public void Save()
        {
            if (!string.IsNullOrEmpty(currentFileName)) Save(currentFileName, new UTF8Encoding(false));
            else throw new FileNotFoundException("Filename is null or empty");
        }

        public void Save(string fileName)
        {
            Save(fileName, new UTF8Encoding(false));
        }

        public void Save(string fileName, Encoding encoding)
        {
            // Creates missing parent folders; FileMode.Create then truncates any existing file, so
            // content not held in the map is lost.
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                Save(stream, encoding);
            }
        }

        public void Save(Stream stream)
        {
            Save(stream, new UTF8Encoding(false));
        }

        /// <summary>
        /// Writes each section in the map's enumeration order, followed by its keys, and skips keys
        /// or values that are null or empty. Disposing the writer also closes the stream.
        /// </summary>
        public void Save(Stream stream, Encoding encoding)
        {
            if (stream == null || stream == Stream.Null) throw new ArgumentNullException("stream");
            if (encoding == null) throw new ArgumentNullException("encoding");

            using (var writer = new StreamWriter(stream, encoding))
            {
                bool first = true;
                foreach (var sectionPair in data)
                {
                    // A section with an empty name is written without a header when it comes
                    // first, so its keys appear as bare lines; after another section it gets the
                    // empty header "[]", which reads back as the same section.
                    if (!string.IsNullOrEmpty(sectionPair.Key) || !first)
                        writer.WriteLine("[{0}]", sectionPair.Key);
                    first = false;

                    NameValueCollection keyPairs = sectionPair.Value;
                    foreach (string key in keyPairs.Keys)
                    {
                        if (string.IsNullOrEmpty(key)) continue;
                        // A key read more than once holds all its values, and the
                        // NameValueCollection indexer returns them joined by commas. So "a=1"
                        // appearing twice is saved as the single line "a=1,1".
                        string value = keyPairs[key];
                        if (string.IsNullOrEmpty(value)) continue;
                        // The blanks around '=' are removed again on reading: the key is trimmed
                        // and the value's leading blanks are skipped.
                        if (WriteWithBlanks) writer.WriteLine("{0} = {1}", key, value);
                        else writer.WriteLine("{0}={1}", key, value);
                    }
                }
                writer.Flush();
            }
        }
        #endregion

        // Retries the conversion with the other decimal separator ("13.5" <-> "13,5")
        private static object GetDoubleValueFromStringInCaseOfError(object defaultValue, TypeConverter conv, string v)
        {
            // Only one direction is tried. A string with both separators has its dots replaced, so
            // "1,234.5" becomes "1,234,5", and a string with neither returns the default straight
            // away.
            string v2;
            if(v.Contains(".")) v2 = v.Replace(".", ",");
            else if(v.Contains(",")) v2= v.Replace(",", ".");
            else return defaultValue;
            // A second failure also falls back to the default, so no conversion error escapes.
            try { return conv.ConvertFrom(v2); }
            catch { return defaultValue; }
        }

        private void ReadIniData(Stream stream, Encoding encoding)
        {
            if (stream == null || encoding == null) return;
            // Keys that come before the first header go into the section with the empty name.
            string currentSection = string.Empty;  // SectionName
            string content;

            // The whole text is read first because the comment regex works across line breaks.
            using (var reader = new StreamReader(stream, encoding))
            {   content = reader.ReadToEnd();  }

            // The following regex patterns were created by RegexHero

            //remove empty and comment lines
            
            content = regRemoveEmptyAndCommentLines.Replace(content, "\n");
            // The replacement can leave "\n\n" where a run of comments follows a content line;
            // RemoveEmptyEntries drops the empty piece between them.
            string[] iniLines = content.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string iniLine in iniLines)
            {
                Match m = regParseIniData.Match(iniLine);
                if (m.Success)
                {
                    if (m.Groups["IsSection"].Length > 0)
                    {                        
                        string sectionName = m.Groups["SectionName"].Value;
                        // A repeated header, or one differing only in case, reuses the existing
                        // collection, so the keys of both parts merge.
                        if (currentSection != sectionName)
                        {
                            //We are in a new section.
                            currentSection = sectionName;
                            if (!data.ContainsKey(sectionName))
                            {
                                data.Add(sectionName, new NameValueCollection());
                            }
                        }
                    }
                    else if (m.Groups["IsKeyValue"].Length > 0)
                    {                        
                        // Needed for keys before any header, whose empty-named section is not
                        // created up front.
                        if (!data.ContainsKey(currentSection)) data.Add(currentSection, new NameValueCollection());
                        // Add keeps earlier values of the same key, so duplicate lines accumulate
                        // rather than overwrite.
                        data[currentSection].Add(m.Groups["Key"].Value.Trim(), m.Groups["Value"].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning through the NameValueCollection indexer replaces every earlier value of the
        /// key, unlike the loader's Add.
        /// </summary>
        private void SetValueToString(string section, string key, object value)
        {
            if (!data.ContainsKey(section)) data.Add(section, new NameValueCollection());
            data[section][key] = value.ToString();
        }
        
        private object GetValue(string section, string key, object defaultValue, Type t)
        {
            // Lookups here never create a section, unlike the indexer.
            if (!data.ContainsKey(section)) return defaultValue;
            string s = data[section][key];
            if (string.IsNullOrEmpty(s)) return defaultValue;

            // The converter is chosen by the requested type, not by the stored text, and
            // ConvertFrom parses with the current culture.
            var converter = TypeDescriptor.GetConverter(t);
            Debug.Assert(converter != null);
            if (!converter.CanConvertFrom(typeof(string))) return defaultValue;

            try { return converter.ConvertFrom(s); }
            catch (Exception) {
                // Only double gets the separator retry; decimal and every other type return the
                // default on any failure.
                return (t == typeof(double)) ?
                    GetDoubleValueFromStringInCaseOfError(defaultValue, converter, s)
                    : defaultValue;                        
            }                        
        }
    }
}
