using DRASATOR.DlStKit.IBaseLib.Steps;

namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// The following enum describes all available actions, which can be requested
    /// by an client to a device downloader
    /// </summary>
    public enum ActionRequest
    {
        /// <summary>
        /// Restart, Cancel and Stop are different requests, and requestAction returns the state
        /// each one leads to.
        /// </summary>
        Run = 0,
        Pause = 1,
        Restart = 2,
        Cancel = 3,
        Stop = 4
    }

    /// <summary>
    /// Summary of IDeviceDownloader.
    /// </summary>
    public interface IDeviceDownloader : IStepFunctions, IObjectFactoryUser
    {
        StepState State { get; }
        IStep CurrentStep { get; }

        /// <summary>
        /// iReason goes with the request to explain it.
        /// </summary>
        StepState requestAction(ActionRequest request, int iReason);
    }
}
