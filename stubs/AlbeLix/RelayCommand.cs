// Stand-in for AlbeLix.Commands.RelayCommand from the outside AlbeLix library, which no registry
// serves. Only the members this project calls.
using System;
using System.Windows.Input;

namespace AlbeLix.Commands;

public class RelayCommand : ICommand
{
	private readonly Action<object> _execute;

	private readonly Predicate<object> _canExecute;

	public event EventHandler CanExecuteChanged
	{
		add => CommandManager.RequerySuggested += value;
		remove => CommandManager.RequerySuggested -= value;
	}

	public RelayCommand(Action<object> execute, Predicate<object> canExecute)
	{
		this._execute = execute ?? throw new ArgumentNullException(nameof(execute));
		this._canExecute = canExecute;
	}

	public bool CanExecute(object parameter)
	{
		return this._canExecute == null || this._canExecute(parameter);
	}

	public void Execute(object parameter)
	{
		this._execute(parameter);
	}
}
