using System;
using System.Threading;
using System.Windows;

namespace XCplusDeviceSearch
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Name of the log error file
        /// </summary>
        public static readonly string SCAN_LOG_FILE = System.IO.Path.Combine(MyAssemblyInfo.ApplicationDataPath(), "ScanLog.log");

        /// <summary>
        /// Resource manager for accessing local resources (languages) using "App.Resx"
        /// </summary>
        /// <example> common.Title = App.Resx.getString("AppName"); </example>
        public static System.Resources.ResourceManager Resx = new System.Resources.ResourceManager("XCplusDeviceSearch.Properties.Resources",
                                                                  typeof(App).Assembly);

        protected override void OnStartup(StartupEventArgs e)
        {
            // base.OnStartup raises Startup, so Application_Startup runs before the UI culture is
            // aligned below.
            base.OnStartup(e);

            // Set current UI culture
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Handlers are attached during Startup, before the StartupUri window is created, so
        /// exceptions thrown while building that window reach them too.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Prepare error handling
            this.DispatcherUnhandledException += HandleApplicationException;
            AppDomain.CurrentDomain.UnhandledException += HandleAppDomainException;
        }

        private void HandleApplicationException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            DisplayEditor.Diagnostics.ErrorWindow errorWnd = new DisplayEditor.Diagnostics.ErrorWindow(e.Exception);
            errorWnd.AppName = "EthernetIPTool";
            // The try/finally still shows the dialog and shuts down even if assigning Owner
            // throws.
            try
            {
                errorWnd.Owner = Application.Current.MainWindow;
            }
            finally
            {
                errorWnd.ShowDialog();
                // Marking the exception handled suppresses WPF's default crash behaviour. Shutdown
                // then ends the app once the dialog is closed.
                e.Handled = true;
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// AppDomain exceptions can arrive on any thread, so the dialog is shown only on the UI
        /// thread.
        /// </summary>
        private void HandleAppDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            if (this.Dispatcher.CheckAccess() == true)
            {
                Exception ex = e.ExceptionObject as Exception;

                // Thrown objects that are not an Exception show no dialog.
                if (ex != null)
                {
                    DisplayEditor.Diagnostics.ErrorWindow errorWnd = new DisplayEditor.Diagnostics.ErrorWindow(ex);
                    errorWnd.AppName = "AdHocConnector";
                    try
                    {
                        errorWnd.Owner = Application.Current.MainWindow;
                    }
                    finally
                    {
                        errorWnd.ShowDialog();
                        Application.Current.Shutdown();
                    }
                }
            }
            else
            {
                Action<object, UnhandledExceptionEventArgs> dt = HandleAppDomainException;
                // Synchronous invokation of the HandleAppDomainException method in the main thread:
                // the runtime ends the process as soon as this handler returns, so it waits until
                // the dialog is closed.
                this.Dispatcher.Invoke(dt, sender, e);
            }
        }
    }
}
