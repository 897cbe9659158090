/*
 * A demo window that shows one dialog two ways and writes the chosen result into ResultText. The
 * dialog appears either inside the main window, awaited through BeldaTorPanel.ShowAsync, or as a
 * modal BeldaTorWindow owned by this window. A third handler toggles SlideInPanel.View.
 */
using System.Windows;
using PritaNix.Controls.Dialogs.BeldaTor.Enums;
using PritaNix.Controls.Dialogs.BeldaTor.View;
using PritaNix.Controls.Dialogs.BeldaTor.ViewModel;

namespace BeldaTorExample
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private async void ShowInPanel_OnClick(object sender, RoutedEventArgs e)
        {
            BeldaTorViewModel viewModel = new BeldaTorViewModel
            {
                Caption = "Save changes",
                Text = "Do you want to save your changes?",
                Buttons = MessageBoxButton.YesNoCancel,
                Image = BeldaTorImage.Question
            };
            // The await resumes when a dialog button completes the task, or at once if ShowAsync
            // had to fall back to a modal window.
            MessageBoxResult result = await BeldaTorPanel.ShowAsync(viewModel);
            ResultText.Text = "Panel: " + result;
        }

        private void ShowWindow_OnClick(object sender, RoutedEventArgs e)
        {
            BeldaTorViewModel viewModel = new BeldaTorViewModel
            {
                Caption = "Modal window",
                Text = "This dialog is a window of its own.",
                Buttons = MessageBoxButton.OKCancel,
                IsWindowMode = true,
                BackgroundRectangleVisibility = Visibility.Collapsed
            };
            BeldaTorWindow window = new BeldaTorWindow { Owner = this, DataContext = viewModel };
            // ShowDialog blocks until the window closes, so Result is read only after the choice.
            window.ShowDialog();
            ResultText.Text = "Window: " + window.Result;
        }

        private void SwitchView_OnClick(object sender, RoutedEventArgs e)
        {
            // Any value other than "First", null included, switches to "First".
            SlideInPanel.View = SlideInPanel.View == "First" ? "Second" : "First";
        }
    }
}
