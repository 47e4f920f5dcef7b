using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WPFCommonViewModel.Command;
using WPFCommonViewModel.ViewModel;

namespace PluginCommon.UI
{
    /// <summary>
    /// A view model for a simple plugin dialog hosting arbitrary content between icon and button regions 
    /// </summary>
    public abstract class PluginDialogViewModel : ViewModelBase, IRequestWindowOperation
    {
        /// <summary>
        /// Raise this event to request that the containing plugin dialog close with the given result.
        /// </summary>
        public event Action<PluginDialogResult> RequestClose;

        /// <summary>
        /// Raise this event to request that the containing plugin dialog attempt to move to the foreground
        /// </summary>
        public event Action RequestForeground;

        /// <summary>
        /// The plugin's icon source
        /// </summary>
        private ImageSource _logoImageSource;

        /// <summary>
        /// What the window's title bar should read
        /// </summary>
        public string WindowTitle { get; set; }

        /// <summary>
        /// An image to be displayed in the upper corner if provided
        /// </summary>
        public ImageSource LogoImageSource
        {
            // The image is built on first read and cached. A null or empty resource returns null
            // without caching, so GetLogoResource is called again on every read.
            get
            {
                if (_logoImageSource == null)
                {
                    var logoResourceString = GetLogoResource();
                    if (string.IsNullOrEmpty(logoResourceString))
                    {
                        return null;
                    }

                    // The resource string is converted the same way a XAML image path would be.
                    _logoImageSource = (ImageSource)new ImageSourceConverter().ConvertFrom(logoResourceString);
                }

                return _logoImageSource;
            }
        }

        /// <summary>
        /// The width of the content within the dialog
        /// </summary>
        public virtual double ContentWidth => 350;

        /// <summary>
        /// The relative path to the dialog's logo resource
        /// </summary>
        /// <returns>The relative path, or null for no logo</returns>
        protected virtual string GetLogoResource()
        {
            return null;
        }

        /// <summary>
        /// Request that the dialog close with the given result
        /// </summary>
        /// <param name="dialogResult">The result of the dialog, for example confirm or cancel</param>
        protected virtual void RequestCloseDialog(PluginDialogResult dialogResult)
        {
            // With no subscriber, such as content not hosted in a PluginDialog, the request is
            // dropped.
            RequestClose?.Invoke(dialogResult);
        }
        
        /// <summary>
        /// Request that the dialog attempt to move to the foreground
        /// </summary>
        protected virtual void RequestForegroundChange()
        {
            // With no subscriber the request is dropped.
            RequestForeground?.Invoke();
        }

        /// <summary>
        /// The selection of buttons to be displayed
        /// </summary>
        public List<PluginButtonViewModel> Buttons { get; } = new List<PluginButtonViewModel>();

        /// <summary>
        /// Buttons to be displayed on the left side of the dialog bottom row
        /// </summary>
        public List<PluginButtonViewModel> LeftButtons { get; } = new List<PluginButtonViewModel>();

        /// <summary>
        /// Controls the margins of the content within the dialog
        /// </summary>
        public virtual Thickness ContentMargin { get; } = new Thickness(40, 0, 40, 0);
    }
}
