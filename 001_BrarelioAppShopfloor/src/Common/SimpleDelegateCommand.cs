/*
 * ICommand that passes each Execute parameter to the supplied delegate and reports every call as
 * executable.
 */
using System;
using System.Windows.Input;

namespace Brarelio.App.Shopfloor.Common
{
    public class SimpleDelegateCommand : ICommand
    {
        readonly Action<object> _Execute;

        public SimpleDelegateCommand(Action<object> execute)
        {
            _Execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Execute.Invoke(parameter);
        }

        #pragma warning disable 67
        public event EventHandler CanExecuteChanged;
    }
}
