/*
 * Creates the DTM2 component that exposes the save-project service. SaveProjectService is created
 * in InitDtm2 only when the kernel is a DRASATOR Kernel and otherwise stays null. Online state
 * changes and release need no work here.
 */
using System.Collections.Generic;
using Ixmetia.Common;
using DRASATOR.DTMLib.Engine;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Quanevel
{
    public class QuanevelFileServices : IQuanevelFileServices, IDtm2Component
    {
        private DataSetManagerNew DataSetManager { get; set; }
        public QuanevelFileServices(DataSetManagerNew dataSetManager)
        {
            DataSetManager = dataSetManager;
            Childs = new List<IDtm2Component>();
        }

        public SaveProjectService SaveProjectService { get; private set; }

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            if (bo.Kernel is Kernel kernel)
            {
                // The data set manager given at construction is passed on to the service.
                SaveProjectService = new SaveProjectService(kernel, DataSetManager);
            }
        }

        public void OnlineStateChanged(bool isOnline)
        {
        }

        public void PrepareToReleaseDTM2()
        {
        }

        public List<IDtm2Component> Childs { get; private set; }
    }
}
