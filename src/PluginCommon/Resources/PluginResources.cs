/*
 * Reads localized plugin strings from the PluginResources resource set embedded in this assembly,
 * one property per string.
 */
using System.Resources;

namespace CommonManagedRes
{
    /// <summary>
    /// Accessor of the strings in PluginResources.resx
    /// </summary>
    internal static class PluginResources
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("PluginCommon.Resources.PluginResources", typeof(PluginResources).Assembly);

        /// <summary>
        /// Looks the string up under the property's own name.
        /// </summary>
        internal static string Common_PasteOverMaxCharactersMessage => ResourceManager.GetString(nameof(Common_PasteOverMaxCharactersMessage));
    }
}
