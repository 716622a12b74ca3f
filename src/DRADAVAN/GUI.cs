using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Helpers for the dialogs' controls.
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// Selects the item whose text equals theText; a null or unknown text leaves the selection
        /// as it is.
        /// </summary>
        public static void SelectComboBoxItem(ref ComboBox theComboBox, string theText)
        {
            int aIndex = theComboBox.FindStringExact(theText);
            if (aIndex >= 0) theComboBox.SelectedIndex = aIndex;
        }
    }
}
