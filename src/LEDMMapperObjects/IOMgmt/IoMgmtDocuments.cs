using System;
using System.Xml.Serialization;
using Com.HP.HPXML.DD.DDWifi;

namespace Com.HP.HPXML.DD.LEDMObjects.IOMgmt
{
    public enum OnOff
    {
        ON,
        OFF
    }

    /// <summary>
    /// The device's network adapters.
    /// </summary>
    public class Adapters
    {
        [XmlElement("Adapter")]
        public Adapter[] Adapter { get; set; }
    }

    /// <summary>
    /// One network adapter; also the document of a PUT to an adapter.
    /// </summary>
    public class Adapter
    {
        public HardwareConfig HardwareConfig { get; set; }
    }

    /// <summary>
    /// An adapter's hardware configuration.
    /// </summary>
    public class HardwareConfig
    {
        public String Name { get; set; }

        public String DeviceConnectivityPortType { get; set; }

        public String MacAddress { get; set; }

        public Boolean IsConnected { get; set; }

        [XmlIgnore]
        public Boolean IsConnectedSpecified { get; set; }

        public OnOff Power { get; set; }

        [XmlIgnore]
        public Boolean PowerSpecified { get; set; }

        /// <summary>
        /// The network a Wi-Fi adapter is joined to.
        /// </summary>
        public WifiNetwork WifiNetwork { get; set; }
    }

    /// <summary>
    /// The Wi-Fi adapter's traffic counters.
    /// </summary>
    public class NetworkStats
    {
        public Int64 TotalPacketsReceived { get; set; }

        public Int64 TotalPacketsTransmitted { get; set; }
    }

    /// <summary>
    /// The Wi-Fi adapter's stored profiles.
    /// </summary>
    public class Profiles
    {
        [XmlElement("Profile")]
        public Profile[] Profile { get; set; }
    }

    /// <summary>
    /// One profile; the active profile is the network the adapter joins.
    /// </summary>
    public class Profile
    {
        public AdapterProfile AdapterProfile { get; set; }
    }

    public class AdapterProfile
    {
        [XmlElement("WifiProfile", typeof(WifiProfile))]
        public Object Item { get; set; }
    }

    public class WifiProfile
    {
        [XmlElement(DataType = "hexBinary")]
        public Byte[] SSID { get; set; }

        public CommunicationMode CommunicationMode { get; set; }

        [XmlIgnore]
        public Boolean CommunicationModeSpecified { get; set; }

        public EncryptionType EncryptionType { get; set; }

        [XmlIgnore]
        public Boolean EncryptionTypeSpecified { get; set; }

        public AuthenticationMode AuthenticationMode { get; set; }

        [XmlIgnore]
        public Boolean AuthenticationModeSpecified { get; set; }

        public KeyInfo KeyInfo { get; set; }
    }

    /// <summary>
    /// A profile's key: a WPA passphrase or WEP keys.
    /// </summary>
    public class KeyInfo
    {
        [XmlElement("WpaPassPhraseInfo", typeof(WpaPassPhraseInfo))]
        [XmlElement("WepKeys", typeof(WepKeys))]
        public Object Item { get; set; }
    }

    public class WpaPassPhraseInfo
    {
        [XmlElement(DataType = "hexBinary")]
        public Byte[] PassPhrase { get; set; }

        public RsnAuthorization RsnAuthorization { get; set; }

        [XmlIgnore]
        public Boolean RsnAuthorizationSpecified { get; set; }

        public RsnEncryption RsnEncryption { get; set; }

        [XmlIgnore]
        public Boolean RsnEncryptionSpecified { get; set; }
    }

    public class WepKeys
    {
        public WEPBitDepth WEPBitDepth { get; set; }

        [XmlIgnore]
        public Boolean WEPBitDepthSpecified { get; set; }

        public WEPKeyIndex WEPKeyIndex { get; set; }

        [XmlElement("WepKey")]
        public WepKey[] WepKey { get; set; }
    }

    public class WepKey
    {
        [XmlElement("WepKey", DataType = "hexBinary")]
        public Byte[] WepKey1 { get; set; }

        public WEPKeyIndex WepArrayIndex { get; set; }
    }

    /// <summary>
    /// The networks a Wi-Fi scan found.
    /// </summary>
    public class WifiNetworks
    {
        [XmlElement("WifiNetwork")]
        public WifiNetwork[] WifiNetwork { get; set; }
    }

    public class WifiNetwork
    {
        [XmlElement(DataType = "hexBinary")]
        public Byte[] SSID { get; set; }

        public EncryptionType EncryptionType { get; set; }
    }

    /// <summary>
    /// The Wi-Fi adapter's VSA error codes.
    /// </summary>
    public class VsaCodes
    {
        [XmlElement("VsaCode")]
        public String[] VsaCode { get; set; }
    }
}
