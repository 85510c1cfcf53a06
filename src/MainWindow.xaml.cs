/*
 * Code-behind of the main window: it sets MainWindowVM as data context, lets the view model start
 * the device scan on Loaded, and forwards the button click to configure the selected device.
 */
using System.Windows;
using System.Windows.Controls;
using XCplusDeviceSearch.Communication.Network;
using XCplusDeviceSearch.ViewModel;

namespace XCplusDeviceSearch
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        MainWindowVM _mainWndVM;

        public MainWindow()
        {
            InitializeComponent();
            this.Title = Properties.Resources.appTitle;

            // Initialization
            _mainWndVM = new MainWindowVM();
            // Bindings in the XAML resolve against this view model.
            this.DataContext = _mainWndVM;

            // Event handler for the main window loaded event
            this.Loaded += _mainWndVM.WindowLoaded;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            _mainWndVM.ConfigureSelectedDevice();
        }
    }
}
