/*
 * An ICommand that runs the delegate given at construction with the command parameter.
 */
using System;
using System.Windows.Input;

namespace Brarelio.Common.App.Login.Common
{
    public class SimpleDelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public SimpleDelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Always true and CanExecuteChanged is never raised, so controls bound to this command
            // stay enabled.
            return true;
        }

        public void Execute(object parameter)
        {
            _execute.Invoke(parameter);
        }
    }
}
