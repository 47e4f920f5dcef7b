namespace PluginCommon.UI
{
    /// <summary>
    /// The context the host program hands the plugin
    /// </summary>
    public interface IPluginContext
    {
        /// <summary>
        /// The host product's name, as shown to the user
        /// </summary>
        string GetProductDisplayName();
    }
}
