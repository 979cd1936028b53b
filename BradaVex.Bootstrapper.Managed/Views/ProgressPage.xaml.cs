namespace BradaVex.Bootstrapper.Managed.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for ProgressPage.xaml
    /// </summary>
    public partial class ProgressPage : Page
    {
        public ProgressPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Turns Back off and starts the installation. The DataContext must be a ProgressViewModel.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ProgressViewModel).CanGoBack = false;
            (this.DataContext as ProgressViewModel).Start();
        }
    }
}
