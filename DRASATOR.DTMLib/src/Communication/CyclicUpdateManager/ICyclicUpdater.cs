using System;

using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit.DeviceDescription;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using Ixmetia.Common;
using DRASATOR.DTMLib.Remoting;
using System.Security.Cryptography;
using System.Resources;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.DTMLib.Communication.CyclicUpdateManager
{
    /// <summary>
    /// Interface for all classes that are responsible for cyclic updates of device dataobjects.
    /// </summary>
    public interface ICyclicUpdater : IDisposable 
    {
        /// <summary>
        /// Registers all <see cref="DeviceDataObject"/> instances from the given list with the respective type (parameter <paramref name="viewType"/>) for cyclic upload.
        /// </summary>
        /// <param name="deviceDataObjects">The list of <see cref="DeviceDataObject"/> instances to register.</param>
        /// <param name="viewType">The type that registers the device data objects.</param>
        /// <returns>Returns <code>true</code> if registration was successful, <code>false</code> otherwise.</returns>
        bool RegisterUploadDeviceDataObjects(List<DeviceDataObject> deviceDataObjects, Type viewType);

        /// <summary>
        /// Registers a high level command that is execute for a certain view with a given command type.
        /// </summary>
        /// <typeparam name="TCommand">The type of command.</typeparam>
        /// <param name="viewType">The view type that executes the command.</param>
        /// <param name="finishedAction">The action that is executed on the view after the cyclic upload finishes.</param>
        /// <returns>Returns <code>true</code> if registration was successful, <code>false</code> otherwise.</returns>
        bool RegisterViewForHighLevelCommand<TCommand>(Type viewType, Action<Command, IGlobalParameterDataSet> finishedAction) where TCommand : Command;

        /// <summary>
        /// Tries to start the cyclic upload. The start fails if the batch list is empty, the cyclic upload is already active
        /// or the action is executed before the cyclic update interval is reached.
        /// </summary>
        /// <returns>Returns <code>true</code> if the upload was successfully started, <code>false</code> otherwise.</returns>
        bool TryStartCyclicUpload();

        /// <summary>
        /// Unregisters all <see cref="DeviceDataObject"/> instances registered for the given type.
        /// </summary>
        /// <param name="viewType">The type.</param>
        void UnregisterView(Type viewType);

        /// <summary>
        /// Checks if the device data objects for a given type are already registered for cyclic upload.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Returns <code>true</code> if the data objects for the given type are already registered, <code>false</code> otherwise.</returns>
        bool IsTypeRegistered(Type type);

        /// <summary>
        /// Occurs when the cyclic upload finishes successfully.
        /// </summary>
        event EventHandler<UpDownloadFinishedEventArgs> CyclicUploadFinished;
        /// <summary>
        /// Occurs when a view is registered or unregistered for cyclic upload, so that the <see cref="CyclicUploader"/> is changed.
        /// </summary>
        event EventHandler<EventArgs> RegistrationChanged;

        /// <summary>
        /// The time stamp of when the upload was started.
        /// </summary>
        DateTime UploadStartedTime { get; }

        /// <summary>
        /// Gets or sets the update interval in ms.
        /// </summary>
        int UpdateInterval { get; set; }
    }
}
