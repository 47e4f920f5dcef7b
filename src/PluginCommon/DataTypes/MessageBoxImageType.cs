namespace PluginCommon.DataTypes
{
    /// <summary>
    /// The icon displayed in a plugin message box
    /// </summary>
    public enum MessageBoxImageType
    {
        /// <summary>
        /// None is 0, so an unset field reads as None.
        /// </summary>
        None,
        Information,
        Warning,
        Error
    }
}
