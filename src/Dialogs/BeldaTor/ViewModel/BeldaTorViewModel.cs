/*
 * Holds the state a message box view binds to: text, caption, button set, default button, image,
 * custom content and border style. Setters raise change notifications for the computed properties
 * derived from them, such as button visibility, default flags, title bar and border style. Clicks
 * flow through ButtonClickedCommandInternal, which runs optional validation from the custom
 * content and then forwards the result to ButtonClickedCommand, a command supplied from outside,
 * for example by the hosting window. Custom content may also raise its own results through an
 * IBeldaTorResultCommand event. Those results are routed through the same internal path, and the
 * standard buttons are hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using PritaNix.Controls.Dialogs.BeldaTor.Commands;
using PritaNix.Controls.Dialogs.BeldaTor.Enums;
using PritaNix.Controls.Dialogs.BeldaTor.Interfaces;

namespace PritaNix.Controls.Dialogs.BeldaTor.ViewModel;

public class BeldaTorViewModel : BaseViewModel
{
	private Visibility _backgroundRectangleVisibility = Visibility.Visible;

	private MessageBoxButton _buttons = MessageBoxButton.OK;

	/// <summary>
	/// Null means there is no explicit default, so the visible OK or Yes button becomes the
	/// default.
	/// </summary>
	private MessageBoxResult? _defaultResult;

	private BeldaTorImage _image = BeldaTorImage.None;

	private string _text = null;

	private string _caption = null;

	private string _okText = null;

	private string _cancelText = null;

	private string _yesText = null;

	private string _noText = null;

	private bool _isWindowMode = false;

	private bool _enforceTitleBar = false;

	private bool _isCloseButtonVisible = true;

	private UserControl _customMessageBoxContent;

	private Style _customMessageBoxBorderStyle;

	/// <summary>
	/// Taken from the custom content or from its DataContext. While it is non-null, all standard
	/// buttons are hidden and its ButtonClicked event is subscribed.
	/// </summary>
	private IBeldaTorResultCommand _customMessageBoxContentButtonClickCommand;

	/// <summary>
	/// Optional check consulted before each result is forwarded; returning false keeps the message
	/// box open.
	/// </summary>
	private IBeldaTorValidationAtButtonClick _customMessageBoxValidationAtButtonClickInterface;

	/// <summary>
	/// Target of every accepted result. It stays null until assigned from outside, and while it is
	/// null, clicks do nothing.
	/// </summary>
	private BeldaTorResultCommand _buttonClickedCommand;

	public Visibility BackgroundRectangleVisibility
	{
		get
		{
			return this._backgroundRectangleVisibility;
		}
		set
		{
			this.SetProperty(ref _backgroundRectangleVisibility, value, nameof(BackgroundRectangleVisibility));
		}
	}

	public string Text
	{
		get
		{
			return this._text;
		}
		set
		{
			this.SetProperty(ref _text, value, nameof(Text));
		}
	}

	public string Caption
	{
		get
		{
			return this._caption;
		}
		set
		{
			// ShowTitlebarInternal depends on the caption, so it is re-announced only when the
			// value actually changed.
			if (this.SetProperty(ref _caption, value, nameof(Caption)))
			{
				base.InvokePropertyChanged("ShowTitlebarInternal");
			}
		}
	}

	public MessageBoxButton Buttons
	{
		get
		{
			return this._buttons;
		}
		set
		{
			// Every button visibility is derived from the button set, so all four are re-raised
			// together.
			if (this.SetProperty(ref _buttons, value, nameof(Buttons)))
			{
				base.InvokePropertyChanged("IsOkButtonVisible");
				base.InvokePropertyChanged("IsCancelButtonVisible");
				base.InvokePropertyChanged("IsYesButtonVisible");
				base.InvokePropertyChanged("IsNoButtonVisible");
			}
		}
	}

	public MessageBoxResult? DefaultResult
	{
		get
		{
			return this._defaultResult;
		}
		set
		{
			if (this.SetProperty(ref _defaultResult, value, nameof(DefaultResult)))
			{
				base.InvokePropertyChanged("IsOkButtonDefault");
				base.InvokePropertyChanged("IsYesButtonDefault");
				base.InvokePropertyChanged("IsNoButtonDefault");
				base.InvokePropertyChanged("IsCancelButtonDefault");
			}
		}
	}

	public BeldaTorImage Image
	{
		get
		{
			return this._image;
		}
		set
		{
			if (this.SetProperty(ref _image, value, nameof(Image)))
			{
				base.InvokePropertyChanged("ImageControl");
			}
		}
	}

	public bool IsWindowMode
	{
		get
		{
			return this._isWindowMode;
		}
		set
		{
			// Window mode switches the border style and suppresses the title bar, so those
			// dependents are re-raised.
			if (this.SetProperty(ref _isWindowMode, value, nameof(IsWindowMode)))
			{
				base.InvokePropertyChanged("BorderStyle");
				base.InvokePropertyChanged("ShowTitlebarInternal");
				base.InvokePropertyChanged("ImageControl");
			}
		}
	}

	/// <summary>
	/// Enforce the window title bar and all messageboxes behave as windows (non popups).
	/// </summary>
	public bool EnforceTitlebar
	{
		get
		{
			return this._enforceTitleBar;
		}
		set
		{
			if (this.SetProperty(ref _enforceTitleBar, value, nameof(EnforceTitlebar)))
			{
				base.InvokePropertyChanged("ShowTitlebarInternal");
			}
		}
	}

	/// <summary>
	/// Determines if a titlebar is necessary / desired.
	/// </summary>
	public bool ShowTitlebarInternal
	{
		get
		{
			// Window mode wins over everything, then EnforceTitlebar. Otherwise a title bar shows
			// only for a non-blank caption; for example, a caption of spaces with neither flag set
			// gives false.
			if (this._isWindowMode)
			{
				return false;
			}
			if (this._enforceTitleBar)
			{
				return true;
			}
			return !string.IsNullOrWhiteSpace(this.Caption);
		}
	}

	public bool IsCloseButtonVisible
	{
		get
		{
			return this._isCloseButtonVisible;
		}
		set
		{
			this.SetProperty(ref _isCloseButtonVisible, value, nameof(IsCloseButtonVisible));
		}
	}

	public Style BorderStyle
	{
		get
		{
			// The base style comes from application resources and is swapped for the window-mode
			// style when needed. Either lookup yields null when the key is missing.
			Style style = Application.Current.TryFindResource("BeldaTorBorderStyle") as Style;
			if (this.IsWindowMode)
			{
				style = Application.Current.TryFindResource("BeldaTorBorderInWindowModeStyle") as Style;
			}
			// With custom content, a caller-supplied border style replaces the base, and the
			// result is wrapped in a derived style that caps MaxWidth at the content's measured
			// width plus 30. Content measuring 400 wide gives MaxWidth 430. A width near zero, as
			// before layout, falls back to 1000, giving 1030.
			if (this._customMessageBoxContent != null)
			{
				if (this.CustomMessageBoxBorderStyle != null)
				{
					style = this.CustomMessageBoxBorderStyle;
				}
				// Measuring with infinite width reads the content's natural width; this happens
				// anew on every read of the getter.
				_customMessageBoxContent.Measure(new Size(double.PositiveInfinity, _customMessageBoxContent.ActualHeight));
				double contentWidth = _customMessageBoxContent.DesiredSize.Width;
				if (Math.Abs(contentWidth) < 0.001)
				{
					contentWidth = 1000.0;
				}
				Style widthLimitedStyle = new Style
				{
					TargetType = typeof(Border),
					BasedOn = style
				};
				widthLimitedStyle.Setters.Add(new Setter(FrameworkElement.MaxWidthProperty, contentWidth + 30.0));
				style = widthLimitedStyle;
			}
			return style;
		}
	}

	public string OkText
	{
		get
		{
			// Empty or null custom text falls back to the localized resource string, which is null
			// when the resource is missing.
			if (!string.IsNullOrEmpty(this._okText))
			{
				return this._okText;
			}
			return Application.Current.TryFindResource("PritaNix.Ok") as string;
		}
		set
		{
			this.SetProperty(ref _okText, value, nameof(OkText));
		}
	}

	public string CancelText
	{
		get
		{
			if (!string.IsNullOrEmpty(this._cancelText))
			{
				return this._cancelText;
			}
			return Application.Current.TryFindResource("PritaNix.Cancel") as string;
		}
		set
		{
			this.SetProperty(ref _cancelText, value, nameof(CancelText));
		}
	}

	public string YesText
	{
		get
		{
			if (!string.IsNullOrEmpty(this._yesText))
			{
				return this._yesText;
			}
			return Application.Current.TryFindResource("PritaNix.Yes") as string;
		}
		set
		{
			this.SetProperty(ref _yesText, value, nameof(YesText));
		}
	}

	public string NoText
	{
		get
		{
			if (!string.IsNullOrEmpty(this._noText))
			{
				return this._noText;
			}
			return Application.Current.TryFindResource("PritaNix.No") as string;
		}
		set
		{
			this.SetProperty(ref _noText, value, nameof(NoText));
		}
	}

	public Visibility IsOkButtonVisible
	{
		get
		{
			// Any command from the custom content hides every standard button, because the content
			// then supplies results itself.
			if (this._customMessageBoxContentButtonClickCommand == null && (this._buttons == MessageBoxButton.OK || this._buttons == MessageBoxButton.OKCancel))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	public Visibility IsCancelButtonVisible
	{
		get
		{
			if (this._customMessageBoxContentButtonClickCommand == null && (this._buttons == MessageBoxButton.YesNoCancel || this._buttons == MessageBoxButton.OKCancel))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	public Visibility IsYesButtonVisible
	{
		get
		{
			if (this._customMessageBoxContentButtonClickCommand == null && (this._buttons == MessageBoxButton.YesNo || this._buttons == MessageBoxButton.YesNoCancel))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	public Visibility IsNoButtonVisible
	{
		get
		{
			if (this._customMessageBoxContentButtonClickCommand == null && (this._buttons == MessageBoxButton.YesNo || this._buttons == MessageBoxButton.YesNoCancel))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	public bool IsOkButtonDefault
	{
		get
		{
			// Without an explicit default, OK is the default whenever it is visible, for example
			// with OK and OKCancel.
			if (!this._defaultResult.HasValue)
			{
				return this.IsOkButtonVisible == Visibility.Visible;
			}
			return this._defaultResult == MessageBoxResult.OK;
		}
	}

	public bool IsYesButtonDefault
	{
		get
		{
			// Likewise, Yes is the default for YesNo and YesNoCancel when no default is set.
			if (!this._defaultResult.HasValue)
			{
				return this.IsYesButtonVisible == Visibility.Visible;
			}
			return this._defaultResult == MessageBoxResult.Yes;
		}
	}

	public bool IsNoButtonDefault
	{
		get
		{
			// No and Cancel are the default only when chosen explicitly.
			return this._defaultResult == MessageBoxResult.No;
		}
	}

	public bool IsCancelButtonDefault
	{
		get
		{
			return this._defaultResult == MessageBoxResult.Cancel;
		}
	}

	public UserControl CustomMessageBoxContent
	{
		get
		{
			return this._customMessageBoxContent;
		}
		set
		{
			// The field is assigned without SetProperty, so setting the same control again still
			// re-runs the subscription logic and the notifications.
			this._customMessageBoxContent = value;
			// Both links are cleared first so replacing the content never keeps the previous
			// content's command or validation, and the previous command is unsubscribed.
			if (this._customMessageBoxContentButtonClickCommand != null)
			{
				this._customMessageBoxContentButtonClickCommand.ButtonClicked -= RouteButtonClick;
			}
			this._customMessageBoxContentButtonClickCommand = null;
			this._customMessageBoxValidationAtButtonClickInterface = null;
			if (value != null)
			{
				// The control itself takes precedence over its DataContext for both interfaces.
				// The DataContext is read only at this moment, so one assigned later is not picked
				// up.
				if (value is IBeldaTorResultCommand beldaTorResultCommand)
				{
					this._customMessageBoxContentButtonClickCommand = beldaTorResultCommand;
				}
				else if (value.DataContext is IBeldaTorResultCommand dataContextResultCommand)
				{
					this._customMessageBoxContentButtonClickCommand = dataContextResultCommand;
				}
				if (this._customMessageBoxContentButtonClickCommand != null)
				{
					// The subscription is removed again when a result is delivered, in the button
					// and title bar close handlers, or when the content is replaced.
					this._customMessageBoxContentButtonClickCommand.ButtonClicked += RouteButtonClick;
				}
				if (value is IBeldaTorValidationAtButtonClick beldaTorValidationAtButtonClick)
				{
					this._customMessageBoxValidationAtButtonClickInterface = beldaTorValidationAtButtonClick;
				}
				else if (value.DataContext is IBeldaTorValidationAtButtonClick dataContextValidation)
				{
					this._customMessageBoxValidationAtButtonClickInterface = dataContextValidation;
				}
			}
			base.InvokePropertyChanged("CustomMessageBoxContent");
			base.InvokePropertyChanged("IsCustomControlVisible");
			base.InvokePropertyChanged("IsOkButtonVisible");
			base.InvokePropertyChanged("IsCancelButtonVisible");
			base.InvokePropertyChanged("IsYesButtonVisible");
			base.InvokePropertyChanged("IsNoButtonVisible");
		}
	}

	public Style CustomMessageBoxBorderStyle
	{
		get
		{
			return this._customMessageBoxBorderStyle;
		}
		set
		{
			if (this.SetProperty(ref _customMessageBoxBorderStyle, value, nameof(CustomMessageBoxBorderStyle)))
			{
				base.InvokePropertyChanged("BorderStyle");
			}
		}
	}

	/// <summary>
	/// Results raised by the content go through the internal command, so validation and
	/// unsubscribing apply as they do for the standard buttons.
	/// </summary>
	private void RouteButtonClick(object sender, MessageBoxResultArgs args)
	{
		this.ButtonClickedCommandInternal.Execute(args.Result);
	}

	public bool IsCustomControlVisible => this.CustomMessageBoxContent != null;

	public UserControl ImageControl
	{
		get
		{
			switch (this._image)
			{
			case BeldaTorImage.Ok:
				// FindResource throws when the key is missing, unlike the TryFindResource used
				// elsewhere. Unknown enum values fall back to the info image.
				return Application.Current.FindResource("OkImage") as UserControl;
			case BeldaTorImage.Warning:
				return Application.Current.FindResource("WarningImage") as UserControl;
			case BeldaTorImage.Error:
				return Application.Current.FindResource("ErrorImage") as UserControl;
			case BeldaTorImage.Question:
				return Application.Current.FindResource("QuestionImage") as UserControl;
			case BeldaTorImage.Info:
				return Application.Current.FindResource("InfoImage") as UserControl;
			case BeldaTorImage.None:
				return null;
			default:
				return Application.Current.FindResource("InfoImage") as UserControl;
			}
		}
	}

	public ICommand TitlebarCloseCommand { get; private set; }

	/// <summary>
	/// Command internal used as ResultCommand in all BeldaTor, never overriden by closures.
	/// </summary>
	public BeldaTorResultCommand ButtonClickedCommandInternal { get; private set; }

	/// <summary>
	/// Command used as ResultCommand in BeldaTor, may be set by closure, to handle extended behaviour.
	/// </summary>
	public BeldaTorResultCommand ButtonClickedCommand
	{
		get
		{
			return this._buttonClickedCommand;
		}
		set
		{
			this.SetProperty(ref _buttonClickedCommand, value, nameof(ButtonClickedCommand));
		}
	}

	public BeldaTorViewModel()
	{
		// The internal command has no CanExecute predicate, so it always reports itself executable
		// and never hooks RequerySuggested.
		this.ButtonClickedCommandInternal = new BeldaTorResultCommand(ExecuteButtonClickedCommand);
		this.TitlebarCloseCommand = new RelayCommand(ExecuteTitlebarCloseCommand, CanExecuteTitlebarCloseCommand);
	}

	/// <summary>
	/// Execute the internal and the external Command. External Command may be overridden by closure 
	/// to implement extended behaviour, like the ability to return a Result.
	/// </summary>
	private void ExecuteButtonClickedCommand(MessageBoxResult messageBoxResult)
	{
		// Nothing happens when validation fails or no outer command is set. In that case the
		// content subscription stays in place, so later clicks still route here.
		if ((_customMessageBoxValidationAtButtonClickInterface == null || _customMessageBoxValidationAtButtonClickInterface.Validate(messageBoxResult)) && ButtonClickedCommand != null)
		{
			if (this._customMessageBoxContentButtonClickCommand != null)
			{
				this._customMessageBoxContentButtonClickCommand.ButtonClicked -= RouteButtonClick;
			}
			this.ButtonClickedCommand.Execute(messageBoxResult);
		}
	}

	/// <summary>
	/// YesNo offers neither OK nor Cancel, so closing through the title bar is disabled.
	/// </summary>
	private bool CanExecuteTitlebarCloseCommand(object obj)
	{
		return this.Buttons != MessageBoxButton.YesNo;
	}

	private void ExecuteTitlebarCloseCommand(object o)
	{
		// Closing through the title bar skips the validation step and goes straight to the outer
		// command.
		if (this.ButtonClickedCommand != null)
		{
			if (this._customMessageBoxContentButtonClickCommand != null)
			{
				this._customMessageBoxContentButtonClickCommand.ButtonClicked -= RouteButtonClick;
			}
			// OK-only boxes close with OK; every other enabled set closes with Cancel, so OKCancel
			// and YesNoCancel both give Cancel.
			MessageBoxResult closeResult = this.Buttons == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
			this.ButtonClickedCommand.Execute(closeResult);
		}
	}
}
