namespace PeltaTix
{
    /// <summary>
    /// Maps the values of an enum to the radio buttons that choose them.
    /// </summary>
    internal class RadioButtonDict<T>
    {
        private readonly Dictionary<T, RadioButton> radioButtons;

        public RadioButtonDict(Dictionary<T, RadioButton> radioButtons)
        {
            this.radioButtons = radioButtons;
        }

        /// <summary>
        /// Checks the button of the value. A value with no button leaves every button unchecked.
        /// </summary>
        public void RadiobuttonSetChecked(T value)
        {
            foreach (var pair in radioButtons)
                pair.Value.Checked = EqualityComparer<T>.Default.Equals(pair.Key, value);
        }

        /// <summary>
        /// The value of the checked button, or the default value when none is checked.
        /// </summary>
        public T GetCheckedIndex()
        {
            foreach (var pair in radioButtons)
                if (pair.Value.Checked)
                    return pair.Key;

            return default;
        }
    }
}
