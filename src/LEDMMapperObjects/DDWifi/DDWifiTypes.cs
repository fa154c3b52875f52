using System;

namespace Com.HP.HPXML.DD.DDWifi
{
    public enum CommunicationMode
    {
        infrastructure
    }

    public enum EncryptionType
    {
        none,
        wep,
        tkip,
        aes,
        ccmp,
        any
    }

    public enum AuthenticationMode
    {
        openThenShared,
        wpaPsk
    }

    public enum RsnAuthorization
    {
        wpa,
        wpa2
    }

    public enum RsnEncryption
    {
        aes,
        tkip
    }

    public enum WEPBitDepth
    {
        WEP40,
        WEP104
    }

    public enum WEPKeyIndex
    {
        wepArray1
    }

    /// <summary>
    /// The credentials of the access point a caller wants the device to join.
    /// </summary>
    public class LedmWiFiNetworkArchitecture
    {
        public String AccessPointSSID { get; set; }

        public EncryptionType AccessPointEncryptionType { get; set; }

        /// <summary>
        /// The passphrase or WEP key as text; used when AccessPointPassPhraseBytes is null.
        /// </summary>
        public String AccessPointPassPhrase { get; set; }

        public Byte[] AccessPointPassPhraseBytes { get; set; }

        public RsnEncryption AccessPointRsnEncryption { get; set; }

        public WEPKeyIndex AccessPointWEPKeyArrayIndex { get; set; }
    }
}
