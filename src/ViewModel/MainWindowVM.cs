using System;
using System.Linq;
using System.Resources;
using System.Windows;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.Communication.Network;
using XCplusDeviceSearch.Communication.Scanner;
using XCplusDeviceSearch.Dialogs;
using XCplusDeviceSearch.Services;

namespace XCplusDeviceSearch.ViewModel
{
    /// <summary>
    /// Holds a copy of one scan response for display. Fields of the interface the reply did not
    /// come from are replaced with "-".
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
           

            // RemoteIpAddr decides which interface answered, and the first match wins. An address
            // shared by Eth and WLAN counts as Ethernet. If nothing matches, every field keeps its
            // reported value.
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
                // Reply came through the access point. The AP address and mask are shown in the
                // WLAN columns, while MacAddrWlan and GatewayWlan keep their reported values.
                IpAddrEth = "-";
                MacAddrEth = "-";
                SubnetMaskEth = "-";
                GatewayEth = "-";

                // All other properties refer to WLAN

                IpAddrWlan = scanResponse.IpAddrWlanAP;
                SubnetMaskWlan = scanResponse.SubnetMaskWlanAP;
            }
        }

        private static ResourceManager _res = new ResourceManager("XCplusDeviceSearch.Resources.LanguageResources.Local.MainWindowRes", typeof(App).Assembly);
    }

    /// <summary>
    /// List row wrapper. Selection state lives here, so selecting a row never modifies the
    /// DeviceData it shows.
    /// </summary>
    public class DeviceDataItem :ViewModelBase
    {
        private bool _isSelected = false;

        public DeviceData DeviceData { get; set; }
        public bool IsSelected
        {
            get { return this._isSelected; }
            set 
            { 
                // PropertyChanged is raised only on an actual change, so assigning the same value
                // does not notify bindings.
                if(value != this._isSelected)
                {
                     this._isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
