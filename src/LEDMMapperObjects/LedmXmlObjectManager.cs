/*
 * Wraps one HttpClient bound to a device's base address to GET and PUT XML documents, mapping them
 * to and from .NET types with XmlSerializer. GetInterfaceObject reads the discovery tree at a
 * fixed path, picks the entry whose ResourceType equals the requested type's simple name, then
 * reads that manifest through LedmManifestGetRequest. GET and PUT both go through Send, which
 * overwrites CurrentResponseCode on every request, so a caller must read that code right after the
 * call it belongs to.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Com.HP.HPXML.DD.LEDMObjects.LedmManifestHelper;
using Com.HP.App.HPTools.LogTools;

namespace Com.HP.HPXML.DD
{
    /// <summary>
    /// Reads and writes a device's LEDM documents over HTTP.
    /// </summary>
    public class LedmXmlObjectManager
    {
        #region Private constants.

        /// <summary>
        /// Every manifest location is found from this document, so GetInterfaceObject fails for any
        /// type if the device does not serve it.
        /// </summary>
        private const String DISCOVERY_TREE_URI = "/DevMgmt/DiscoveryTree.xml";

        #endregion

        #region Private fields

        private readonly HttpClient _httpClient;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a manager for the device at baseAddress (such as http://host:port).
        /// </summary>
        public LedmXmlObjectManager(String baseAddress, HPLogger logger)
        {
            // new Uri throws on a malformed or relative address, so a bad address fails here
            // rather than at the first request.
            _httpClient = new HttpClient { BaseAddress = new Uri(baseAddress) };
            CurrentLogger = logger;
            // Starts empty, which reads as "no answer" until the first request.
            CurrentResponseCode = String.Empty;
        }
        #endregion

        #region Public properties

        public HPLogger CurrentLogger { get; private set; }

        /// <summary>
        /// The status code of the last request ("200", "202"); empty when the device did not answer.
        /// </summary>
        public String CurrentResponseCode { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Reads the manifest the discovery tree lists for the given manifest type.
        /// </summary>
        public Object GetInterfaceObject(Type type)
        {
            CurrentLogger.LogInfo("**** Entering GetInterfaceObject ****", LogMessageType.Debug);
            // A null tree, no matching entry and a non-200 manifest each turn into null on the
            // following lines.
            var discoveryTree = (DiscoveryTree)LedmManifestGetRequest(DISCOVERY_TREE_URI, typeof(DiscoveryTree));
            var manifestLink = discoveryTree == null ? null :
                Array.Find(discoveryTree.SupportedTree ?? Array.Empty<LedmResource>(), tree => tree.ResourceType == type.Name);
            var manifest = manifestLink == null ? null : LedmManifestGetRequest(manifestLink.ResourceURI, type);
            if (manifest == null)
            {
                // All three failures end in this one exception; only CurrentResponseCode tells an
                // unreachable device ("") from a missing manifest.
                throw new NoIoMgmtManifestException("The device serves no " + type.Name + " manifest.");
            }
            CurrentLogger.LogInfo("---- Exiting GetInterfaceObject ----", LogMessageType.Debug);
            return manifest;
        }

        /// <summary>
        /// GETs the document at uri; null unless the device answers 200.
        /// </summary>
        public Object LedmManifestGetRequest(String uri, Type rootElementType)
        {
            CurrentLogger.LogInfo("**** Entering LedmManifestGetRequest ****", LogMessageType.Debug);
            Object result = null;
            using (var response = Send(new HttpRequestMessage(HttpMethod.Get, uri)))
            {
                // Any other status, such as 202 or 404, gives null without reading the body;
                // callers tell them apart through CurrentResponseCode. A body that does not fit
                // rootElementType makes Deserialize throw, and that is not caught here.
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    result = new XmlSerializer(rootElementType).Deserialize(response.Content.ReadAsStream());
                }
            }
            CurrentLogger.LogInfo("---- Exiting LedmManifestGetRequest ----", LogMessageType.Debug);
            return result;
        }

        /// <summary>
        /// PUTs the serialized document to uri.
        /// </summary>
        public void LedmManifestPutRequest(String uri, Object document)
        {
            CurrentLogger.LogInfo("**** Entering LedmManifestPutRequest ****", LogMessageType.Debug);
            var body = new StringWriter();
            // Disposing the writer flushes it into body before ToString; the declaration is
            // omitted because a StringWriter would make it name utf-16 while the content goes out
            // as UTF-8.
            using (var xmlWriter = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(document.GetType()).Serialize(xmlWriter, document);
            }
            // Only the type name is logged, never the body, so a passphrase inside the document
            // stays out of the log.
            CurrentLogger.LogInfo("PUT body: " + document.GetType().Name + " document", LogMessageType.Debug);
            var request = new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = new StringContent(body.ToString(), Encoding.UTF8, "text/xml")
            };
            // The body is not needed; disposing frees the connection, and the outcome is visible
            // only through CurrentResponseCode.
            Send(request)?.Dispose();
            CurrentLogger.LogInfo("---- Exiting LedmManifestPutRequest ----", LogMessageType.Debug);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sends the request and keeps its status code; null when the device does not answer.
        /// </summary>
        private HttpResponseMessage Send(HttpRequestMessage request)
        {
            try
            {
                // Error statuses such as 404 do not throw here; only transport failures and
                // timeouts do.
                var response = _httpClient.Send(request);
                // HttpStatusCode.Accepted becomes "202".
                CurrentResponseCode = ((int)response.StatusCode).ToString();
                CurrentLogger.LogInfo(request.Method + " " + request.RequestUri + " answered " + CurrentResponseCode, LogMessageType.Informational);
                return response;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // Cleared so a failed request does not leave the previous request's code behind.
                CurrentResponseCode = String.Empty;
                CurrentLogger.LogError(request.Method + " " + request.RequestUri + " failed: " + ex.Message, LogMessageType.Informational);
                return null;
            }
        }
        #endregion
    }
}
