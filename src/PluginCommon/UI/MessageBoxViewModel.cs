/*
 * Builds the view model behind a message box dialog from its texts, an image and up to three
 * optional button labels. Each non-empty label adds a button whose command asks the hosting dialog
 * to close with the matching result, and only the first is primary. A non-empty URL turns on a
 * hyperlink that opens it through Process.Start.
 */
using System.Windows;
using PluginCommon.DataTypes;
using WPFCommonViewModel.Command;

namespace PluginCommon.UI
{
    internal sealed class MessageBoxViewModel : PluginDialogViewModel
    {
        public MessageBoxViewModel(string title, string header, string message, MessageBoxImageType messageImage, string primaryButtonText, string secondaryButtonText = null, string thirdButtonText = null, string hyperlinkUrl = null)
        {
            WindowTitle = title;
            Header = header;
            Message = message;
            ImageSource = messageImage;

            // Buttons are appended in order. A skipped empty label does not renumber later ones,
            // so the third button still reports ThirdButtonPressed.
            if (!string.IsNullOrEmpty(primaryButtonText))
            {
                Buttons.Add(new PluginButtonViewModel(primaryButtonText, true,
                    new RelayCommand(() => RequestCloseDialog(PluginDialogResult.FirstButtonPressed))));
            }

            if (!string.IsNullOrEmpty(secondaryButtonText))
            {
                Buttons.Add(new PluginButtonViewModel(secondaryButtonText, false,
                    new RelayCommand(() => RequestCloseDialog(PluginDialogResult.SecondButtonPressed))));
            }

            if (!string.IsNullOrEmpty(thirdButtonText))
            {
                Buttons.Add(new PluginButtonViewModel(thirdButtonText, false,
                    new RelayCommand(() => RequestCloseDialog(PluginDialogResult.ThirdButtonPressed))));
            }

            // Without a URL, ShowHyperlink stays false and LaunchHyperlinkCommand stays null.
            if (!string.IsNullOrEmpty(hyperlinkUrl))
            {
                ShowHyperlink = true;
                HyperlinkUrl = hyperlinkUrl;
                LaunchHyperlinkCommand = new RelayCommand(() => System.Diagnostics.Process.Start(HyperlinkUrl));
            }
        }

        /// <summary>
        /// Replaces the base margin of 40 on left and right with 10.
        /// </summary>
        public override Thickness ContentMargin { get; } = new Thickness(10, 0, 10, 0);

        public MessageBoxImageType ImageSource { get; }

        public string Header { get; }

        public string  Message { get; }

        public bool ShowHyperlink { get; }

        public string HyperlinkUrl { get; }

        public RelayCommand LaunchHyperlinkCommand { get; }
    }
}
