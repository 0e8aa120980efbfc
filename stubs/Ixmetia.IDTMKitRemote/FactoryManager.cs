// Stand-in for the toolkit's remote contract assembly (Ixmetia.IDTMKitRemote): the factory a remote
// client uses to get a DTM's parameter-list controls, and the contract of those controls.
using System;
using System.Windows.Forms;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl;

namespace Ixmetia.IDTMKitRemote.FactoryManager
{
    /// <summary>Addresses one parameter: device index and internal id.</summary>
    [Serializable]
    public class ParameterAddressing
    {
        public int DeviceIndex { get; set; }
        public int InternalId { get; set; }
    }

    public interface IFactory
    {
        UserControl CreateControls(int[] id, IBO iBo);
    }

    public interface IFactory2 : IFactory
    {
        UserControl CreateControls(ParameterAddressing[] parameterAddresses, IBO iBo, bool showInternalIds);
    }

    public interface IFactory3 : IFactory2
    {
        UserControl CreateControlsByInternalMenuIds(int deviceIndex, int[] internalMenuIds, IBO bo, bool showInternalIds);
    }

    public delegate void AcceptParameterChangedDelegate(IGUIControlList guiControlList);

    public interface IGUIControlList
    {
        void InitBusinessObjects(IBO bo);
        /// <summary>True when the values of all contained parameter controls are valid.</summary>
        bool Check();
        /// <summary>Stores the edited values.</summary>
        void Save();
        /// <returns>Error text, empty when none.</returns>
        string Download(int deviceIndex, int[] internalIds, bool waitUntilFinished, bool onlyModified, bool saveAfterRequest);
        bool ShowInternalId { get; }
        event AcceptParameterChangedDelegate OnAcceptParameterChanged;
    }

    public interface IGUIControlList2 : IGUIControlList
    {
        IParameterControl[] ParameterControls { get; }
    }
}

namespace Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl
{
    public interface IParameterControl
    {
        bool Valid { get; }
        bool Modified { get; }
        int InternalId { get; }
        int DeviceIndex { get; }
        event ParameterValidEventHandler ParameterValidEvent;
    }

    [Serializable]
    public class ParameterValidEventArgs : EventArgs
    {
        public ParameterValidEventArgs(bool isValid, int internalId, string failureText)
        {
            IsValid = isValid;
            InternalId = internalId;
            FailureText = failureText;
        }

        public bool IsValid { get; private set; }
        public int InternalId { get; private set; }
        public string FailureText { get; private set; }
    }

    public delegate void ParameterValidEventHandler(ParameterValidEventArgs e);
}
