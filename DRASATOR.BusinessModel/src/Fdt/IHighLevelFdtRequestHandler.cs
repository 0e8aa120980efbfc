/*
 * Declares how callers drive an FDT connection and send high-level commands with a global
 * parameter data set. Connect, disconnect and abort are requested through methods that return
 * bool. The Connected and Disconnected events, the abort callback and the finished callbacks
 * passed with a command are the ways results come back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Jigfdt.Fdt100;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.IDTMLib.Protocols;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;
using Ixmetia.ProtocolContract;
using DTMState = Ixmetia.DTMKit.FDT.DTMState;

namespace DRASATOR.BusinessModel.Fdt
{
    public interface IHighLevelFdtRequestHandler
    {
        event EventHandler<ResponseEventArgs> Connected;
        event EventHandler<ResponseEventArgs> Disconnected;
        bool ConnectRequestAsync();
        bool AbortAsync(Action<bool> abortCallback);
        bool DisconnectRequestAsync();
        bool SendHighLevelRequestAsync<TCommand>(TCommand highLevelCommand, IGlobalParameterDataSet globalParameterDataSet, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks) where TCommand : Command;
    }
}
