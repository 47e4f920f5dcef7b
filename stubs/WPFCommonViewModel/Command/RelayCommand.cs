// Stand-in for WPFCommonViewModel's RelayCommand: a command that runs the given action, always executable.
using System;
using System.Windows.Input;

namespace WPFCommonViewModel.Command
{
    /// <summary>
    /// A command that runs an action when executed
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
