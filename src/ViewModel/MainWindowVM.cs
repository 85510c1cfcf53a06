/*
 * View model of the main window, owning a device scan handler and an IP configuration handler
 * whose events arrive on the UI thread. Each scan response becomes a DeviceData entry in Devices,
 * and the end of a scan saves the scanner log and shows the response count. Configuring sends a
 * request for the selected entry's MAC address, and the config events report the outcome through
 * HeadingText. DeviceData copies a scan response and blanks the interface the reply did not come
 * from.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.Communication.Network;
using XCplusDeviceSearch.Communication.Scanner;

namespace XCplusDeviceSearch.ViewModel
{
    /// <summary>
    /// View model of the main window: searches the devices when the window is loaded, lists
    /// them and configures the selected one.
    /// </summary>
    public class MainWindowVM : ViewModelBase
    {
        private DeviceScanHandler _scanHandler;
        private HmsConfigHandler _configHandler;
        private string _configMacAddr;
        private string _headingText;

        public MainWindowVM()
        {
            Devices = new ObservableCollection<DeviceDataItem>();
            _scanHandler = new DeviceScanHandler();
            _scanHandler.Response += HandleScanResponse;
            _scanHandler.Finished += HandleScanFinished;
            _configHandler = new HmsConfigHandler();
            _configHandler.Response += HandleConfigResponse;
            _configHandler.Finished += HandleConfigFinished;
            // The scanning text is shown from construction on, although the scan itself starts
            // only when the window's Loaded event calls WindowLoaded.
            HeadingText = DeviceData._res.GetString("scanning_Text");
        }

        public ObservableCollection<DeviceDataItem> Devices { get; private set; }

        public string HeadingText
        {
            get { return _headingText; }
            set
            {
                _headingText = value;
                RaisePropertyChanged("HeadingText");
            }
        }

        public void WindowLoaded(object sender, RoutedEventArgs e)
        {
            _scanHandler.StartScan();
        }

        /// <summary>
        /// Sends the configuration request to the selected device; without a selection it only
        /// asks for one.
        /// </summary>
        public void ConfigureSelectedDevice()
        {
            // When several entries have IsSelected set, only the first one is configured.
            DeviceDataItem selected = Devices.FirstOrDefault(item => item.IsSelected);
            if (selected == null)
            {
                HeadingText = DeviceData._res.GetString("selectDevice_Text");
                return;
            }
            HMSConfiguration hmsConfig = new HMSConfiguration();
            hmsConfig.MacAddr = selected.DeviceData.MacAddr;
            // Kept so HandleConfigResponse can name the configured device in the heading.
            _configMacAddr = hmsConfig.MacAddr;
            _configHandler.StartConfig(hmsConfig);
        }

        private void HandleScanResponse(object sender, DeviceScanResponseEventArgs e)
        {
            // DeviceScanHandler raises this event on the UI thread, so the bound collection can be
            // changed here directly.
            Devices.Add(new DeviceDataItem { DeviceData = new DeviceData(e) });
        }

        private void HandleScanFinished(object sender, UdpScanFinishedEventArgs e)
        {
            // The log is written after every finished scan; the returned success flag is not
            // checked.
            DataExporter.StoreStringList(App.SCAN_LOG_FILE, _scanHandler.LogMsg);
            HeadingText = string.Format(DeviceData._res.GetString("scanFinished_Text"), e.ResponseCount);
        }

        private void HandleConfigResponse(object sender, HMSConfigResponseEventArgs e)
        {
            string replyText = "";
            // The extra reply text is shown only for an unknown-error result; otherwise an empty
            // string fills that slot of the format.
            if (e.ConfigResult == HMSConfigResult.ErrUnknown)
            {
                replyText = e.ErrUnknown;
            }
            HeadingText = string.Format(DeviceData._res.GetString("configResponse_Text"), _configMacAddr, e.ConfigResult, replyText);
        }

        private void HandleConfigFinished(object sender, HMSConfigFinishedEventArgs e)
        {
            // The heading changes here only when no reply came; otherwise the text set by
            // HandleConfigResponse stays.
            if (e.UdpBroadcastResult.ResponseCount == 0)
            {
                HeadingText = string.Format(DeviceData._res.GetString("configNoResponse_Text"), e.MacAddr);
            }
        }
    }

    /// <summary>
    /// Display copy of one scan response; the resource manager for the window's texts is also kept
    /// here.
    /// </summary>
    public class DeviceData : DeviceScanResponseEventArgs
    {

        public DeviceData(DeviceScanResponseEventArgs scanResponse)
        {
            this.RemoteIpAddr = scanResponse.RemoteIpAddr;
            // RemoteMacAddr is not set because the one in Mac Eth and Mac WLAN cannot be differenciated from the rest of the information
            this.IpAddrEth = scanResponse.IpAddrEth;
            this.MacAddrEth = scanResponse.MacAddrEth;
            this.SubnetMaskEth = scanResponse.SubnetMaskEth;
            this.GatewayEth = scanResponse.GatewayEth;
            this.DhcpEth = scanResponse.DhcpEth;
            this.IpAddrWlan = scanResponse.IpAddrWlan;
            this.MacAddrWlan = scanResponse.MacAddrWlan;
            this.SubnetMaskWlan = scanResponse.SubnetMaskWlan;
            this.GatewayWlan = scanResponse.GatewayWlan;
            this.DhcpWlan = scanResponse.DhcpWlan;
            this.IpAddrService = scanResponse.IpAddrService;
            this.SubnetMaskService = scanResponse.SubnetMaskService;
            this.IpAddrWlanAP = scanResponse.IpAddrWlanAP;
            this.SubnetMaskWlanAP = scanResponse.SubnetMaskWlanAP;
            this.Version = scanResponse.Version;
            // LedNetworkDevice is not set because the one in Mac Eth and Mac WLAN cannot be differenciated from the rest of the information
            // Service is not set because cannot be differenciated from the rest of the information
            this.Name = scanResponse.Name;
           

            if (scanResponse.RemoteIpAddr == scanResponse.IpAddrEth)
            {
                IpAddrWlan = "-";
                MacAddrWlan = "-";
                SubnetMaskWlan = "-";
                GatewayWlan = "-";
            }
            else if (scanResponse.RemoteIpAddr == scanResponse.IpAddrWlan)
            {
                IpAddrEth = "-";
                MacAddrEth = "-";
                SubnetMaskEth = "-";
                GatewayEth = "-";
            }
            else if (scanResponse.RemoteIpAddr == scanResponse.IpAddrWlanAP)
            {
                // A reply over the access-point address is shown as WLAN: Ethernet is blanked and
                // the WLAN address and mask take the access-point values, while the WLAN MAC and
                // gateway keep their copied values.
                IpAddrEth = "-";
                MacAddrEth = "-";
                SubnetMaskEth = "-";
                GatewayEth = "-";

                // All other properties refer to WLAN

                IpAddrWlan = scanResponse.IpAddrWlanAP;
                SubnetMaskWlan = scanResponse.SubnetMaskWlanAP;
            }
        }

        internal static ResourceManager _res = new ResourceManager("XCplusDeviceSearch.Resources.LanguageResources.Local.MainWindowRes", typeof(App).Assembly);
    }

    public class DeviceDataItem :ViewModelBase
    {
        private bool _isSelected = false;

        public DeviceData DeviceData { get; set; }
        public bool IsSelected
        {
            get { return this._isSelected; }
            set 
            { 
                // The notification fires only on a real change, so setting the same value again
                // raises nothing.
                if(value != this._isSelected)
                {
                     this._isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
