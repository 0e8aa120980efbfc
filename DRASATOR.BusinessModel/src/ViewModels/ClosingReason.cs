namespace DRASATOR.BusinessModel.ViewModels
{
    /// <summary>Why a view model asked its window to close.</summary>
    public enum ClosingReason
    {
        Normal,
        Canceled,
        /// <summary>The function dialog was left after at least one stage had run.</summary>
        CancelFunctionDialog
    }
}
