/*
 * Carries the context of one upload or download request and completes it when the transfer ends.
 * FinishedCallback may copy the listed data objects to the parent data set. It then signals
 * ArEvent to wake a waiting thread and raises the finished event tagged with this holder's GUID.
 */
namespace DRASATOR.BusinessModel.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Threading;

  using DRASATOR.DeviceDescription;

  using Ixmetia.DTMKit.Remoting;
  using Ixmetia.ProtocolContract;

  public class UpDownloadCallbackHolder
  {
    private readonly bool mSaveAfterRequest;

    private readonly IBOInternal mIbo;

    private readonly IEnumerable<DataObjectDescriptor> mDataObjects;

    public string CallbackHolderGuid { get; private set; }

    public AutoResetEvent ArEvent { get; private set; }

    public UpDownloadCallbackHolder(bool saveAfterRequest, IEnumerable<DataObjectDescriptor> dataObjects, IBOInternal bo)
    {
      this.mIbo = bo;
      this.mDataObjects = dataObjects;
      this.mSaveAfterRequest = saveAfterRequest;
      // Starts unsignaled. After Set releases one waiter, it resets automatically.
      this.ArEvent = new AutoResetEvent(false);
      // A fresh GUID per holder identifies which request a finished event belongs to.
      this.CallbackHolderGuid = Guid.NewGuid().ToString();
    }

    public void FinishedCallback(Command command, IParameterDataSet parameterDataSet)
    {
      // Saving is skipped when not requested or when the data set has no parent. The save runs
      // before the signal, so a released waiter finds the values already saved.
      if (this.mSaveAfterRequest && parameterDataSet.Parent != null)
      {
        parameterDataSet.SaveTo(parameterDataSet.Parent, this.mDataObjects);
      }

      this.ArEvent.Set();
      this.mIbo.RaiseDeviceTransferFinishedEvent(this.CallbackHolderGuid);
    }
  }
}
