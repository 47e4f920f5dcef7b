/*
 * Loads the message box layout, then assigns the given view model as DataContext through the
 * inherited ViewModel property.
 */
using System.Windows;
using PluginCommon.DataTypes;

namespace PluginCommon.UI
{
    /// <summary>
    /// Interaction logic for MessageBoxContent.xaml
    /// </summary>
    internal partial class MessageBoxContent : PluginDialogContent
    {
        public MessageBoxContent(MessageBoxViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }
    }
}
