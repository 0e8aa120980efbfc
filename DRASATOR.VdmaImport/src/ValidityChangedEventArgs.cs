using System;

namespace DRASATOR.VdmaImport
{
    /// <summary>
    /// Event data when a value validity value for a parameter has changed.
    /// </summary>
    public class ValidityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The id and the flag are fixed at construction; the private setters keep handlers from
        /// changing them.
        /// </summary>
        public ValidityChangedEventArgs(string parameterId, bool valid)
        {
            this.ParameterId = parameterId;
            this.Valid = valid;
        }

        public string ParameterId { get; private set; }

        public bool Valid { get; private set; }
    }
}
