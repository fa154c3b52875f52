/*
 * Wraps a device's I/O management manifest so callers can read network adapters, Wi-Fi profiles,
 * scanned networks, network statistics and VSA codes, and can switch the Wi-Fi radio on or
 * associate with an access point. Construction asks the shared LedmXmlObjectManager for the
 * manifest object and picks an interface version from the namespaces it reports; Supported becomes
 * true only when a version matches. Each getter asks the manifest for the URI and root element
 * type of one resource and then has the manager perform the GET, returning null when either step
 * yields nothing. The adapter queries all go through GetAdapters and find the Wi-Fi or Ethernet
 * adapter by name or port type, while the set methods build partial objects that the manager sends
 * as PUT requests.
 */
using System;
using System.Text;

using Com.HP.HPXML.DD;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;
using Com.HP.HPXML.DD.DDWifi;
using Com.HP.HPXML.DD.LEDMObjects.LedmManifestHelper;
using Com.HP.App.HPTools.LogTools;
using System.Threading;

namespace Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects
{
    /// <summary>
    /// This class defines the LEDM interface for Io Manifest.
    /// </summary>
    public class LedmIoMgmtInterface : LowEndDataModel
    {
        #region  Private constants.

        /// <summary>
        /// Namespace pair registered as the single candidate version in the private constructor;
        /// the public constructor passes the manifest's namespaces to
        /// DetermineBestInterfaceVersion, and Supported turns true only if TreeTypeVersion is
        /// non-null afterwards.
        /// </summary>
        static readonly string[] V1 = {
			"http://www.hp.com/schemas/imaging/con/ledm/iomgmt/2008/11/30",
			"http://www.hp.com/schemas/imaging/con/ledm/iomgmtcap/2009/07/21"
		};

        /// <summary>
        /// Response code compared as a string against CurrentResponseCode in the two network scan
        /// getters; when the body is null and the code equals this value, the request is retried,
        /// and any other code on a null body ends the attempt at once.
        /// </summary>
        private const string ACCEPT_RESPONSE = "202";

        /// <summary>
        /// Upper bound for the scan retries; with the 500 ms sleep taken before each retry check, a
        /// device that keeps answering 202 is polled 120 times, for about 60 seconds of sleeping,
        /// before null is returned.
        /// </summary>
        private const int MAX_RETRIES = 120;

        #endregion

        #region Private fields

        /// <summary>
        /// Manager that performs every GET and PUT and supplies the logger and the last response
        /// code; the public constructor rejects null, so it is set for every method.
        /// </summary>
        private LedmXmlObjectManager _ledmXmlObjManager;

        /// <summary>
        /// Manifest object that maps each resource to its URI and root element type; it stays
        /// unassigned if NoIoMgmtManifestException is thrown before the assignment in the
        /// constructor.
        /// </summary>
        private hpLedmIoMgmt _ioMgmtManifest;

        /// <summary>
        /// Retry count used by GetWifiNetworks and GetWifiNetworksSSID across their recursive
        /// calls; every return path that ends a sequence sets it back to zero, so the next call
        /// starts counting from zero again.
        /// </summary>
        private short _retryCounter;

        /// <summary>
        /// Taken from the manager's CurrentLogger in the constructor, so this class and the manager
        /// write to one log.
        /// </summary>
        private HPLogger _logger;

        #endregion

        #region Private methods

        /// <summary>
        /// Default constructor for the LedmIoMgmtInterface class.  Cannot be publicly accessed,
        /// must use the ctor with a LedmXmlObjectManager as the parameter.
        /// </summary>
        private LedmIoMgmtInterface()
        {
            // Starts as unsupported; only the public constructor can turn this on, after a version
            // match.
            Supported = false;
            // Registers V1 as an array holding one version, so a candidate list exists before the
            // public constructor checks the manifest namespaces.
            RegisterInterfaceVersions = new[] { V1 };
        }

        #region Manifest helper methods

        #endregion

        #region Set helper methods

        /// <summary>
        /// Method checks to see if the object and it's adapter array are valid before any attempts to access/use.
        /// </summary>
        /// <param name="adapters"></param>
        /// <returns></returns>
        private bool IsAdaptersValid(LEDMObjects.IOMgmt.Adapters adapters)
        {
            // True only when the wrapper, its Adapter array and at least one element exist; an
            // empty array counts as invalid, so callers skip their loops and return their default
            // values.
            return (null != adapters &&
                    null != adapters.Adapter &&
                    adapters.Adapter.Length > 0);
        }

        /// <summary>
        /// Converts a WEP key string into key bytes: 5 or 13 characters are taken as ASCII text,
        /// one byte per character (40 or 104 bits), and any other length is read as hexadecimal
        /// digits, so 10 digits give 5 bytes and 26 give 13. A null passPhrase fails at the Length
        /// read.
        /// </summary>
        private byte[] GetWEPPassPhrase(string passPhrase)
        {
            
                _logger.LogInfo("**** Entering GetWEPPassPhrase ****", LogMessageType.Debug);

                var numOfPassPhraseChars = passPhrase.Length;
               

                // Both ASCII cases return without writing the exit log line; only the hex path
                // logs the length and the exit.
                switch (numOfPassPhraseChars)
                {
                    case 5:
                        return Encoding.ASCII.GetBytes(passPhrase);
                       
                    case 13:
                        return  Encoding.ASCII.GetBytes(passPhrase);
                       
                    default:
                        _logger.LogInfo("Pass phrase length is " + numOfPassPhraseChars, LogMessageType.Informational);
                        _logger.LogInfo("---- Exiting GetWEPPassPhrase ----", LogMessageType.Debug);
                        return HexStringToByteArray(passPhrase);
                       
                       
                }
            
        }

        /// <summary>
        /// Parses pairs of hex digits into bytes, high digit first; the output length is Hex.Length
        /// / 2, and an odd length makes the last pair read one index past the end, which throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static byte[] HexStringToByteArray(string Hex)
        {
            var hexLength = Hex.Length / 2;
            var Bytes = new byte[hexLength];
            // Indexed by the upper-cased character code minus 48, the code of '0': indices 0-9
            // hold the digits, the seven entries for the characters between '9' and 'A' are zero,
            // and 'A' to 'F' at 17-22 hold 10 to 15. Characters below '0' or above 'F' index out
            // of range and throw.
            int[] Base16LookupArray =
                {
                    0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15
                };
            int j = 0;

            for (int i = 0; i < Hex.Length; i += 2)
            {
                // Example: "3f" gives '3' as 51 - 48 = 3 and 'f' upper-cased to 'F' as 70 - 48 =
                // 22, which looks up 15, so the byte is (3 << 4) | 15 = 0x3F = 63.
                Bytes[j] = (byte)((Base16LookupArray[char.ToUpper(Hex[i]) - 48] << 4) | Base16LookupArray[char.ToUpper(Hex[i + 1]) - 48]);
                j++;
            }

            return Bytes;
        }
        #endregion

        /// <summary>
        /// Always throws: this mapper only reads the manifest, and its set methods build their own
        /// request objects instead of serializing this instance.
        /// </summary>
        public override String ExtractXmlData()
        {
            throw new NotSupportedException("Set operation not supported with Manifest");
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructs an LedmIoMgmtInterface instance  
        /// </summary>
        public LedmIoMgmtInterface(LedmXmlObjectManager ledmXmlObjManager):this()
        {
            // Rejecting null here keeps _ledmXmlObjManager set for every method, all of which
            // dereference it without checking.
            if (ledmXmlObjManager == null)
            {
                throw new InvalidOperationException("ledmXmlObjManager parameter cannot be null");
            }
            _ledmXmlObjManager = ledmXmlObjManager;

            // The logger has to be assigned before the first LogInfo call below, which uses the
            // field directly.
            _logger = _ledmXmlObjManager.CurrentLogger;
            // Measure QC TTR: activating Logger
            _logger.LogInfo("**** Entering LedmIoMgmtInterface Constructor ****", LogMessageType.Debug);
            // Measure QC TTR: activating Logger
            _logger.LogInfo("Logger instantiated in LedmIoMgmtInterface.", LogMessageType.Informational);
            _logger.LogInfo("Calling GetInterfaceObject.", LogMessageType.Informational);
            try
            {
                // If NoIoMgmtManifestException is thrown anywhere in this block, the rest is
                // skipped, Supported keeps the false set by the private constructor, and
                // _ioMgmtManifest may be left unassigned.
                _ioMgmtManifest = (hpLedmIoMgmt)_ledmXmlObjManager.GetInterfaceObject(typeof(hpLedmIoMgmt));
                //Measure QC TTR: It makesure this function call is successfully executed
                _logger.LogInfo("Successfully returned from GetInterfaceObject.", LogMessageType.Informational);
                _logger.LogInfo("Calling DetermineBestInterfaceVersion.", LogMessageType.Informational);
                // The namespaces the manifest reports are what the version choice is made from.
                DetermineBestInterfaceVersion(_ioMgmtManifest.GetInterfaceNamespaces());


                // A non-null TreeTypeVersion means one of the registered versions matched the
                // namespaces just passed in.
                if (TreeTypeVersion != null)
                {
                    Supported = true;
                }
            }
            catch (NoIoMgmtManifestException ex)
            {
                // The exception is logged and not rethrown, so construction still succeeds and
                // callers have to check Supported.
                _logger.LogError("LedmIoMgmtInterface exception/",LogMessageType.Informational);
                _logger.LogError(ex.Message, LogMessageType.Informational);
            }
            _logger.LogInfo("---- Exiting LedmIoMgmtInterface Constructor ----", LogMessageType.Debug);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Method that checks whether the device has a Wifi adapter
        /// </summary>
        /// <returns></returns>
        public Boolean IsWirelessSupported()
        {
            // Matches "wifi" case-sensitively and loops over adapters.Adapter without
            // IsAdaptersValid; GetIsWirelessSupported lower-cases the name and returns false when
            // GetAdapters yields null or an empty array.
            Boolean isWirelessSupported = false;
            var adapters = GetAdapters();
            foreach (LEDMObjects.IOMgmt.Adapter adapter in adapters.Adapter)
            {
                // Stops at the first adapter whose name contains "wifi"; no other adapter property
                // is looked at.
                if (adapter.HardwareConfig.Name.Contains("wifi"))
                {
                    isWirelessSupported = true;
                    break;
                }
            }
            return isWirelessSupported;
        }

        /// <summary>
        /// Method that retrieves the Wifi adapter network stats
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.NetworkStats GetWifiAdapterNetworkStats()
        {
            _logger.LogInfo("**** Entering GetWifiAdapterNetworkStats ****", LogMessageType.Debug);
            LEDMObjects.IOMgmt.NetworkStats networkStats = null;
            // Two-step lookup repeated by the getters below: the manifest supplies the URI and
            // root element type, then the manager issues the GET. Null from either step makes the
            // method return null, and each call makes a new request.
            var networkStatsManifestDetails = _ioMgmtManifest.GetWifiAdapterNetworkStatsManifestDetails();
            if (networkStatsManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                // A direct cast: null passes through unchanged, while a non-null object of another
                // type would throw InvalidCastException.
                var tmp = (LEDMObjects.IOMgmt.NetworkStats)
                    _ledmXmlObjManager.LedmManifestGetRequest(
                        networkStatsManifestDetails.Uri,
                        networkStatsManifestDetails.RootElementType);
                if (tmp != null)
                {
                    _logger.LogInfo("Network stats are valid.", LogMessageType.Informational);
                    networkStats = tmp;
                }
                else
                {
                    _logger.LogError("Network stats are null.", LogMessageType.Informational);
                    _logger.LogError("---- Exiting GetWifiAdapterNetworkStats ----", LogMessageType.Debug);
                }
            }
            else
            {
                _logger.LogError("Manifest details are null. WIFI probably not supported on this device.", LogMessageType.Informational);
                _logger.LogError("---- Exiting GetWifiAdapterNetworkStats ----", LogMessageType.Debug);
            }
            return networkStats;
        }

        /// <summary>
        /// Method that retrieves the Device Adapters
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.Adapters GetAdapters()
        {
            _logger.LogInfo("**** Entering GetAdapters ****", LogMessageType.Debug);
            LEDMObjects.IOMgmt.Adapters adapters = null;
            // Every adapter query and both set methods call this, so each of them issues its own
            // GET for the adapter list instead of reusing an earlier result.
            var adaptersManifestDetails = _ioMgmtManifest.GetAdaptersManifestDetails();
            if (adaptersManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.Adapters)
                    _ledmXmlObjManager.LedmManifestGetRequest(
                    adaptersManifestDetails.Uri,
                    adaptersManifestDetails.RootElementType);
                if (tmp != null)
                {
                    _logger.LogInfo("Device adapters are valid.", LogMessageType.Informational);
                    adapters = tmp;
                }
                else
                {
                    _logger.LogError("Device adapters are null.", LogMessageType.Informational);
                    _logger.LogError("---- Exiting GetAdapters ----", LogMessageType.Debug);
                }
            }
            else
            {
                _logger.LogError("Manifest details are null.", LogMessageType.Informational);
                _logger.LogError("---- Exiting GetAdapters ----", LogMessageType.Debug);
            }
            return adapters;
        }

        /// <summary>
        /// Method that retrieves a specific Device Profile
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.Profile GetSpecificProfile(string id)
        {
            _logger.LogInfo("**** Entering GetSpecificProfile ****", LogMessageType.Debug);
            LEDMObjects.IOMgmt.Profile profile = null;
            // The id is passed to the manifest, which returns the details for that one profile;
            // null details make the method return null without sending a request.
            var profileManifestDetails = _ioMgmtManifest.GetWifiProfileManifestDetails(id);
            if (profileManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.Profile)
                    _ledmXmlObjManager.LedmManifestGetRequest(profileManifestDetails.Uri, profileManifestDetails.RootElementType);
                if (tmp != null)
                {
                    _logger.LogInfo("Device profile is valid.", LogMessageType.Informational);
                    profile = tmp;
                }
                else
                {
                    _logger.LogError("Device profile is null.", LogMessageType.Informational);
                    _logger.LogError("---- Exiting GetSpecificProfile ----", LogMessageType.Debug);
                }
            }
            else
            {
                _logger.LogError("Manifest details are null. WIFI probably not supported on this device.", LogMessageType.Informational);
                _logger.LogError("---- Exiting GetSpecificProfile ----", LogMessageType.Debug);
            }
            return profile;
        }

        /// <summary>
        /// Method that retrieves the Device Profiles
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.Profiles GetProfiles()
        {
            _logger.LogInfo("**** Entering GetProfiles ****", LogMessageType.Debug);
            LEDMObjects.IOMgmt.Profiles profiles = null;
            // Reads the whole profile collection in one GET, against the single-profile lookup of
            // GetSpecificProfile.
            var profilesManifestDetails = _ioMgmtManifest.GetWifiProfilesManifestDetails();
            if (profilesManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.Profiles)
                    _ledmXmlObjManager.LedmManifestGetRequest(profilesManifestDetails.Uri, profilesManifestDetails.RootElementType);
                if (tmp != null)
                {
                    _logger.LogInfo("Device profiles are valid.", LogMessageType.Informational);
                    profiles = tmp;
                }
                else
                {
                    _logger.LogError("Device profiles are null.", LogMessageType.Informational);
                    _logger.LogInfo("---- Exiting GetProfiles ----", LogMessageType.Debug);
                }
            }
            else
            {
                _logger.LogError("Manifest details are null. WIFI probably not supported on this device.", LogMessageType.Informational);
                _logger.LogError("---- Exiting GetProfiles ----", LogMessageType.Debug);
            }
            return profiles;
        }

        /// <summary>
        /// Method that retrieves the Wifi Networks
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.WifiNetworks GetWifiNetworks()
        {
            _logger.LogInfo("**** Entering GetWifiNetworks ****", LogMessageType.Debug);
            // Unlike the other getters, a null body is not final here: the method calls itself
            // again while the device keeps answering 202, keeping its count in _retryCounter
            // across the recursion.
            var networksManifestDetails = _ioMgmtManifest.GetWifiNetworksManifestDetails();
            if (networksManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.WifiNetworks)
                    _ledmXmlObjManager.LedmManifestGetRequest(networksManifestDetails.Uri, networksManifestDetails.RootElementType);
                if (tmp != null)
                {

                    _logger.LogInfo("Device Wifi Networks are valid.", LogMessageType.Informational);
                    // Resetting on success matters because the counter is an instance field:
                    // without it, a later scan would start with the earlier retries already
                    // counted.
                    _retryCounter = 0;
                    return tmp;
                }
                else
                {
                    _logger.LogError("Device accepted the request but has not yet given us a valid response.", LogMessageType.Informational);
                    // Only the 202 accepted-but-pending answer is retried; a null body with any
                    // other response code returns null immediately.
                    if (_ledmXmlObjManager.CurrentResponseCode.Equals(ACCEPT_RESPONSE))
                    {
                        // Trace: the first pending answer makes the counter 1, the thread sleeps,
                        // and 1 < 120 so the call repeats; after the 120th pending answer it
                        // becomes 120, the check fails and null is returned, after 120 requests.
                        _retryCounter++;
                        _logger.LogError("Sleeping 500 miliseconds.", LogMessageType.Informational);
                        Thread.Sleep(500);
                        if (_retryCounter < MAX_RETRIES)
                        {
                            _logger.LogError("Retrying GetWifiNetworks call again.", LogMessageType.Informational);
                            // Each retry adds a stack frame; the innermost call's result, with the
                            // counter already reset, is returned unchanged through all outer
                            // frames.
                            return GetWifiNetworks();
                        }
                        _logger.LogError("Maximum retries hit. Exiting.", LogMessageType.Informational);
                        _logger.LogInfo("---- Exiting GetWifiNetworks ----", LogMessageType.Debug);
                        _retryCounter = 0;
                        return null;
                    }
                    _logger.LogError("A valid response was not received.", LogMessageType.Informational);
                    _logger.LogError("---- Exiting GetWifiNetworks ----", LogMessageType.Debug);
                    _retryCounter = 0;
                    return null;
                }
            }
            else
            {
                _logger.LogError("Manifest details are null. WIFI probably not supported on this device.", LogMessageType.Informational);
                _logger.LogError("---- Exiting GetWifiNetworks ----", LogMessageType.Debug);
                _retryCounter = 0;
                return null;
            }
        }

        /// <summary>
        /// Method that retrieves the Wifi Network via a SSID
        /// </summary>
        /// <returns></returns>
        public LEDMObjects.IOMgmt.WifiNetworks GetWifiNetworksSSID(string ssid)
        {
            _logger.LogInfo("**** Entering GetWifiNetworksSSID ****", LogMessageType.Debug);
            // Same 202 retry scheme as GetWifiNetworks, with the ssid passed to the manifest to
            // select the matching resource and passed again on every retry.
            var networksManifestDetails = _ioMgmtManifest.GetWifiNetworksSsidManifestDetails(ssid);
            if (networksManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.WifiNetworks)
                    _ledmXmlObjManager.LedmManifestGetRequest(networksManifestDetails.Uri, networksManifestDetails.RootElementType);
                if (tmp != null)
                {

                    _logger.LogInfo("Returned Networks are valid.", LogMessageType.Informational);
                    _retryCounter = 0;
                    return tmp;
                }
                else
                {
                    _logger.LogError("Device accepted the request but has not yet given us a valid response.", LogMessageType.Informational);
                    if (_ledmXmlObjManager.CurrentResponseCode.Equals(ACCEPT_RESPONSE))
                    {
                        _retryCounter++;
                        _logger.LogError("Sleeping 500 miliseconds.", LogMessageType.Informational);
                        Thread.Sleep(500);
                        if (_retryCounter < MAX_RETRIES)
                        {
                            _logger.LogError("Retrying GetWifiNetworksSSID call again.", LogMessageType.Informational);
                            // The counter is the same field GetWifiNetworks uses; both reset it on
                            // every exit, so calls made one after another do not affect each
                            // other's count.
                            return GetWifiNetworksSSID(ssid);
                        }
                        _logger.LogError("Maximum retries hit. Exiting.", LogMessageType.Informational);
                        _logger.LogInfo("---- Exiting GetWifiNetworksSSID ----", LogMessageType.Debug);
                        _retryCounter = 0;
                        return null;
                    }
                    _logger.LogError("A valid response was not received.", LogMessageType.Informational);
                    _logger.LogInfo("---- Exiting GetWifiNetworksSSID ----", LogMessageType.Debug);
                    _retryCounter = 0;
                    return null;
                }
            }
            else
            {
                _logger.LogError("Manifest details are null. WIFI probably not supported on this device.", LogMessageType.Informational);
                _logger.LogInfo("---- Exiting GetWifiNetworksSSID ----", LogMessageType.Debug);
                _retryCounter = 0;
                return null;
            }
        }

        /// <summary>
        /// Looks for adapters whose port type contains "ethernet" in any letter case and returns
        /// true at the first one reporting IsConnected; unlike the Wi-Fi checks, it keeps scanning
        /// past unconnected Ethernet adapters.
        /// </summary>
        public Boolean GetIsEthernetCableConnected()
        {
            Boolean result = false;
            _logger.LogInfo("**** Entering GetIsEthernetCableConnected ****", LogMessageType.Debug);
            var adapters = GetAdapters();
            if (IsAdaptersValid(adapters))
            {
                for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                {
                    LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                    if (adapter.HardwareConfig.DeviceConnectivityPortType.ToLowerInvariant().Contains("ethernet"))
                    {
                        _logger.LogInfo("Ethernet adapter found.", LogMessageType.Informational);
                        if (adapter.HardwareConfig.IsConnected)
                        {
                            _logger.LogInfo("Ethernet adapter is connected.", LogMessageType.Informational);
                            result = true;
                            break;
                        }
                    }
                }
            }
            _logger.LogInfo("Result equals " + result, LogMessageType.Informational);
            _logger.LogInfo("---- Exiting GetIsEthernetCableConnected ----", LogMessageType.Debug);
            return result;
        }

        /// <summary>
        /// Returns the WifiNetwork of the first adapter whose name contains "wifi", only when its
        /// IsConnected value is present (IsConnectedSpecified) and true; in every other case the
        /// result is null.
        /// </summary>
        public LEDMObjects.IOMgmt.WifiNetwork GetCurrentWiFiNetwork()
        {
            LEDMObjects.IOMgmt.WifiNetwork wifiNetwork = null;
            _logger.LogInfo("**** Entering GetCurrentWiFiNetwork ****", LogMessageType.Debug);
            var adapters = GetAdapters();
            if (IsAdaptersValid(adapters))
            {
                for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                {
                    LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                    if (adapter.HardwareConfig.Name.ToLowerInvariant().Contains("wifi"))
                    {
                        _logger.LogInfo("Wifi adapter found.", LogMessageType.Informational);
                        if (adapter.HardwareConfig.IsConnectedSpecified)
                        {
                            if (adapter.HardwareConfig.IsConnected)
                            {
                                _logger.LogInfo("Wifi adapter is connected.", LogMessageType.Informational);
                                _logger.LogInfo("Returning a WifiNetwork object.", LogMessageType.Informational);
                                return (adapter.HardwareConfig.WifiNetwork);
                            }
                        }
                        // The break ends the search at the first Wi-Fi adapter even when it is not
                        // connected, so later adapters are never considered.
                        break;
                    }
                }
            }
            _logger.LogInfo("---- Exiting GetCurrentWiFiNetwork ----", LogMessageType.Debug);
            return wifiNetwork;
        }

        /// <summary>
        /// Returns the MacAddress of the first Wi-Fi adapter whether or not it is connected;
        /// string.Empty means no Wi-Fi adapter was found or the adapter list could not be read.
        /// </summary>
        public String GetCurrentWiFiHardwareAddress()
        {
            String hardWareAddress = string.Empty;
            _logger.LogInfo("**** Entering GetCurrentWiFiHardwareAddress ****", LogMessageType.Debug);
            var adapters = GetAdapters();
            if (IsAdaptersValid(adapters))
            {
                for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                {
                    LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                    if (adapter.HardwareConfig.Name.ToLowerInvariant().Contains("wifi"))
                    {
                        _logger.LogInfo("Wifi adapter found.", LogMessageType.Informational);
                        _logger.LogInfo("Returning the hardware address.", LogMessageType.Informational);
                        return (adapter.HardwareConfig.MacAddress);
                    }
                }
            }
            _logger.LogInfo("---- Exiting GetCurrentWiFiHardwareAddress ----", LogMessageType.Debug);
            return hardWareAddress;
        }

        /// <summary>
        /// Also used as the guard at the start of both set methods, so those methods send one
        /// adapter GET before building anything.
        /// </summary>
        public Boolean GetIsWirelessSupported()
        {
            Boolean isWirelessSupported = false;
            _logger.LogInfo("**** Entering GetIsWirelessSupported ****", LogMessageType.Debug);
            var adapters = GetAdapters();
            if (IsAdaptersValid(adapters))
            {
                for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                {
                    LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                    if (adapter.HardwareConfig.Name.ToLowerInvariant().Contains("wifi"))
                    {
                        isWirelessSupported = true;
                        break;
                    }
                }
            }
            _logger.LogInfo("The IsWirelesSupported value is " + isWirelessSupported, LogMessageType.Informational);
            _logger.LogInfo("---- Exiting GetIsWirelessSupported ----", LogMessageType.Debug);
            return isWirelessSupported;
        }

        /// <summary>
        /// Reports the first Wi-Fi adapter's IsConnected value; an absent value
        /// (IsConnectedSpecified false), no Wi-Fi adapter or an unreadable list all give false.
        /// </summary>
        public Boolean GetIsDeviceAssociatedWithANetwork()
        {
            Boolean isAssociatedWithANetwork = false;
            _logger.LogInfo("**** Entering GetIsDeviceAssociatedWithANetwork ****", LogMessageType.Debug);
            var adapters = GetAdapters();
            if (IsAdaptersValid(adapters))
            {
                for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                {
                    LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                    if (adapter.HardwareConfig.Name.ToLowerInvariant().Contains("wifi"))
                    {
                        _logger.LogInfo("Wifi adapter found.", LogMessageType.Informational);
                        if (adapter.HardwareConfig.IsConnectedSpecified)
                        {
                            isAssociatedWithANetwork = adapter.HardwareConfig.IsConnected;
                            _logger.LogInfo("The IsAssociatedWithANetwork value is " + isAssociatedWithANetwork, LogMessageType.Informational);
                        }
                        break;
                    }
                }
            }
            _logger.LogInfo("---- Exiting GetIsDeviceAssociatedWithANetwork ----", LogMessageType.Debug);
            return isAssociatedWithANetwork;
        }
        /// <summary>
        /// Method that retrieves the VSA Error Codes.
        /// </summary>
        /// <returns>An VsaCodes object containing the VSA error codes in the XML format</returns>
        public LEDMObjects.IOMgmt.VsaCodes GetVSAErrorCodes()
        {
            _logger.LogInfo("**** Entering GetVSAErrorCodes ****", LogMessageType.Debug);
            LEDMObjects.IOMgmt.VsaCodes vsaCodes = null;
            // Same lookup as the other getters, but null from either step is logged as information
            // that no codes exist rather than as an error; null is returned in both cases.
            var vsaCodesManifestDetails = _ioMgmtManifest.GetWifiVsaCodesManifestDetails();
            if (vsaCodesManifestDetails != null)
            {
                _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                var tmp = (LEDMObjects.IOMgmt.VsaCodes)
                    _ledmXmlObjManager.LedmManifestGetRequest(vsaCodesManifestDetails.Uri, vsaCodesManifestDetails.RootElementType);
                if (tmp != null)
                {
                    _logger.LogInfo("VSA codes are found.", LogMessageType.Informational);
                    _logger.LogInfo("---- Exiting GetVSAErrorCodes ----", LogMessageType.Debug);
                    vsaCodes = tmp;
                }
                else
                {
                    _logger.LogInfo("No VSA codes are found.", LogMessageType.Informational);
                    _logger.LogInfo("---- Exiting GetVSAErrorCodes ----", LogMessageType.Debug);
                }
            }
            else
            {
                _logger.LogInfo("No VSA codes are found.", LogMessageType.Informational);
                _logger.LogInfo("---- Exiting GetVSAErrorCodes ----", LogMessageType.Debug);
            }
            return vsaCodes;
        }
        #region Set Section.

        /// <summary>
        /// Method that turns on the Wifi adapter radio
        /// </summary>
        /// <returns></returns>
        public Boolean SetWifiAdapterRadioOn()
        {
            Boolean result = false;
            _logger.LogInfo("**** Entering SetWifiAdapterRadioOn ****", LogMessageType.Debug);
            // Returns false without sending any request when no adapter name contains "wifi".
            if (GetIsWirelessSupported())
            {                
                _logger.LogInfo("Verified this is a wireless device.", LogMessageType.Informational);
                // Builds a partial adapter carrying only the power setting; PowerSpecified is set
                // next to the value, following the XmlSerializer convention that decides whether
                // an optional value-type member is written.
                LEDMObjects.IOMgmt.Adapter adapterObject = new LEDMObjects.IOMgmt.Adapter();
                adapterObject.HardwareConfig = new LEDMObjects.IOMgmt.HardwareConfig();
                adapterObject.HardwareConfig.Power = OnOff.ON;
                adapterObject.HardwareConfig.PowerSpecified = true;

                var wifiAdapterManifestDetails = _ioMgmtManifest.GetWifiAdapterManifestDetails();
                if (wifiAdapterManifestDetails != null)
                {
                    _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                    // The PUT's outcome is not inspected here; success is judged only by reading
                    // the adapter list back below.
                    _ledmXmlObjManager.LedmManifestPutRequest(wifiAdapterManifestDetails.Uri, adapterObject);
                    _logger.LogInfo("Put request completed.", LogMessageType.Informational);
                    // A new instance on the same manager repeats the manifest lookup and version
                    // check, and its GetAdapters performs the verifying GET.
                    LedmIoMgmtInterface ledmIoMgmtInterface = new LedmIoMgmtInterface(_ledmXmlObjManager);
                    _logger.LogInfo("Verifying radio is on.", LogMessageType.Informational);

                    var adapters = ledmIoMgmtInterface.GetAdapters();
                    if (IsAdaptersValid(adapters))
                    {
                        for (int ii = 0; ii < adapters.Adapter.Length; ii++)
                        {
                            LEDMObjects.IOMgmt.Adapter adapter = adapters.Adapter[ii];
                            if (adapter.HardwareConfig.Name.ToLowerInvariant().Contains("wifi"))
                            {
                                _logger.LogInfo("Wifi adapter found.", LogMessageType.Informational);
                                // Only the first Wi-Fi adapter is checked; result becomes true
                                // only if it now reports power ON.
                                if (adapter.HardwareConfig.Power == OnOff.ON)
                                {
                                    result = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            _logger.LogInfo("SetWifiAdapterRadioOn value is " + result, LogMessageType.Informational);
            _logger.LogInfo("---- Exiting SetWifiAdapterRadioOn ----", LogMessageType.Debug);
            return result;
        }

        /// <summary>
        /// Builds an infrastructure Wi-Fi profile from the credentials and PUTs it to the
        /// active-profile resource; true means the PUT call returned, not that the device joined
        /// the network. Types tkip, aes, ccmp and any take the WPA-PSK branch, wep takes the WEP
        /// branch, and any other non-none type leaves KeyInfo unset.
        /// </summary>
        public Boolean SetWifiNetworkAssociation(LedmWiFiNetworkArchitecture accessCredentials)
        {
            Boolean result = false;
            int numOfPassPhraseChars=0;
            _logger.LogInfo("**** Entering SetWifiNetworkAssociation ****", LogMessageType.Debug);
            if (GetIsWirelessSupported())
            {
                _logger.LogInfo("Verified this is a wireless device.", LogMessageType.Informational);

                LEDMObjects.IOMgmt.Profile profile = new LEDMObjects.IOMgmt.Profile();
                profile.AdapterProfile = new LEDMObjects.IOMgmt.AdapterProfile();
                LEDMObjects.IOMgmt.WifiProfile wifiProfile = new LEDMObjects.IOMgmt.WifiProfile();
                // The SSID is sent as ASCII bytes, so characters outside ASCII become '?' under
                // Encoding.ASCII.
                wifiProfile.SSID = Encoding.ASCII.GetBytes(accessCredentials.AccessPointSSID);
                wifiProfile.EncryptionType = accessCredentials.AccessPointEncryptionType;
                wifiProfile.EncryptionTypeSpecified = true;
                
                _logger.LogInfo("SSID value is " + wifiProfile.SSID, LogMessageType.Informational);
                // Association is requested in infrastructure mode whatever the credentials hold.
                wifiProfile.CommunicationMode = DDWifi.CommunicationMode.infrastructure;
                wifiProfile.CommunicationModeSpecified = true;
                _logger.LogInfo("Communication mode is infrastructure.", LogMessageType.Informational);

                // With none, no key data or authentication mode is set, and the profile carries
                // only SSID, encryption type and communication mode.
                if (wifiProfile.EncryptionType != DDWifi.EncryptionType.none)
                {
                    LEDMObjects.IOMgmt.KeyInfo keyInfo = new LEDMObjects.IOMgmt.KeyInfo();
                    if ((wifiProfile.EncryptionType == DDWifi.EncryptionType.tkip) ||
                        (wifiProfile.EncryptionType == DDWifi.EncryptionType.aes) ||
                        (wifiProfile.EncryptionType == DDWifi.EncryptionType.ccmp) ||
                        (wifiProfile.EncryptionType == DDWifi.EncryptionType.any))
                    {
                        wifiProfile.AuthenticationMode = DDWifi.AuthenticationMode.wpaPsk;
                        wifiProfile.AuthenticationModeSpecified = true;
                        _logger.LogInfo("Authentication mode is WPA_PSK.", LogMessageType.Informational);

                        LEDMObjects.IOMgmt.WpaPassPhraseInfo wpaPassPhraseInfo = new LEDMObjects.IOMgmt.WpaPassPhraseInfo();
                        // Pre-encoded bytes take precedence; the string form is encoded only when
                        // AccessPointPassPhraseBytes is null.
                        if (accessCredentials.AccessPointPassPhraseBytes == null)
                        {
                            wpaPassPhraseInfo.PassPhrase = Encoding.ASCII.GetBytes(accessCredentials.AccessPointPassPhrase);
                        }
                        else
                        {
                            wpaPassPhraseInfo.PassPhrase = accessCredentials.AccessPointPassPhraseBytes;
                        }
                        // tkip and ccmp map to WPA, aes and any to WPA2. This test runs before aes
                        // is rewritten to ccmp below; swapping the two steps would send aes
                        // networks as WPA.
                        if ((wifiProfile.EncryptionType == DDWifi.EncryptionType.tkip) ||
                            (wifiProfile.EncryptionType == DDWifi.EncryptionType.ccmp))
                        {
                            wpaPassPhraseInfo.RsnAuthorization = DDWifi.RsnAuthorization.wpa;
                            wpaPassPhraseInfo.RsnAuthorizationSpecified = true;
                            _logger.LogInfo("RsnAuthorization is WPA.", LogMessageType.Informational);
                        }
                        else
                        {
                            wpaPassPhraseInfo.RsnAuthorization = DDWifi.RsnAuthorization.wpa2;
                            wpaPassPhraseInfo.RsnAuthorizationSpecified = true;
                            _logger.LogInfo("RsnAuthorization is WPA2.", LogMessageType.Informational);
                        }

                        if (wifiProfile.EncryptionType == DDWifi.EncryptionType.aes)
                        {
                            // The profile then carries ccmp in place of aes, while the WPA2 choice
                            // already made stays.
                            wifiProfile.EncryptionType = DDWifi.EncryptionType.ccmp;
                        }

                        // RSN encryption is copied straight from the credentials and does not
                        // depend on the EncryptionType mapping above.
                        wpaPassPhraseInfo.RsnEncryption = accessCredentials.AccessPointRsnEncryption;
                        wpaPassPhraseInfo.RsnEncryptionSpecified = true;
                        keyInfo.Item = wpaPassPhraseInfo;
                        wifiProfile.KeyInfo = keyInfo;
                    }

                    // Reached with wep only, since the branch above rewrites aes to ccmp and never
                    // to wep.
                    if (wifiProfile.EncryptionType == DDWifi.EncryptionType.wep)
                    {
                        _logger.LogInfo("Encryption type is WEP.", LogMessageType.Informational);
                        LEDMObjects.IOMgmt.WepKeys wepKeys = new LEDMObjects.IOMgmt.WepKeys();
                        wifiProfile.AuthenticationMode = DDWifi.AuthenticationMode.openThenShared;
                        wifiProfile.AuthenticationModeSpecified = true;
                        _logger.LogInfo("AuthenticationMode is openThenShared.", LogMessageType.Informational);
                        if (accessCredentials.AccessPointPassPhraseBytes == null)
                        {
                            numOfPassPhraseChars = accessCredentials.AccessPointPassPhrase.Length;
                        }
                        else
                        {
                            numOfPassPhraseChars = accessCredentials.AccessPointPassPhraseBytes.Length;
                        }

                        // Length picks the bit depth: 5 ASCII characters or 10 hex digits stay at
                        // or below 10 and give WEP40; 13 characters or 26 hex digits give WEP104.
                        // With pre-encoded bytes the byte count is used, so 5 bytes give WEP40 and
                        // 13 give WEP104.
                        if (numOfPassPhraseChars > 10)
                        {
                            wepKeys.WEPBitDepth = DDWifi.WEPBitDepth.WEP104;
                            _logger.LogInfo("WEPBitDepth is WEP104.", LogMessageType.Informational);
                        }
                        else
                        {
                            wepKeys.WEPBitDepth = DDWifi.WEPBitDepth.WEP40;
                            _logger.LogInfo("WEPBitDepth is WEP40.", LogMessageType.Informational);
                        }
                        wepKeys.WEPBitDepthSpecified = true;

                        wepKeys.WEPKeyIndex = DDWifi.WEPKeyIndex.wepArray1;
                        // Four slots are allocated but only slot 1 is filled; slots 0, 2 and 3
                        // stay null.
                        wepKeys.WepKey = new LEDMObjects.IOMgmt.WepKey[4];

                        wepKeys.WepKey[1] = new LEDMObjects.IOMgmt.WepKey();

                        if (accessCredentials.AccessPointPassPhraseBytes == null)
                        {
                            // String keys go through GetWEPPassPhrase, so 5 or 13 characters are
                            // sent as ASCII and other lengths as decoded hex; pre-encoded bytes
                            // are sent unchanged.
                            wepKeys.WepKey[1].WepKey1 = GetWEPPassPhrase(accessCredentials.AccessPointPassPhrase);
                        } else {
                            wepKeys.WepKey[1].WepKey1 = accessCredentials.AccessPointPassPhraseBytes;
                        }
                        // The array index stored in the key comes from the credentials, separately
                        // from the WEPKeyIndex fixed at wepArray1 above.
                        wepKeys.WepKey[1].WepArrayIndex = accessCredentials.AccessPointWEPKeyArrayIndex;
                        _logger.LogInfo("AccessPointWEPKeyArrayIndex is " + accessCredentials.AccessPointWEPKeyArrayIndex, LogMessageType.Informational);

                        keyInfo.Item = wepKeys;
                        wifiProfile.KeyInfo = keyInfo;
                    }
                }
            
            
                // Attached for every encryption type, including none, which carries no KeyInfo.
                profile.AdapterProfile.Item = wifiProfile;

                var wifiActiveProfileManifestDetails = _ioMgmtManifest.GetWifiActiveProfileManifestDetails();
                // Without active-profile details no request is made and the method returns false,
                // even though the profile was fully built.
                if (wifiActiveProfileManifestDetails != null)
                {
                    _logger.LogInfo("Manifest details are valid.", LogMessageType.Informational);
                    // SetPrivateData is switched on only around the PUT that carries the key
                    // material and switched off right after it returns.
                    _logger.SetPrivateData = true;
                    _ledmXmlObjManager.LedmManifestPutRequest(wifiActiveProfileManifestDetails.Uri, profile);
                    _logger.SetPrivateData = false;
                    _logger.LogInfo("Executed Put request.", LogMessageType.Informational);
                    // Set once the PUT call returns without throwing; the device's answer is not
                    // read back.
                    result = true;
                }
            }
            _logger.LogInfo("SetWifiNetworkAssociation return value is " + result, LogMessageType.Informational);
            _logger.LogInfo("---- Exiting SetWifiNetworkAssociation ----", LogMessageType.Debug);
            return result;
        }
        #endregion





        #endregion
    }
}
