/*RelayCommand gør det muligt for ViewModelen kun at indeholde logik, og hverken Views eller core kode.
 I Execute() modtager den parameteren der sendes til den.*/
using System;
using System.Windows.Input;

namespace Shared.ViewModels
{
    /// <summary>
    /// Wraps two delegates so a view model can expose a command without view or core code. Execute
    /// and CanExecute call them directly, so both must be non-null.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private Predicate<object> canExecute;
        private Action<object> execute;
        /// <summary>
        /// RelayCommand konstruktøren med delegates
        /// </summary>
        /// <param name="canExecute">Parameter der tjekker om commanden kan udføres.</param>
        /// <param name="execute">Eksekverer commanden</param>
        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        /// <summary>
        ///  Tjekker om commanden må udføres
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) => canExecute(parameter);

        public event EventHandler CanExecuteChanged;

        /// <summary>
        ///  Eksekverer commanden
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter) => execute(parameter);
    }
}
