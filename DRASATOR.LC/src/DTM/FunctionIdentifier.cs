namespace DRASATOR.LC.DTM
{
    public static class FunctionIdentifier
    {
        /// <summary>
        /// Function ids of the LC's functions (values as the DTM's function list uses them).
        /// </summary>
        public enum ScopeOfFunctions
        {
            ResetToFactorySettings = 10,
            AdjustToActualInstallationError = 11,
            PrintHistory = 21,
            DownloadLast = 1001,
            CopyToDevice = 1002,
            CompareData = 1003,
            PrintSettings = 1004,
            Download = 1005,
            ShowHistograms = 1006,
            CompareCommissioningData = 1007,
            ManageHistory = 1008,
            UploadCommissioning = 1009,
            ManageEventLog = 1010,
        }
    }
}
