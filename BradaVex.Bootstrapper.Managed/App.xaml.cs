/*
 * Captures the command-line arguments when the application starts, lowercased with the invariant
 * culture, into a static list that other code reads through App.Arguments.
 */
namespace BradaVex.Bootstrapper.Managed
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using BradaVex.Bootstrapper.Managed.Views;

    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App : Application
    {
        internal static List<string> Arguments { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Lowercasing lets later checks match switches regardless of case; the list stays null
            // until this handler runs.
            Arguments = e.Args.Select(arg => arg.ToLowerInvariant()).ToList();
        }
    }
}
