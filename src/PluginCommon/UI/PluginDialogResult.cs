namespace PluginCommon.UI
{
    /// <summary>
    /// How a plugin dialog was closed
    /// </summary>
    public enum PluginDialogResult
    {
        /// <summary>
        /// None is 0, so an unset result reads as None.
        /// </summary>
        None,
        FirstButtonPressed,
        SecondButtonPressed,
        ThirdButtonPressed
    }
}
