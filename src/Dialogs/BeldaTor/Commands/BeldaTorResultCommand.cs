using System;
using System.Windows;
using System.Windows.Input;

namespace PritaNix.Controls.Dialogs.BeldaTor.Commands;

public class BeldaTorResultCommand : ICommand
{
	private readonly Action<MessageBoxResult> _execute = null;

	private readonly Predicate<MessageBoxResult> _canExecute = null;

	public event EventHandler CanExecuteChanged
	{
		add
		{
			// Only commands with a predicate listen to CommandManager requeries; without one,
			// CanExecute is always true.
			if (this._canExecute != null)
			{
				CommandManager.RequerySuggested += value;
			}
		}
		remove
		{
			if (this._canExecute != null)
			{
				CommandManager.RequerySuggested -= value;
			}
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BeldaTorResultCommand" /> class.
	/// </summary>
	/// <param name="execute">Closure to be executed on behalf of this command.</param>
	public BeldaTorResultCommand(Action<MessageBoxResult> execute)
		: this(execute, null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BeldaTorResultCommand" /> class.
	/// </summary>
	/// <param name="execute">Closure to be executed on behalf of this command.</param>
	/// <param name="canExecute">Closure that determines if the command executed returned true.</param>
	/// <exception cref="ArgumentNullException"></exception>
	public BeldaTorResultCommand(Action<MessageBoxResult> execute, Predicate<MessageBoxResult> canExecute)
	{
		if (execute == null)
		{
			throw new ArgumentNullException(nameof(execute));
		}
		this._execute = execute;
		this._canExecute = canExecute;
	}

	public bool CanExecute(object parameter)
	{
		// The parameter must be a MessageBoxResult, or the cast throws.
		return this._canExecute == null || this._canExecute((MessageBoxResult)parameter);
	}

	public void Execute(object parameter)
	{
		this._execute((MessageBoxResult)parameter);
	}
}
