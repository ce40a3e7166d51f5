namespace PeltaTix
{
    internal static class Constants
    {
        public const string FileFilter = "Stimulus files (*.stm3)|*.stm3|All files (*.*)|*.*";

        public const string ImportFilter = "ASCII files (*.txt;*.dat;*.asc)|*.txt;*.dat;*.asc|All files (*.*)|*.*";

        public const string BatchFilter = "Batch lists (*.bat3)|*.bat3|All files (*.*)|*.*";

        public const string Mf2Filter = "Multifile lists (*.mf2)|*.mf2|All files (*.*)|*.*";

        /// <summary>
        /// Background of cells and tabs whose amplitude exceeds what the connected device can put
        /// out.
        /// </summary>
        public static readonly Color OverdriveColor = Color.FromArgb(255, 160, 122);
    }
}
