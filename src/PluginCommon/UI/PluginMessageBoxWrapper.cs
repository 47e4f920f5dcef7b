/*
 * Shows a modal message box and returns the result of the button that closed it. Off the UI thread
 * it re-invokes itself synchronously through the application dispatcher, so the calling thread
 * blocks until the dialog closes.
 */
using System;
using System.Windows;
using PluginCommon.DataTypes;

namespace PluginCommon.UI
{
    public static class PluginMessageBoxWrapper
    {
        public static PluginDialogResult ShowModal(IntPtr owner, string title, string header, string message, MessageBoxImageType image, string primaryButtonText, string secondaryButtonText = null, string thirdButtonText = null, string hyperlinkUrl = null)
        {
            if (!Application.Current.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() =>
                     ShowModal(owner, title, header, message, image, primaryButtonText, secondaryButtonText, thirdButtonText, hyperlinkUrl));
            }

            return PluginDialog.ShowPluginDialog(new MessageBoxContent(new MessageBoxViewModel(title, header, message, image, primaryButtonText, secondaryButtonText, thirdButtonText, hyperlinkUrl)), owner);
        }
    }
}
