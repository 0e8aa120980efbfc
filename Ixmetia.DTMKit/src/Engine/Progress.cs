/*
 * Reports progress as a percentage. Setting Max above zero enables reporting, and OnProgress then
 * scales each value against Max. The result goes to the business object and then to either the
 * subscribed handlers or the kernel's FDT event sink; Done sends a final 100.
 */
using System;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Summary description for Progress.
    /// </summary>
    public class Progress
    {
        private Kernel mKernel;
        private bool mEnabled = false;
        private int mMax;

        public event ProgressChangedDelegate ProgressChangedEvent;


        public int Max
        {
            get { return mMax; }
            set
            {
                mMax = value;
                // Reporting is only switched on here, so a later Max of zero or less leaves it
                // enabled.
                if (mMax > 0)
                    mEnabled = true;
            }
        }

        internal Progress(Kernel _kernel) { mKernel = _kernel; }
        public void Done()
        {
            ((Ixmetia.DTMKit.Remoting.IBOInternal)mKernel.BO).RaiseProgressChangedEvent(100, "", false);
            if (ProgressChangedEvent != null)
            {
                ProgressChangedEvent((short)100,false);
                return;
            }
            mKernel.IDtmEvents.OnProgress(mKernel.Systemtag, "", 100, false);

            mEnabled = false;
        }
        /// <param name="_val"></param>
        /// <param name="_message"></param>
        /// <returns></returns>
        public short OnProgress(int _val, string _message)
        {
            // Returns -1 without raising anything until Max has been set above zero.
            if (!mEnabled) return -1;
            if (_val <= 0) _val = 1;
            if (_val > mMax) _val = mMax;
            int den = mMax;
            if (den <= 0) den = 1;

            // Value is clamped to 1..Max first; e.g. Max 8, value 3 gives 300/8 = 37, value 20
            // gives 100.
            short newval = (short)((_val * 100) / den);

            ((Ixmetia.DTMKit.Remoting.IBOInternal)mKernel.BO).RaiseProgressChangedEvent(newval, _message, true);
            // Subscribers replace the IDtmEvents call rather than adding to it.
            if (ProgressChangedEvent != null)
                ProgressChangedEvent(newval, true);
            else
            {
                try
                {
                    mKernel.IDtmEvents.OnProgress(
                        mKernel.Systemtag, _message, newval, true);

                }
                catch (Exception) { }
            }
          
            


            return newval;
        }

    }
}
