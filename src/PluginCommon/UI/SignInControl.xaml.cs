/*
 * Code-behind for a sign-in control that only loads its XAML.
 */
using System.Windows.Controls;

namespace PluginCommon.UI
{
    public sealed partial class SignInControl : UserControl
    {
        public SignInControl()
        {
            InitializeComponent();
        }
    }
}
