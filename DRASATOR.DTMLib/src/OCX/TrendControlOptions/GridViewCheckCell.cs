/*
 * Pairs a device parameter with a check state and the grid row and column of its check cell.
 */
using DRASATOR.BusinessModel;

namespace DRASATOR.DTMLib.OCX.TrendControlOptions
{
    public class GridViewCheckCell
    {
        /// <summary>
        /// Both position fields start at -1 until they are assigned.
        /// </summary>
        private int mColumnIndex = -1;
        private int mRowIndex = -1;
    
        public GridViewCheckCell(DeviceParameter deviceParameter)
        {
            DeviceParameter = deviceParameter;
        }


        #region private set public get

        public int ColumnIndex
        {
            get { return mColumnIndex; }
            set
            {
                if(value != mColumnIndex)
                {
                    mColumnIndex = value;
                }
            }
        }
        public int RowIndex
        {
            get { return mRowIndex; }
            set
            {
                if (value != mRowIndex)
                {
                    mRowIndex = value;
                }
            }
        }

        public bool CheckState { get; set; }
        /// <summary>
        /// Fixed at construction; only CheckState and the position can change later.
        /// </summary>
        public DeviceParameter DeviceParameter { get; private set; }

        #endregion
    }
}
