using System;
using System.Windows.Input;

namespace COM.Model
{
    /// <summary>
    /// A command that runs one action with the command parameter; it can always run.
    /// </summary>
    public class UserCommand : ICommand
    {
        private readonly Action<object> execute;

        public UserCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
