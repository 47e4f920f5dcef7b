using System;

namespace PluginCommon.Utils
{
    /// <summary>
    /// A helper for making web requests, disposed when no longer needed
    /// </summary>
    public interface IRequestHelper : IDisposable
    {
    }
}
