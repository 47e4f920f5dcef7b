using WPFCommonViewModel.Command;

namespace PluginCommon.UI
{
    /// <summary>
    /// Represents a clickable button in the button row at the bottom of a plugin dialog
    /// </summary>
    public sealed class PluginButtonViewModel
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="text">The text within the button</param>
        /// <param name="isPrimary">Whether the button is the primary button on the dialog, which will receive return presses and blue coloring</param>
        /// <param name="buttonCommand">The command to be executed upon button press</param>
        public PluginButtonViewModel(string text, bool isPrimary, RelayCommand buttonCommand)
        {
            // Values are stored as given and are read-only afterwards. The constructor does not
            // enforce a single primary button. Callers decide that, as MessageBoxViewModel does by
            // marking only its first.
            Text = text;
            IsPrimary = isPrimary;
            ButtonCommand = buttonCommand;
        }
        
        /// <summary>
        /// The text within the button
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Whether the button is the primary action button for the dialog.
        /// Only one button will receive this color and setting, and return key presses will toggle it
        /// </summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// The command to be executed upon button press
        /// </summary>
        public RelayCommand ButtonCommand { get; }
    }
}
