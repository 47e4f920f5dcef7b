using System;

namespace PluginCommon.UI
{
    /// <summary>
    /// Requests that a view model makes of the window displaying it
    /// </summary>
    public interface IRequestWindowOperation
    {
        /// <summary>
        /// Requests that the window close with the given result
        /// </summary>
        event Action<PluginDialogResult> RequestClose;

        /// <summary>
        /// Requests that the window move to the foreground
        /// </summary>
        event Action RequestForeground;
    }
}
