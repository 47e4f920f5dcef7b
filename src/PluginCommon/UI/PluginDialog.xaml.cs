using System;
using System.Windows;
using System.Windows.Interop;

namespace PluginCommon.UI
{
    /// <summary>
    /// A window into which plugin dialogs can be displayed
    /// </summary>
    public partial class PluginDialog : Window
    {
        #region Properties
        
        /// <summary>
        /// The closing result of this dialog
        /// </summary>
        public PluginDialogResult Result
        {
            get; private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="content">The content to display, with its view model</param>
        public PluginDialog(PluginDialogContent content)
        {
            // InitializeComponent must run first because it assigns ContentHost.
            InitializeComponent();
            ViewModel = content.ViewModel;
            ContentHost.Content = content;
            // Result keeps its default value unless a view model raises RequestClose. Closing from
            // the title bar does not set it.
            ViewModel.RequestClose += OnRequestClose;
            ViewModel.RequestForeground += () => Activate();
        }

        #endregion

        #region Private Implementation

        private void OnRequestClose(PluginDialogResult result)
        {
            Result = result;
            Close();
        }
        #endregion

        #region Public API

        /// <summary>
        /// The view model for this dialog
        /// </summary>
        public PluginDialogViewModel ViewModel
        {
            get => DataContext as PluginDialogViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Shows or activates the dialog
        /// </summary>
        /// <param name="content"></param>
        /// <param name="ownerHwnd"></param>
        public static PluginDialogResult ShowPluginDialog(PluginDialogContent content, IntPtr ownerHwnd)
        {
            // A call from another thread is marshalled to the UI thread and blocks until the
            // dialog closes.
            if (!Application.Current.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => ShowPluginDialog(content, ownerHwnd));
            }

            var dialog = new PluginDialog(content);
            // Sets a native owner so the dialog stays above a host window that may not be a WPF
            // window.
            new WindowInteropHelper(dialog).Owner = ownerHwnd;
            dialog.ShowDialog();

            // ShowDialog blocks until the window closes, so Result is final here.
            return dialog.Result;
        }
        #endregion
    }
}
