/*
 * Main bootstrapper window: it applies the dark Telerik palette, binds to a new
 * MainWindowViewModel, refuses to close on its own, and can be dragged with the mouse.
 */
namespace BradaVex.Bootstrapper.Managed
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using Telerik.Windows.Controls;

    using ViewModels;

    /// <summary>
    /// Interaction logic for MainWindow.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            try
            {
                // The palette is loaded before InitializeComponent so the controls created from
                // XAML use the dark preset.
                VisualStudio2013Palette.LoadPreset(VisualStudio2013Palette.ColorVariation.Dark);
                this.DataContext = new MainWindowViewModel();

                this.InitializeComponent();
            }
            catch (Exception exception)
            {
                // Any startup failure is logged and not rethrown, so the constructor still returns
                // a window.
                Logger.LogErrorFormat(exception.ToString());
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Don't close the window manually.
            // It will be closed from the view model.
            e.Cancel = true;
        }

        private void MainWindowOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held down, which is true inside this handler,
            // and moves the window with the mouse.
            this.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
    }
}
