/*
 * Counts consecutive failed I/O responses and throws IOResponseException when the count reaches a
 * configured limit. The constructor sets the limit to -1, which disables the check until Init
 * supplies a positive value. Each HandleResponse call first updates the counter from the response
 * code and then tests it. Before throwing, it resets the counter to zero so the next run of errors
 * starts fresh.
 */
using DRASATOR.DTMLib.Configuration;


namespace DRASATOR.DTMLib.Communication.IOResponse
{
    public class IOResponseManager
    {
        #region Properties
        /// <summary>
        /// Only values above zero enable the limit; -1 from the constructor, zero or any negative
        /// setting means HandleResponse never throws.
        /// </summary>
        private int MaxNumberOfErrors { get; set; }

        public int NumberOfCurrentOccurredErrors { get; private set; }

        #endregion

        #region Construction
        public IOResponseManager()
        {
            MaxNumberOfErrors = -1;
        }
        #endregion

        #region Public methods
        public void Init(SerialDriverSettings ioAndDriverSettings)
        {
            MaxNumberOfErrors = ioAndDriverSettings.MaxNumberOfUnacknowledgedRequests;
        }

        public void Init(int maxNumberOfUnacknowledgedRequests)
        {
            MaxNumberOfErrors = maxNumberOfUnacknowledgedRequests;
        }

        public void HandleResponse(IOResponseCode responseCode)
        {
            switch (responseCode)
            {
                case IOResponseCode.NoError:
                    ClearCurrentErrorsCounter();
                    break;

                case IOResponseCode.Error:
                    IncCurrentErrorsCounter();
                    break;

                // Any code other than NoError and Error sets the counter straight to the limit, so
                // the check that follows throws at once when the limit is positive.
                default:
                    FillUpCurrentErrorsCounter();
                    break;
            }

            HandleCurrentErrorsCounter();
        }
        #endregion

        #region Private methods

        private void ClearCurrentErrorsCounter()
        {
            NumberOfCurrentOccurredErrors = 0;
        }

        private void IncCurrentErrorsCounter()
        {
            NumberOfCurrentOccurredErrors++;
        }

        private void FillUpCurrentErrorsCounter()
        {
            NumberOfCurrentOccurredErrors = MaxNumberOfErrors;
        }

        private void HandleCurrentErrorsCounter()
        {
            // With a limit of 3, three Error codes in a row throw on the third call, and the
            // counter goes back to 0; a NoError in between restarts the count.
            if (MaxNumberOfErrors > 0 && MaxNumberOfErrors == NumberOfCurrentOccurredErrors)
            {
                ClearCurrentErrorsCounter();

                throw new IOResponseException();
            }
        }

        #endregion           
    }
}
