/*
 * Carries the details of one error as plain settable properties that implement IError, with no
 * behaviour beyond storing values. The defaults give an uncritical error with code ErrorCode.OK,
 * zeroed numbers and empty text, timestamped when the object is created.
 */
using System;

using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.ErrorHandling
{
    /// <summary>
    /// With no access modifier the class is internal, so code outside this assembly can reach these
    /// objects only through IError.
    /// </summary>
    class SimpleError : IError
    {
        #region properties
        public int clientID
        {
            get { return mclientID; }
            set { mclientID = value; }
        }

        public bool critical
        {
            get { return mcritical; }
            set { mcritical = value; }
        }
        public DateTime dateTime
        {
            get { return mdateTime; }
            set { mdateTime = value; }
        }
        public string description 
        {
            get { return mdescription; }
            set { mdescription = value; }
        }
        public ErrorCode errorCode 
        {
            get { return merrorCode; }
            set { merrorCode = value; }
        }
        public int UserError 
        {
            get { return mUserError; }
            set { mUserError = value; }
        }

        public int line 
        {
            get { return mline; }
            set { mline = value; }
        }
        public string modul 
        {
            get { return mmodul; }
            set { mmodul = value; }
        }
        public int processID 
        {
            get { return mprocessID; }
            set { mprocessID = value; }
        }
        public int threadID 
        {
            get { return mthreadID; }
            set { mthreadID = value;}
        }
        #endregion

        #region fields

        private int mclientID = 0;
        private bool mcritical = false;
        /// <summary>
        /// Set from the local clock when the instance is constructed, not when the error is
        /// reported, unless the caller overwrites it.
        /// </summary>
        private DateTime mdateTime = DateTime.Now;
        private string mdescription = "";
        /// <summary>
        /// A new instance reports OK until a caller assigns a real code.
        /// </summary>
        private ErrorCode merrorCode = ErrorCode.OK;
        private int mUserError = 0;
        private int mline = 0;
        private string mmodul = "";
        private int mprocessID = 0;
        private int mthreadID = 0;
        #endregion
    }
}
