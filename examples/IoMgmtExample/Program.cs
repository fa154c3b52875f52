/*
 * Prints a printer's IoMgmt state over LEDM and, given extra arguments, asks it to join a Wi-Fi
 * network and reads back its active profile. Main builds one LedmIoMgmtInterface over an object
 * manager for the URL in args[0] and stops with exit code 1 when Supported is false. Otherwise it
 * reads the adapters, link state, counters, profiles, a scan and VSA codes, then calls
 * SetWifiAdapterRadioOn. Ssid and Describe turn byte SSIDs and profiles into console text.
 */
using System;
using System.Linq;
using System.Text;
using Com.HP.App.HPTools.LogTools;
using Com.HP.HPXML.DD;
using Com.HP.HPXML.DD.DDWifi;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;
using Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects;

namespace IoMgmtExample
{
    /// <summary>
    /// Reads a printer's IoMgmt resources and, given "ssid encryption passphrase", joins that network.
    /// Usage: IoMgmtExample http://printer[:port] [ssid encryption passphrase]
    /// </summary>
    public static class Program
    {
        public static int Main(String[] args)
        {
            var logger = new HPLogger(Console.Error);
            var ioMgmt = new LedmIoMgmtInterface(new LedmXmlObjectManager(args[0], logger));
            Console.WriteLine("Supported: " + ioMgmt.Supported);
            // Returning 1 here skips every query below, including the join.
            if (!ioMgmt.Supported)
            {
                return 1;
            }
            Console.WriteLine("Adapters: " + String.Join(", ", ioMgmt.GetAdapters().Adapter.Select(a => a.HardwareConfig.Name)));
            Console.WriteLine("Wireless supported: " + ioMgmt.IsWirelessSupported() + " / " + ioMgmt.GetIsWirelessSupported());
            Console.WriteLine("Ethernet cable connected: " + ioMgmt.GetIsEthernetCableConnected());
            Console.WriteLine("Associated with a network: " + ioMgmt.GetIsDeviceAssociatedWithANetwork());
            Console.WriteLine("Current network: " + Ssid(ioMgmt.GetCurrentWiFiNetwork()?.SSID));
            Console.WriteLine("Wi-Fi MAC address: " + ioMgmt.GetCurrentWiFiHardwareAddress());
            var stats = ioMgmt.GetWifiAdapterNetworkStats();
            Console.WriteLine("Network stats: " + stats.TotalPacketsReceived + " packets received, " + stats.TotalPacketsTransmitted + " transmitted");
            Console.WriteLine("Profiles: " + String.Join(", ", ioMgmt.GetProfiles().Profile.Select(p => Describe(p))));
            Console.WriteLine("Profile Active: " + Describe(ioMgmt.GetSpecificProfile("Active")));
            var networks = ioMgmt.GetWifiNetworks().WifiNetwork;
            Console.WriteLine("Network scan: " + String.Join(", ", networks.Select(n => Ssid(n.SSID) + " (" + n.EncryptionType + ")")));
            // The first scan result's SSID is reused for the SSID-filtered scan; for example, the
            // bytes of "Home" become the string Home.
            var ssid = Ssid(networks[0].SSID);
            Console.WriteLine("Scan for " + ssid + ": " + String.Join(", ", ioMgmt.GetWifiNetworksSSID(ssid).WifiNetwork.Select(n => Ssid(n.SSID))));
            Console.WriteLine("VSA codes: " + String.Join(", ", ioMgmt.GetVSAErrorCodes().VsaCode));
            Console.WriteLine("Radio on: " + ioMgmt.SetWifiAdapterRadioOn());
            // Three or more arguments mean an SSID and an encryption type were given; the
            // passphrase in args[3] is optional.
            if (args.Length > 2)
            {
                // Enum.Parse is case-sensitive and takes member names such as wep or aes; an
                // unknown name throws ArgumentException.
                var encryption = Enum.Parse<EncryptionType>(args[2]);
                // RSN encryption follows the chosen type: tkip maps to RsnEncryption.tkip, and
                // every other type, wep and none included, maps to aes. AccessPointPassPhraseBytes
                // stays null, so the text passphrase is the one used.
                var credentials = new LedmWiFiNetworkArchitecture
                {
                    AccessPointSSID = args[1],
                    AccessPointEncryptionType = encryption,
                    AccessPointPassPhrase = args.Length > 3 ? args[3] : null,
                    AccessPointRsnEncryption = encryption == EncryptionType.tkip ? RsnEncryption.tkip : RsnEncryption.aes,
                    AccessPointWEPKeyArrayIndex = WEPKeyIndex.wepArray1
                };
                Console.WriteLine("Joined " + args[1] + ": " + ioMgmt.SetWifiNetworkAssociation(credentials));
                Console.WriteLine("Active profile read back: " + Describe(ioMgmt.GetSpecificProfile("Active")));
            }
            return 0;
        }

        private static String Ssid(Byte[] ssid)
        {
            // ASCII decoding turns each byte above 127 into '?'.
            return ssid == null ? "(none)" : Encoding.ASCII.GetString(ssid);
        }

        /// <summary>
        /// A profile's SSID, encryption, authentication and key, the key by its kind and length only.
        /// </summary>
        private static String Describe(Profile profile)
        {
            // The XmlElement mapping on AdapterProfile.Item deserializes only WifiProfile.
            var wifiProfile = (WifiProfile)profile.AdapterProfile.Item;
            // An authentication mode absent from the document prints as "open".
            var authentication = wifiProfile.AuthenticationModeSpecified ? wifiProfile.AuthenticationMode.ToString() : "open";
            // A null KeyInfo falls to "no key" through the null-conditional. A WPA2 passphrase of
            // 12 bytes prints as "wpa2 passphrase of 12 bytes", and only the first WEP key is
            // measured.
            var key = wifiProfile.KeyInfo?.Item switch
            {
                WpaPassPhraseInfo wpa => wpa.RsnAuthorization + " passphrase of " + wpa.PassPhrase.Length + " bytes",
                WepKeys wep => wep.WEPBitDepth + " key of " + wep.WepKey[0].WepKey1.Length + " bytes",
                _ => "no key"
            };
            // Yields, for example, "Home [aes, wpaPsk, wpa2 passphrase of 12 bytes]".
            return Ssid(wifiProfile.SSID) + " [" + wifiProfile.EncryptionType + ", " + authentication + ", " + key + "]";
        }
    }
}
