namespace PluginCommon.UI
{
    /// <summary>
    /// The view model of a TitleAndDescriptionControl
    /// </summary>
    public interface ITitleAndDescriptionViewModel
    {
        string Title { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Upper limit on the length of Description, in characters.
        /// </summary>
        int MaxDescriptionChars { get; }

        IPluginContext PluginContext { get; }
    }
}
