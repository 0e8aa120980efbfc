/*
 * Keeps two lists of registered controls, one of instantiated components and one of
 * size-adjustable WinForms controls; the adders append, the removers take one entry out, and
 * OnPrepareToRelease empties both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Trace;
using System.Windows.Forms;



namespace DRASATOR.DeviceControlsLib
{
    public class ViewManager
    {
        private ArrayList mInstantiatedControls = new ArrayList();
        private ArrayList mSizeAdjustableControls = new ArrayList();

        /// <summary>
        /// Getter include IDtm2Control type viewManager array
        /// </summary>
        public ArrayList InstantiatedControls 
        {
            // Returns the live list, not a copy, so changes made by callers affect later Contains
            // checks here.
            get { return mInstantiatedControls; }
        }

        /// <summary>
        /// Adds each element with no duplicate check, unlike AddInstantiatedControl; a null array
        /// throws in the foreach.
        /// </summary>
        public void AddControls(IDtm2Component[] controls)
        {
            foreach (IDtm2Component control in controls)
            {
                mInstantiatedControls.Add(control);
            }
        }

        public void AddInstantiatedControl(IDtm2Component control)
        {
            if (!mInstantiatedControls.Contains(control))
            {
                mInstantiatedControls.Add(control);
            }               
        }

        /// <summary>
        /// There is no duplicate check, so a control added twice is still listed once after one
        /// Remove, since ArrayList.Remove drops only the first match.
        /// </summary>
        public void AddSizeAdjustableControl(Control control)
        {
            mSizeAdjustableControls.Add(control);
        }


        /// <summary>
        /// Only empties the lists; the controls themselves are left as they are.
        /// </summary>
        public void OnPrepareToRelease()
        {            
            mSizeAdjustableControls.Clear();
            mInstantiatedControls.Clear();
        }

        /// <summary>
        /// Matching uses Equals, so a Control finds the IDtm2Component that was added only when
        /// both are the same object.
        /// </summary>
        internal void RemoveInstantiatedControl(Control control)
        {
            try
            {
                if (mInstantiatedControls.Contains(control))
                {
                    mInstantiatedControls.Remove(control);
                }
            }
            catch (Exception)
            {
                String errorDescription1 = "Error while trying to remove control from InstantiatedControls list of ViewManager.";
                KitLogger.GetErrorLogger().Error(errorDescription1);
                // Logs the error, then rethrows with the original stack trace.
                throw;
            }
        }

        internal void RemoveSizeAdjustableControl(Control control)
        {
            try
            {
                if (mSizeAdjustableControls.Contains(control))
                {
                    mSizeAdjustableControls.Remove(control);
                }
            }
            catch (Exception)
            {
                String errorDescription2 = "Error while trying to remove control from SizeAdjustableControls list of ViewManager.";
                KitLogger.GetErrorLogger().Error(errorDescription2);
                throw;
            }
        }
    }
}
