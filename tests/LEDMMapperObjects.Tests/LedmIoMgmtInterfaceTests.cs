using System.IO;
using System.Net;
using System.Net.Sockets;
using Com.HP.App.HPTools.LogTools;
using Com.HP.HPXML.DD;
using Com.HP.HPXML.DD.LEDMObjects.LEDMMapperObjects;
using Xunit;

namespace LEDMMapperObjects.Tests
{
    public class LedmIoMgmtInterfaceTests
    {
        private readonly StringWriter _log = new StringWriter();

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void NotSupportedWhenNoPrinterAnswers()
        {
            var manager = new LedmXmlObjectManager("http://127.0.0.1:" + FreePort(), new HPLogger(_log));

            Assert.False(new LedmIoMgmtInterface(manager).Supported);
        }
    }
}
