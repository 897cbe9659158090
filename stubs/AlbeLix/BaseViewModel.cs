// Stand-in for AlbeLix.ViewModels.BaseViewModel from the outside AlbeLix library, which no
// registry serves. Only the members this project calls.
using System.Collections.Generic;
using System.ComponentModel;

namespace AlbeLix.ViewModels;

public class BaseViewModel : INotifyPropertyChanged
{
	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Sets the field and raises PropertyChanged when the value differs; returns whether it changed.
	/// </summary>
	protected bool SetProperty<T>(ref T field, T value, string propertyName)
	{
		if (EqualityComparer<T>.Default.Equals(field, value))
		{
			return false;
		}
		field = value;
		this.InvokePropertyChanged(propertyName);
		return true;
	}

	protected void InvokePropertyChanged(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
