/*
 * Code-behind for the windowed message box. When its DataContext becomes a BeldaTorViewModel, it
 * replaces the view model's ButtonClickedCommand with a closure that stores the result and closes
 * the window. Once the content control has loaded, Resize fits the window to the measured content
 * and centers it on the application's main window. If the new top-left corner lies outside the
 * visible area, the window moves to the screen origin instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PritaNix.Controls.Dialogs.BeldaTor.Commands;
using PritaNix.Controls.Dialogs.BeldaTor.ViewModel;
using PritaNix.Util;
using System.Windows.Shell;

namespace PritaNix.Controls.Dialogs.BeldaTor.View
{
    [SuppressMessage("Design", "CA1001:Typen, die verwwendbare Felder besitzen, sollten ebenfalls verwerfbar sein", Justification = "<Ausstehend>")]
    public partial class BeldaTorWindow : Window
    {

        /// <summary>
        /// Stays None until a result arrives; read it after the window closes.
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        public BeldaTorWindow()
        {

            // Set size to a really big number
            Width = Int32.MaxValue;
            Height = Int32.MaxValue;

            InitializeComponent();
        }

        /// <summary>
        /// Override the ResultCommand with a closure. That way the messageboxwindow may evaluate to DialogResult.
        /// </summary>
        private void BeldaTorWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is BeldaTorViewModel viewModel)
            {
                viewModel.ButtonClickedCommand = new BeldaTorResultCommand((result) =>
                {
                    // Intentionally not cleaned up with PropertyChanged
                    Result = result;
                    // Result is stored first because setting DialogResult to true or false closes
                    // a window shown with ShowDialog.
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        DialogResult = true;
                    }
                    else if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        DialogResult = false;
                    }
                    else
                    {
                        // Other results, such as None, leave DialogResult null, so the window is
                        // closed explicitly.
                        DialogResult = null;
                        Close();
                    }
                });
            }
        }

        /// <summary>
        /// Once the BeldaTorControl is loaded the measurement is available. This will let the window appear were it would be 
        /// in the available space. If we resized the window it would expand across the entire virtual space of all screens.
        /// </summary>
        private void BeldaTorControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            Resize();
        }

        private void Resize()
        {
            double currentCenterX = Left + Width / 2d;
            double currentCenterY = Top + Height / 2d;

            Window window = Application.Current?.MainWindow;
            if (window != null)
            {
                currentCenterX = window.Left + window.Width / 2d;
                currentCenterY = window.Top + window.Height / 2d;
            }

            // The unbounded pass gives the natural width. The second pass constrains the width to
            // the control's ActualWidth so that the height reflects wrapping.
            BeldaTorControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            Width = BeldaTorControl.DesiredSize.Width + 10;
            BeldaTorControl.Measure(new Size(BeldaTorControl.ActualWidth, double.PositiveInfinity));

            double captionHeight = WindowChrome.GetWindowChrome(this).CaptionHeight;
            Height = BeldaTorControl.DesiredSize.Height + captionHeight;

            // Example: a main window at Left 100 with Width 800 gives a center of 500; content 390
            // wide makes Width 400, so newLeft is 300.
            double newLeft = currentCenterX - Width / 2d;
            double newTop = currentCenterY - Height / 2d;

            // Only the top-left corner is checked.
            bool isWithinVisibleArea = IsWithinVisibleArea(newLeft, newTop);
            Left = isWithinVisibleArea ? newLeft : 0;
            Top = isWithinVisibleArea ? newTop : 0;
        }

        private static bool IsWithinVisibleArea(double newLeft, double newTop)
        {
            try
            {
                (System.Drawing.Point topLeft, System.Drawing.Point bottomRight) = ScreenHelper.GetVisibleArea();

                bool withinX = newLeft >= topLeft.X && newLeft <= bottomRight.X;
                bool withinY = newTop >= topLeft.Y && newTop <= bottomRight.Y;

                return withinX && withinY;
            }
            catch (Exception)
            {
                // Any failure while reading the screen bounds counts as outside, which places the
                // window at 0, 0.
                return false;
            }
        }
    }
}
