/*
 * Takes a snapshot of the catalogue's DRASATOR entries once, at construction. Entries with no
 * supported protocols count as device drivers and are offered, unless excluded by configuration.
 * Entries that support protocols serve as communication drivers. AddCommDtmAndDeviceNodeAsync puts
 * a matching communication node at the top of the project and the device beneath it, returning the
 * device node id. ShowParameterUIAsync then opens that node's parameter window.
 */
using PWID.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PWID;
using PWID.Classes;
using PWID.Enumerations;
using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.Assistant
{
    /// <summary>
    /// Builds a demo project from DRASATOR drivers in the catalogue: a communication driver with the
    /// chosen device driver beneath it.
    /// </summary>
    public class DemoModeManager : IDemoModeManager
    {
        private readonly IQuaneVelKernel mQuanevelKernel;
        private readonly List<IQuaneVelCatalogueNode> mDtms;

        public DemoModeManager(AssistantConfiguration configuration, IQuaneVelKernel quanevelKernel)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }
            mQuanevelKernel = quanevelKernel ?? throw new ArgumentNullException(nameof(quanevelKernel));

            // Keeps every DRASATOR catalogue entry, including communication drivers, so FindCommDtm
            // can search them.
            mDtms = mQuanevelKernel.Catalogue.Collection.Where(n => n.Vendor == "DRASATOR").ToList();
            // An empty SupportedProtocols list marks a device driver; driver program IDs listed in
            // the configuration are also removed here.
            InstalledDeviceDtms = mDtms
                .Where(dtm => dtm.SupportedProtocols.Count == 0 && 
                !configuration.ExcludedDtmProgIds.Contains(dtm.ProgId))
                .ToList();
        }

        public IReadOnlyCollection<IQuaneVelCatalogueNode> InstalledDeviceDtms { get; }

        public async Task<string> AddCommDtmAndDeviceNodeAsync(IQuaneVelCatalogueNode node, IProgress<int> progress = null)
        {
            var commDtm = FindCommDtm(node.RequiredProtocols);
            if (commDtm == null)
            {
                throw new NotSupportedException("Found no suitable Comm DTM.");
            }
            // A null parent adds the node at the top level. Because of ConfigureAwait(false), the
            // second add and the progress reports may run off the caller's context.
            var commNodeId = await mQuanevelKernel.Project.AddProjectNodeFromCatalogueAsync(null, commDtm.Id).ConfigureAwait(false);
            progress?.Report(50);

            var deviceNodeId = await mQuanevelKernel.Project.AddProjectNodeFromCatalogueAsync(commNodeId, node.Id);
            progress?.Report(100);
            return deviceNodeId;
        }

        public async Task ShowParameterUIAsync(string nodeId)
        {
            var deviceNode = mQuanevelKernel.Project.GetProjectNode(nodeId);
            await mQuanevelKernel.UserInterface.ShowWindowAsync(deviceNode, QuaneVelEnumUserinterfaceType.mdbParameter);
        }

        /// <summary>
        /// Tries the required protocols in order and returns the first DRASATOR entry supporting
        /// one of them. It returns null when the protocols are empty or none match. For example,
        /// with required [A, B], no driver for A and driver X for B, it returns X. Device drivers
        /// never match, since their protocol lists are empty.
        /// </summary>
        private IQuaneVelCatalogueNode FindCommDtm(IEnumerable<QuaneVelProtocol> protocols)
        {
            return protocols
                .Select(protocol => new { protocol, commDtm = mDtms.FirstOrDefault(dtm => dtm.SupportedProtocols.Contains(protocol)) })
                .Where(e => e.commDtm != null)
                .Select(e => e.commDtm)
                .FirstOrDefault();
        }
    }

    public interface IDemoModeManager
    {
        IReadOnlyCollection<IQuaneVelCatalogueNode> InstalledDeviceDtms { get; }

        Task<string> AddCommDtmAndDeviceNodeAsync(IQuaneVelCatalogueNode node, IProgress<int> progress = null);

        Task ShowParameterUIAsync(string nodeId);
    }
}
