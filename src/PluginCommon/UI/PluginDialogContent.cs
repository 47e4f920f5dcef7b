/*
 * Dialog content whose view model is its DataContext; any other DataContext type reads as null.
 */
using System.Windows.Controls;

namespace PluginCommon.UI
{
    public abstract class PluginDialogContent : UserControl
    {
        public PluginDialogViewModel ViewModel
        {
            get => DataContext as PluginDialogViewModel;
            set => DataContext = value;
        }
    }
}
