namespace PeltaTix
{
    /// <summary>
    /// A combo box entry: the object it stands for and the text shown. The property names are
    /// the ValueMember and DisplayMember that EnumEditor binds.
    /// </summary>
    internal class ComboBoxItem
    {
        public ComboBoxItem(object key, string description)
        {
            Key = key;
            this.description = description;
        }

        public object Key { get; }

        public string description { get; }

        public override string ToString()
        {
            return description;
        }
    }
}
