using System;
using System.Linq;

namespace Com.HP.HPXML.DD
{
    /// <summary>
    /// Base class of the LEDM interfaces: negotiates which registered interface version the device supports.
    /// </summary>
    public abstract class LowEndDataModel
    {
        /// <summary>
        /// True when the device supports one of the registered interface versions.
        /// </summary>
        public Boolean Supported { get; protected set; }

        /// <summary>
        /// The interface versions this class can use, oldest first; each is the list of its namespaces.
        /// </summary>
        protected String[][] RegisterInterfaceVersions { get; set; }

        /// <summary>
        /// The version chosen by DetermineBestInterfaceVersion; null when none fits the device.
        /// </summary>
        protected String[] TreeTypeVersion { get; private set; }

        /// <summary>
        /// Chooses the newest registered version whose namespaces the device all lists.
        /// </summary>
        protected void DetermineBestInterfaceVersion(String[] deviceNamespaces)
        {
            TreeTypeVersion = RegisterInterfaceVersions.LastOrDefault(version => version.All(deviceNamespaces.Contains));
        }

        public abstract String ExtractXmlData();
    }
}
