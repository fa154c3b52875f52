/*
 * Exercises LedmXmlObjectManager and LedmIoMgmtInterface end to end against an in-process
 * LedmPrinter listening on a loopback port. xUnit builds a new instance for each test and disposes
 * it afterwards, so every test gets its own printer with freshly loaded documents and no scans
 * started. Several tests first change the printer's documents with direct PUTs through the
 * manager, then build a new interface to see the effect. Log assertions read the StringWriter that
 * backs the logger.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Com.HP.App.HPTools.LogTools;
using Com.HP.HPXML.DD;
using Com.HP.HPXML.DD.DDWifi;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;
using Com.HP.HPXML.DD.LEDMObjects.LedmManifestHelper;
using Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects;
using Xunit;

namespace LEDMMapperObjects.Tests
{
    /// <summary>
    /// Each test runs against a fresh stand-in printer on a free loopback port.
    /// </summary>
    public class LedmIoMgmtInterfaceTests : IDisposable
    {
        /// <summary>
        /// Tests GET this manifest, edit it and PUT it back to change what the next interface reads
        /// from the device.
        /// </summary>
        private const String MANIFEST_URI = "/IoMgmt/IoDiscovery.xml";

        /// <summary>
        /// Collects every line the manager logs, for assertions on log contents.
        /// </summary>
        private readonly StringWriter _log = new StringWriter();

        /// <summary>
        /// The constructor loads the data folder, so each test starts from the same documents.
        /// </summary>
        private readonly LedmPrinter.LedmPrinter _printer = new LedmPrinter.LedmPrinter();

        private readonly LedmXmlObjectManager _manager;

        public LedmIoMgmtInterfaceTests()
        {
            var port = FreePort();
            // HttpListener needs the prefix to end with "/"; the manager's base address takes the
            // same port without it.
            _printer.Start("http://127.0.0.1:" + port + "/");
            _manager = new LedmXmlObjectManager("http://127.0.0.1:" + port, new HPLogger(_log));
        }

        public void Dispose()
        {
            // Stopping the listener makes the serving thread's GetContext throw, which ends that
            // thread.
            _printer.Stop();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose an unused port, read back from LocalEndpoint once started.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private LedmIoMgmtInterface IoMgmt()
        {
            // Each call builds a fresh interface over the shared manager, so edits made by earlier
            // PUTs are seen.
            return new LedmIoMgmtInterface(_manager);
        }

        private static String Ssid(Byte[] ssid)
        {
            // SSIDs arrive as bytes decoded from hexBinary; ASCII turns them back into text for
            // comparison.
            return Encoding.ASCII.GetString(ssid);
        }

        private OnOff WifiPower()
        {
            // Single throws unless exactly one adapter is named "wifi0", so this also checks the
            // adapter list.
            return IoMgmt().GetAdapters().Adapter.Single(a => a.HardwareConfig.Name == "wifi0").HardwareConfig.Power;
        }

        /// <summary>
        /// Joins OldRouter through SetWifiNetworkAssociation and reads the active profile back from the printer.
        /// </summary>
        private WifiProfile Join(EncryptionType encryption, String passPhrase)
        {
            // TKIP is set for every join; the WPA test expects it back whatever the encryption
            // type.
            var credentials = new LedmWiFiNetworkArchitecture
            {
                AccessPointSSID = "OldRouter",
                AccessPointEncryptionType = encryption,
                AccessPointPassPhrase = passPhrase,
                AccessPointRsnEncryption = RsnEncryption.tkip
            };
            Assert.True(IoMgmt().SetWifiNetworkAssociation(credentials));
            // Reads the active profile back from the printer, so the assertions also cover how the
            // request was serialized.
            var wifiProfile = (WifiProfile)IoMgmt().GetSpecificProfile("Active").AdapterProfile.Item;
            Assert.Equal("OldRouter", Ssid(wifiProfile.SSID));
            return wifiProfile;
        }

        #region Jobs

        [Fact]
        public void NotSupportedWhenNoPrinterAnswers()
        {
            // Nothing listens on this port, so requests fail in transport; the test expects
            // Supported false rather than an exception.
            var manager = new LedmXmlObjectManager("http://127.0.0.1:" + FreePort(), new HPLogger(_log));

            Assert.False(new LedmIoMgmtInterface(manager).Supported);
        }

        [Fact]
        public void SupportedWhenTheDeviceListsV1()
        {
            Assert.True(IoMgmt().Supported);
        }

        [Fact]
        public void GetAdaptersReadsBothAdapters()
        {
            // Order follows the adapters' order in the Adapters document.
            Assert.Equal(new[] { "eth0", "wifi0" }, IoMgmt().GetAdapters().Adapter.Select(a => a.HardwareConfig.Name));
        }

        [Fact]
        public void WirelessIsSupported()
        {
            var ioMgmt = IoMgmt();

            Assert.True(ioMgmt.IsWirelessSupported());
            Assert.True(ioMgmt.GetIsWirelessSupported());
        }

        [Fact]
        public void EthernetCableIsConnected()
        {
            Assert.True(IoMgmt().GetIsEthernetCableConnected());
        }

        [Fact]
        public void WifiIsAssociatedWithTheCurrentNetwork()
        {
            var ioMgmt = IoMgmt();

            Assert.True(ioMgmt.GetIsDeviceAssociatedWithANetwork());
            Assert.Equal("HomeNetwork", Ssid(ioMgmt.GetCurrentWiFiNetwork().SSID));
            Assert.Equal("3C:52:82:1A:2B:02", ioMgmt.GetCurrentWiFiHardwareAddress());
        }

        [Fact]
        public void GetWifiAdapterNetworkStatsReadsTheCounters()
        {
            Assert.Equal(48213, IoMgmt().GetWifiAdapterNetworkStats().TotalPacketsReceived);
        }

        [Fact]
        public void GetProfilesAndGetSpecificProfileReadTheProfiles()
        {
            var ioMgmt = IoMgmt();

            Assert.Equal(new[] { "HomeNetwork", "OfficeGuest" },
                ioMgmt.GetProfiles().Profile.Select(p => Ssid(((WifiProfile)p.AdapterProfile.Item).SSID)));
            Assert.Equal("HomeNetwork", Ssid(((WifiProfile)ioMgmt.GetSpecificProfile("Active").AdapterProfile.Item).SSID));
        }

        [Fact]
        public void NetworkScanRetriesWhileTheDeviceAnswers202()
        {
            var ioMgmt = IoMgmt();

            // The printer answers 202 to the first GET of each WifiNetworks resource, so a full
            // list shows that the call kept asking until 200.
            Assert.Equal(new[] { "CoffeeShop", "HomeNetwork", "OldRouter" }, ioMgmt.GetWifiNetworks().WifiNetwork.Select(n => Ssid(n.SSID)));
            // The SSID filter is its own resource path, so it gets its own 202 first, as the next
            // log assertions show.
            Assert.Equal(new[] { "OldRouter" }, ioMgmt.GetWifiNetworksSSID("OldRouter").WifiNetwork.Select(n => Ssid(n.SSID)));
            Assert.Contains("WifiNetworks answered 202", _log.ToString());
            Assert.Contains("WifiNetworks/SSID=OldRouter answered 202", _log.ToString());
        }

        [Fact]
        public void GetVSAErrorCodesReadsTheCodes()
        {
            Assert.Equal(new[] { "0x00010002", "0x00020007" }, IoMgmt().GetVSAErrorCodes().VsaCode);
        }

        [Fact]
        public void SetWifiAdapterRadioOnTurnsTheRadioBackOn()
        {
            // PowerSpecified must be true or XmlSerializer omits Power; the printer matches
            // "Wifi0" to the adapter named "wifi0" ignoring case and merges the fields.
            _manager.LedmManifestPutRequest("/IoMgmt/Adapters/Wifi0",
                new Adapter { HardwareConfig = new HardwareConfig { Power = OnOff.OFF, PowerSpecified = true } });
            Assert.Equal(OnOff.OFF, WifiPower());

            Assert.True(IoMgmt().SetWifiAdapterRadioOn());
            Assert.Equal(OnOff.ON, WifiPower());
        }

        #endregion

        #region Rules

        [Theory]
        [InlineData(EncryptionType.aes, EncryptionType.ccmp, RsnAuthorization.wpa2)]
        [InlineData(EncryptionType.tkip, EncryptionType.tkip, RsnAuthorization.wpa)]
        public void WpaAssociationSendsThePassPhraseAndKeepsItOutOfTheLog(EncryptionType encryption, EncryptionType sent, RsnAuthorization authorization)
        {
            var wifiProfile = Join(encryption, "s3cretPass99");

            Assert.Equal(sent, wifiProfile.EncryptionType);
            Assert.Equal(AuthenticationMode.wpaPsk, wifiProfile.AuthenticationMode);
            var passPhraseInfo = (WpaPassPhraseInfo)wifiProfile.KeyInfo.Item;
            Assert.Equal(authorization, passPhraseInfo.RsnAuthorization);
            Assert.Equal(RsnEncryption.tkip, passPhraseInfo.RsnEncryption);
            Assert.Equal("s3cretPass99", Encoding.ASCII.GetString(passPhraseInfo.PassPhrase));
            // Sends a profile carrying the passphrase through the PUT path too, so its logging is
            // covered as well.
            _manager.LedmManifestPutRequest("/IoMgmt/Adapters/Wifi0/Profiles/Active", IoMgmt().GetSpecificProfile("Active"));
            Assert.DoesNotContain("s3cretPass99", _log.ToString());
            // Checks the hex form as well, since hexBinary carries the passphrase as hex digits.
            Assert.DoesNotContain(Convert.ToHexString(passPhraseInfo.PassPhrase), _log.ToString());
        }

        [Theory]
        [InlineData("abcde", "6162636465", WEPBitDepth.WEP40)]
        [InlineData("abcdefghijklm", "6162636465666768696A6B6C6D", WEPBitDepth.WEP104)]
        [InlineData("a1B2c3D4e5", "A1B2C3D4E5", WEPBitDepth.WEP40)]
        [InlineData("0123456789abcdef0123456789", "0123456789ABCDEF0123456789", WEPBitDepth.WEP104)]
        public void WepAssociationSendsAsciiOrHexKeys(String key, String sentHex, WEPBitDepth bitDepth)
        {
            var wifiProfile = Join(EncryptionType.wep, key);

            Assert.Equal(AuthenticationMode.openThenShared, wifiProfile.AuthenticationMode);
            var wepKeys = (WepKeys)wifiProfile.KeyInfo.Item;
            Assert.Equal(bitDepth, wepKeys.WEPBitDepth);
            Assert.Equal(sentHex, Convert.ToHexString(wepKeys.WepKey.Single().WepKey1));
        }

        [Fact]
        public void OpenAssociationSendsNoKey()
        {
            // An open network carries no passphrase, so null is passed.
            var wifiProfile = Join(EncryptionType.none, null);

            Assert.Equal(EncryptionType.none, wifiProfile.EncryptionType);
            Assert.False(wifiProfile.AuthenticationModeSpecified);
            Assert.Null(wifiProfile.KeyInfo);
        }

        [Fact]
        public void NotSupportedWhenTheDeviceListsOtherNamespacesOrNoManifest()
        {
            var manifest = (hpLedmIoMgmt)_manager.LedmManifestGetRequest(MANIFEST_URI, typeof(hpLedmIoMgmt));
            // Keeps the first namespace and replaces the rest with one no registered version
            // lists, so no version fits.
            manifest.Namespace = manifest.Namespace.Take(1).Append("http://example.com/iomgmt/other").ToArray();
            _manager.LedmManifestPutRequest(MANIFEST_URI, manifest);
            Assert.False(IoMgmt().Supported);

            // An empty discovery tree lists no manifest, so GetInterfaceObject throws; the
            // interface reports Supported false instead.
            _manager.LedmManifestPutRequest("/DevMgmt/DiscoveryTree.xml", new DiscoveryTree());
            Assert.False(IoMgmt().Supported);
        }

        [Fact]
        public void MissingResourceGivesNull()
        {
            // The printer has no profile by that name and answers 404, so the GET gives null.
            Assert.Null(IoMgmt().GetSpecificProfile("Missing"));

            var manifest = (hpLedmIoMgmt)_manager.LedmManifestGetRequest(MANIFEST_URI, typeof(hpLedmIoMgmt));
            // Without a WifiVsaCodes entry, GetManifestDetails returns null, and GetVSAErrorCodes
            // gives null.
            manifest.Resource = manifest.Resource.Where(r => r.ResourceType != "WifiVsaCodes").ToArray();
            _manager.LedmManifestPutRequest(MANIFEST_URI, manifest);
            Assert.Null(IoMgmt().GetVSAErrorCodes());
        }

        #endregion
    }
}
