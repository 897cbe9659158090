/*
 * Event arguments carrying the single MessageBoxResult, fixed at construction.
 */
using System;
using System.Windows;

namespace PritaNix.Controls.Dialogs.BeldaTor.Interfaces;

public class MessageBoxResultArgs : EventArgs
{
	public MessageBoxResult Result { get; }

	public MessageBoxResultArgs(MessageBoxResult result)
	{
		this.Result = result;
	}
}
