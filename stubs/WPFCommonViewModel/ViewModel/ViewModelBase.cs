// Stand-in for WPFCommonViewModel's ViewModelBase: the INotifyPropertyChanged base of view models.
using System.ComponentModel;

namespace WPFCommonViewModel.ViewModel
{
    /// <summary>
    /// Base class of view models that notify bindings of property changes
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
