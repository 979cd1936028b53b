using System;
using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight.Command;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel for Status Page. Displays the status information with other information.
    /// </summary>
    internal class StatusViewModel : BaseWizardViewModel
    {
        /// <summary>
        ///     The model.
        /// </summary>
        private BootstrapperModel model;

        #region Public properties

        /// <summary>
        /// Gets or sets the reboot action.
        /// </summary>
        /// <value>
        /// The reboot action.
        /// </value>
        public RestartActionEnum RestartAction
        {
            get
            {
                return model.RestartAction;
            }

            set
            {
                if (model.RestartAction != value)
                {
                    model.RestartAction = value;
                    RaisePropertyChanged(() => RestartAction);
                    // Finishing is allowed only when the model reports CanFinish, rechecked each
                    // time the restart choice changes.
                    CanProceed = model.CanFinish;
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating whether success message to be displayed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if success message to be displayed; otherwise, <c>false</c>.
        /// </value>
        public bool IsSucceededVisible
        {
            get
            {
                return model.InstallationSucceeded;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether fail message to be displayed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if fail message to be displayed; otherwise, <c>false</c>.
        /// </value>
        public bool IsFailedVisible
        {
            get
            {
                // Always the inverse of IsSucceededVisible, so exactly one message shows. It also
                // reads as failure before any result exists.
                return !model.InstallationSucceeded;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether reboot is required.
        /// </summary>
        /// <value>
        ///     <c>true</c> if reboot is required; otherwise, <c>false</c>.
        /// </value>
        public bool IsRestartRequiredVisible
        {
            get
            {
                return model.IsRebootRequired;
            }
        }

        /// <summary>
        ///     Gets the error message.
        /// </summary>
        /// <value>
        ///     The error message.
        /// </value>
        public string ErrorMessage
        {
            get
            {
                return model.ErrorMessage;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether retry option is to be shown.
        /// </summary>
        /// <value>
        ///     <c>true</c> if is retry visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsRetryVisible
        {
            get
            {
                return model.IsRetryAllowed;
            }
        }

        /// <summary>
        ///     Gets or sets the retry command. This navigates back to the last successful page from where the
        ///     workflow could be started again.
        /// </summary>
        /// <value>
        ///     The retry command.
        /// </value>
        public RelayCommand RetryCommand
        {
            get
            {
                // Created once on first read and reused. The setter can replace it and notifies
                // the view.
                if (retryCommand == null)
                {
                    retryCommand = new RelayCommand(RetryCommandExecute);
                }

                return retryCommand;
            }

            set
            {
                if (retryCommand != value)
                {
                    retryCommand = value;
                    RaisePropertyChanged(() => RetryCommand);
                }
            }
        }

        #endregion

        /// <summary>
        ///     retry command. This navigates back to the last successful page from where the
        ///     workflow could be started again.
        /// </summary>
        private RelayCommand retryCommand;

        /// <summary>
        ///     Occurs when navigation is requested.
        /// </summary>
        private EventHandler requestNavigation;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusViewModel" /> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        /// <param name="canCancelChangedHandler">Cancel Changed Handler.</param>
        /// <param name="navigationRequestedHandler">The navigation requested handler.</param>
        /// <param name="model">The model.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public StatusViewModel(System.EventHandler canProceedChangedHandler,
                               System.EventHandler canGoBackChangedHandler,
                               System.EventHandler canCancelChangedHandler,
                               System.EventHandler navigationRequestedHandler,
                               BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler, canCancelChangedHandler)
        {
            this.model = model;
            // Unlike the base events, this field has no empty default, so the handler passed here
            // must not be null or retry will throw.
            this.requestNavigation += navigationRequestedHandler;
        }

        /// <summary>
        ///     Refreshes the status.
        /// </summary>
        public void RefreshStatus()
        {
            // These getters read the model directly and cache nothing, so the view updates only
            // when this runs. Call it once the model holds the final result.
            RaisePropertyChanged(() => IsSucceededVisible);
            RaisePropertyChanged(() => RestartAction);
            RaisePropertyChanged(() => IsFailedVisible);
            RaisePropertyChanged(() => IsRestartRequiredVisible);
            RaisePropertyChanged(() => ErrorMessage);
            RaisePropertyChanged(() => IsRetryVisible);
            RaisePropertyChanged(() => RetryCommand);

            // Going back is always off on the status page. Cancel is offered only together with
            // retry, and finishing follows CanFinish.
            CanGoBack = false;
            CanCancel = IsRetryVisible;
            CanProceed = model.CanFinish;
        }

        /// <summary>
        ///     Executes the retry command.
        /// </summary>
        /// <remarks>
        ///     There is no explicit retry option, the command is to navigate to the Home Page and encourage user to retry the
        ///     installation process.
        /// </remarks>
        private void RetryCommandExecute()
        {
            // The boolean is passed as the sender. This page sends false, while the progress page
            // sends true on completion, so the handler tells retry from forward navigation by that
            // value.
            this.requestNavigation(false, EventArgs.Empty);
        }
    }
}
