using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GalaSoft.MvvmLight;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;

namespace BradaVex.Bootstrapper.Managed.ViewModels
{
    /// <summary>
    ///     ViewModel class for Options page. This would have all he advanced options, from installation path to prerequsites
    ///     to install etc.
    /// </summary>
    internal class InstallOptionsViewModel : BaseWizardViewModel
    {
        #region Private constants

        /// <summary>
        ///     Constant size estimation format string.
        /// </summary>
        private const string SizeEstimationFormat = "Estimated space required on drive {0} is {1}MB";

        #endregion

        #region Public properties

        /// <summary>
        ///     The model.
        /// </summary>
        private readonly BootstrapperModel _model;

        /// <summary>
        /// Gets the size estimation that'd estimate the amount of space that'd be consumed by the Product install.
        /// </summary>
        /// <value>
        /// The size estimation.
        /// </value>
        public string SizeEstimation
        {
            get
            {
                // The 700 MB figure is fixed and does not depend on the selected add-ons. For
                // example, path "c:\Tools\App" gives "Estimated space required on drive C is
                // 700MB". The current path must be one Path.GetFullPath accepts.
                return string.Format(SizeEstimationFormat, this.GetDriveLetter(this.InstallationPath), 700);
            }
        }

        /// <summary>
        ///     Gets or sets the installation path designated to the product.
        /// </summary>
        /// <value>
        ///     The installation path.
        /// </value>
        public string InstallationPath
        {
            get
            {
                return _model.InstallationPath;
            }

            set
            {
                // Only a real change updates the model and notifies. The path is stored even when
                // invalid, so the model always holds what was typed.
                if (_model.InstallationPath != value)
                {
                    _model.InstallationPath = value;
                    RaisePropertyChanged(() => InstallationPath);
                    // The estimate is re-notified only for valid paths, so while the path is
                    // invalid the shown text keeps the last valid drive. CanProceed tracks
                    // validity on every change.
                    if (this._model.IsPathValid)
                    {
                        RaisePropertyChanged(() => SizeEstimation);
                        CanProceed = true;
                    }
                    else
                    {
                        CanProceed = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether install k diff.
        /// </summary>
        /// <value>
        /// The install k diff.
        /// </value>
        public bool InstallKDiff
        {
            get
            {
                return _model.InstallKDiff;
            }

            set
            {
                // Add-on choices go straight into the shared model and persist across page visits.
                // None of them affects CanProceed or the size estimate.
                if (_model.InstallKDiff != value)
                {
                    _model.InstallKDiff = value;
                    RaisePropertyChanged(() => InstallKDiff);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is kdiff installed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is kdiff installed; otherwise, <c>false</c>.
        /// </value>
        public bool IsKDiffVisible
        {
            get
            {
                // An add-on already on the machine hides its option, so true means "not
                // installed".
                return !_model.IsKDiffInstalled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether install salesforce migration tool.
        /// </summary>
        /// <value>
        /// The install salesforce migration tool.
        /// </value>
        public bool InstallSalesforceMigrationTool
        {
            get
            {
                return _model.InstallSalesforceMigrationTool;
            }

            set
            {
                if (_model.InstallSalesforceMigrationTool != value)
                {
                    _model.InstallSalesforceMigrationTool = value;
                    RaisePropertyChanged(() => InstallSalesforceMigrationTool);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is salesforce migration tool installed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is salesforce migration tool installed; otherwise, <c>false</c>.
        /// </value>
        public bool IsSalesforceMigrationToolVisible
        {
            get
            {
                return !_model.IsSalesforceMigrationToolInstalled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether create desktop shortcut.
        /// </summary>
        /// <value>
        /// The create desktop shortcut.
        /// </value>
        public bool CreateDesktopShortcut
        {
            get
            {
                return _model.CreateDesktopShortcut;
            }

            set
            {
                if (_model.CreateDesktopShortcut != value)
                {
                    _model.CreateDesktopShortcut = value;
                    RaisePropertyChanged(() => CreateDesktopShortcut);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ant installed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ant installed; otherwise, <c>false</c>.
        /// </value>
        public bool IsAntInstalled
        {
            get
            {
                // Not inverted, unlike the Is...Visible properties: true means Ant is present.
                return _model.IsAntInstalled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is sfdx visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is sfdx visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSfdxVisible
        {
            get
            {
                return !_model.IsSfdxCliInstalled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether install SFDX.
        /// </summary>
        /// <value>
        /// The install SFDX.
        /// </value>
        public bool InstallSfdx
        {
            get
            {
                return _model.InstallSfdx;
            }

            set
            {
                if (_model.InstallSfdx != value)
                {
                    _model.InstallSfdx = value;
                    RaisePropertyChanged(() => InstallSfdx);
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="InstallOptionsViewModel" /> class.
        /// </summary>
        /// <param name="canProceedChangedHandler">The can proceed changed handler.</param>
        /// <param name="canGoBackChangedHandler">The can go back changed handler.</param>
        /// <param name="model">The model.</param>
        [SuppressMessage("Microsoft.Ordering",
            "SA1202:ElementsMustBeOrderedByAccess",
            Justification = "Overriding the default ctor.")]
        public InstallOptionsViewModel(EventHandler canProceedChangedHandler,
                                       EventHandler canGoBackChangedHandler,
                                       BootstrapperModel model)
            : base(canProceedChangedHandler, canGoBackChangedHandler)
        {
            // Shared model: every setter on this page writes into it directly.
            this._model = model;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the drive letter of the give path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Drive Letter.</returns>
        private string GetDriveLetter(string path)
        {
            // GetFullPath resolves a relative path against the current directory first. For
            // example, "d:\apps" gives root "d:\", trimmed at the colon to "d", then "D". A UNC
            // root has no colon and is kept whole; the > 0 test also skips a colon at index 0.
            string driveLetter = Path.GetPathRoot(Path.GetFullPath(path));
            if (driveLetter.IndexOf(Path.VolumeSeparatorChar) > 0)
            {
                driveLetter = driveLetter.Remove(driveLetter.IndexOf(Path.VolumeSeparatorChar));
            }

            // Normalized to upper case so the message shows "C" whether the path was typed as "c:"
            // or "C:".
            return driveLetter.ToUpper();
        }

        #endregion
    }
}
