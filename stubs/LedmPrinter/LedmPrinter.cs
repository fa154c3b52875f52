// Stand-in for an HP printer (a device, not rebuilt here): serves the LEDM documents under data/
// by path on 127.0.0.1, just enough for the library's code to run. State lives in memory, per run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace LedmPrinter
{
    /// <summary>
    /// Answers GET and PUT of LEDM documents; see README for its rules.
    /// </summary>
    public class LedmPrinter
    {
        #region Private fields

        private readonly Dictionary<String, XDocument> _documents = new Dictionary<String, XDocument>();

        private readonly HashSet<String> _scansStarted = new HashSet<String>();

        private readonly HttpListener _listener = new HttpListener();

        #endregion

        /// <summary>
        /// Loads the documents under the data folder beside the program.
        /// </summary>
        public LedmPrinter()
        {
            var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(dataFolder, "*.xml", SearchOption.AllDirectories))
            {
                _documents[ResourcePath(file.Substring(dataFolder.Length).Replace('\\', '/'))] = XDocument.Load(file);
            }
        }

        /// <summary>
        /// Starts answering on the prefix, such as http://127.0.0.1:8631/.
        /// </summary>
        public void Start(String prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        public static void Main(String[] args)
        {
            new LedmPrinter().Start("http://127.0.0.1:" + args[0] + "/");
            Console.WriteLine("Stand-in printer listening on http://127.0.0.1:" + args[0] + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        #region Private methods

        /// <summary>
        /// A document's key: its path without ".xml", so /DevMgmt/DiscoveryTree.xml and /IoMgmt/Adapters both match files.
        /// </summary>
        private static String ResourcePath(String path)
        {
            return path.EndsWith(".xml") ? path.Substring(0, path.Length - 4) : path;
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is InvalidOperationException)
                {
                    return;
                }
                var path = ResourcePath(Uri.UnescapeDataString(context.Request.Url.AbsolutePath));
                if (context.Request.HttpMethod == "PUT")
                {
                    Put(path, XDocument.Load(context.Request.InputStream));
                }
                else
                {
                    Get(path, context.Response);
                }
                Console.WriteLine(context.Request.HttpMethod + " " + path + " " + context.Response.StatusCode);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Answers 404 for what it lacks, 202 to the first GET of each WifiNetworks resource (the scan runs),
        /// then the document; .../SSID=x gives only the networks with that SSID.
        /// </summary>
        private void Get(String path, HttpListenerResponse response)
        {
            var ssidAt = path.IndexOf("/SSID=");
            XDocument document;
            if (!_documents.TryGetValue(ssidAt < 0 ? path : path.Substring(0, ssidAt), out document))
            {
                response.StatusCode = 404;
                return;
            }
            if (path.Contains("/WifiNetworks") && _scansStarted.Add(path))
            {
                response.StatusCode = 202;
                return;
            }
            if (ssidAt >= 0)
            {
                var ssidHex = Convert.ToHexString(Encoding.UTF8.GetBytes(path.Substring(ssidAt + "/SSID=".Length)));
                document = new XDocument(document);
                document.Root.Elements().Where(network => !String.Equals((String)network.Element("SSID"), ssidHex, StringComparison.OrdinalIgnoreCase)).Remove();
            }
            var body = Encoding.UTF8.GetBytes(document.ToString());
            response.ContentType = "text/xml";
            response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// A PUT to an adapter (/IoMgmt/Adapters/Wifi0) sets the fields it carries on that adapter in the Adapters
        /// document; any other PUT replaces the resource.
        /// </summary>
        private void Put(String path, XDocument body)
        {
            var slash = path.LastIndexOf('/');
            XDocument parent;
            var adapter = !_documents.TryGetValue(path.Substring(0, slash), out parent) ? null :
                parent.Root.Elements("Adapter").FirstOrDefault(a => String.Equals(
                    (String)a.Element("HardwareConfig")?.Element("Name"), path.Substring(slash + 1), StringComparison.OrdinalIgnoreCase));
            if (adapter != null)
            {
                SetFields(adapter, body.Root);
            }
            else
            {
                _documents[path] = body;
            }
        }

        private static void SetFields(XElement target, XElement source)
        {
            foreach (var field in source.Elements())
            {
                var existing = target.Element(field.Name);
                if (existing == null)
                {
                    target.Add(field);
                }
                else if (field.HasElements)
                {
                    SetFields(existing, field);
                }
                else
                {
                    existing.Value = field.Value;
                }
            }
        }

        #endregion
    }
}
