using System;
using System.Xml.Serialization;
using Com.HP.HPXML.DD.LEDMObjects.IOMgmt;

namespace Com.HP.HPXML.DD.LEDMObjects.LedmManifestHelper
{
    /// <summary>
    /// The IoMgmt manifest: the namespaces of the device's IoMgmt interface and where each resource lives.
    /// </summary>
    public class hpLedmIoMgmt
    {
        [XmlElement("Namespace")]
        public String[] Namespace { get; set; }

        [XmlElement("Resource")]
        public LedmResource[] Resource { get; set; }

        public String[] GetInterfaceNamespaces()
        {
            return Namespace ?? Array.Empty<String>();
        }

        public ManifestDetails GetAdaptersManifestDetails()
        {
            return GetManifestDetails("Adapters", typeof(Adapters), String.Empty);
        }

        public ManifestDetails GetWifiAdapterManifestDetails()
        {
            return GetManifestDetails("WifiAdapter", typeof(Adapter), String.Empty);
        }

        public ManifestDetails GetWifiAdapterNetworkStatsManifestDetails()
        {
            return GetManifestDetails("WifiNetworkStats", typeof(NetworkStats), String.Empty);
        }

        public ManifestDetails GetWifiProfilesManifestDetails()
        {
            return GetManifestDetails("WifiProfiles", typeof(Profiles), String.Empty);
        }

        public ManifestDetails GetWifiProfileManifestDetails(String id)
        {
            return GetManifestDetails("WifiProfiles", typeof(Profile), "/" + id);
        }

        public ManifestDetails GetWifiActiveProfileManifestDetails()
        {
            return GetManifestDetails("WifiActiveProfile", typeof(Profile), String.Empty);
        }

        public ManifestDetails GetWifiNetworksManifestDetails()
        {
            return GetManifestDetails("WifiNetworks", typeof(WifiNetworks), String.Empty);
        }

        public ManifestDetails GetWifiNetworksSsidManifestDetails(String ssid)
        {
            return GetManifestDetails("WifiNetworks", typeof(WifiNetworks), "/SSID=" + Uri.EscapeDataString(ssid));
        }

        public ManifestDetails GetWifiVsaCodesManifestDetails()
        {
            return GetManifestDetails("WifiVsaCodes", typeof(VsaCodes), String.Empty);
        }

        /// <summary>
        /// The details of the resource of the given type, its URI followed by uriSuffix; null when the manifest lacks it.
        /// </summary>
        private ManifestDetails GetManifestDetails(String resourceType, Type rootElementType, String uriSuffix)
        {
            var resource = Array.Find(Resource ?? Array.Empty<LedmResource>(), r => r.ResourceType == resourceType);
            if (resource == null)
            {
                return null;
            }
            return new ManifestDetails { Uri = resource.ResourceURI + uriSuffix, RootElementType = rootElementType };
        }
    }

    /// <summary>
    /// A resource listed by a manifest or the discovery tree: its type and its URI on the device.
    /// </summary>
    public class LedmResource
    {
        public String ResourceType { get; set; }

        public String ResourceURI { get; set; }
    }

    /// <summary>
    /// Where to read or write a resource, and the type of its document.
    /// </summary>
    public class ManifestDetails
    {
        public String Uri { get; set; }

        public Type RootElementType { get; set; }
    }

    /// <summary>
    /// The device's discovery tree: the manifests it serves, by the type of the manifest document.
    /// </summary>
    public class DiscoveryTree
    {
        [XmlElement("SupportedTree")]
        public LedmResource[] SupportedTree { get; set; }
    }

    /// <summary>
    /// Thrown when the device lists or serves no manifest of the asked type.
    /// </summary>
    public class NoIoMgmtManifestException : Exception
    {
        public NoIoMgmtManifestException(String message) : base(message)
        {
        }
    }
}
