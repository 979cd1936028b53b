using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;
using BradaVex.Bootstrapper.Managed.Views;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel for the main window. It holds the one model of the run and shows the wizard's pages
    ///     one at a time.
    /// </summary>
    internal class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private readonly BootstrapperModel model;

        /// <summary>
        ///     The welcome page, shown first and again on retry.
        /// </summary>
        private readonly Page welcomePage;

        /// <summary>
        ///     Positions of the pages shown before the current one, for Back.
        /// </summary>
        private readonly Stack<int> history = new Stack<int>();

        /// <summary>
        ///     The pages of the chosen flow, each made when first shown; the status page is the last.
        /// </summary>
        private List<Lazy<Page>> flow;

        /// <summary>
        ///     Position of the current page in the flow; -1 is the welcome page.
        /// </summary>
        private int position;

        /// <summary>
        ///     The page shown.
        /// </summary>
        private Page currentPage;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MainWindowViewModel" /> class.
        /// </summary>
        public MainWindowViewModel()
        {
            model = new BootstrapperModel();
            welcomePage = CreatePage(new WelcomePage(), new WelcomeViewModel(OnPageStateChanged, OnPageStateChanged, OnNavigationRequested, model));

            NextCommand = new RelayCommand(Next, () => !IsStatusPage && CurrentViewModel.CanProceed);
            BackCommand = new RelayCommand(Back, () => history.Count > 0 && CurrentViewModel.CanGoBack);
            CancelCommand = new RelayCommand(Cancel, () => CurrentViewModel.CanCancel);
            FinishCommand = new RelayCommand(Finish, () => IsStatusPage && CurrentViewModel.CanProceed);

            ShowPage(-1);
        }

        /// <summary>
        ///     Gets the page shown in the window's frame.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                return currentPage;
            }

            private set
            {
                currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        public RelayCommand NextCommand { get; private set; }

        public RelayCommand BackCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        public RelayCommand FinishCommand { get; private set; }

        private BaseWizardViewModel CurrentViewModel
        {
            get
            {
                return (BaseWizardViewModel)currentPage.DataContext;
            }
        }

        private bool IsStatusPage
        {
            get
            {
                return CurrentViewModel is StatusViewModel;
            }
        }

        private static Page CreatePage(Page page, BaseWizardViewModel viewModel)
        {
            page.DataContext = viewModel;
            return page;
        }

        private List<Lazy<Page>> CreateFlow(FlowEnum chosenFlow)
        {
            var pages = new List<Lazy<Page>>();
            switch (chosenFlow)
            {
                case FlowEnum.StartInstallation:
                    pages.Add(new Lazy<Page>(() => CreatePage(new InstallOptionsPage(), new InstallOptionsViewModel(OnPageStateChanged, OnPageStateChanged, model))));
                    goto case FlowEnum.ContinueInstallation;
                case FlowEnum.UninstallRepair:
                    pages.Add(new Lazy<Page>(() => CreatePage(new UninstallActionSelectionPage(), new UninstallActionSelectionViewModel(OnPageStateChanged, OnPageStateChanged, model))));
                    // Made only when first shown, since its constructor sets the action to Uninstall.
                    pages.Add(new Lazy<Page>(() => CreatePage(new UninstallOptionsPage(), new UninstallOptionsViewModel(OnPageStateChanged, OnPageStateChanged, model))));
                    goto case FlowEnum.ContinueInstallation;
                case FlowEnum.ContinueInstallation:
                    pages.Add(new Lazy<Page>(() => CreatePage(new ProgressPage(), new ProgressViewModel(OnPageStateChanged, OnPageStateChanged, OnPageStateChanged, OnNavigationRequested, model))));
                    break;
            }

            pages.Add(new Lazy<Page>(() => CreatePage(new StatusPage(), new StatusViewModel(OnPageStateChanged, OnPageStateChanged, OnPageStateChanged, OnNavigationRequested, model))));
            return pages;
        }

        private void ShowPage(int index)
        {
            position = index;
            CurrentPage = index < 0 ? welcomePage : flow[index].Value;
            OnPageStateChanged(this, EventArgs.Empty);
        }

        private void OnPageStateChanged(object sender, EventArgs e)
        {
            NextCommand.RaiseCanExecuteChanged();
            BackCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
            FinishCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Sender true asks for the status page (the install is over, or the download failed);
        ///     false, from the status page's retry, returns to the welcome page.
        /// </summary>
        private void OnNavigationRequested(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                if (position < 0)
                {
                    flow = CreateFlow(FlowEnum.NoAction);
                }

                ShowPage(flow.Count - 1);
            }
            else
            {
                history.Clear();
                ShowPage(-1);
            }
        }

        private void Next()
        {
            // The flow is known only once the welcome page has read the MSI.
            if (position < 0)
            {
                flow = CreateFlow(model.GetCurrentFlow());
            }

            history.Push(position);
            ShowPage(position + CurrentViewModel.NextPageIncrement);
        }

        private void Back()
        {
            ShowPage(history.Pop());
        }

        private void Cancel()
        {
            if (CurrentViewModel is ProgressViewModel)
            {
                // The install worker waits on the UI dispatcher, so it is joined from another thread.
                Task.Run(() => model.Cancel());
            }
            else
            {
                Application.Current.Shutdown((int)ExitCodes.ERROR_INSTALL_USEREXIT);
            }
        }

        private void Finish()
        {
            if (model.RestartAction == RestartActionEnum.Restart)
            {
                Utils.Reboot();
            }

            if (model.RequireToScheduleSelfDeleting)
            {
                model.ScheduleSelfDeletion();
            }

            Application.Current.Shutdown(model.RestartAfterReboot ? (int)ExitCodes.AUTO_RESTART_AFTER_REBOOT : model.ExitCode);
        }
    }
}
