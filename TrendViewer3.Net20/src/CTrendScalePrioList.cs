/*
 * Holds scale objects in a list built on CTrendObiatorList with a class id, and GetTData returns
 * the entry at an index only when it is not null and passes the base class's CheckClassId test.
 */
#region NameSpaces

using LANTAVIA.Libraries;
using LANTAVIA.Libraries.TrendLib;

#endregion

#region Begin of file

namespace TrendViewer3.Net20
{
    #region internal class CTrendScalePrioList

    /// <summary>
    /// プライオリティが高い順に、目盛オブジェクトを格納するリストのクラスです.
	/// プライオリティが同じ場合、左の座標が小さいほうから先になります.
    /// </summary>
    internal class CTrendScalePrioList : CTrendObiatorList
    {
        #region Constructor

        internal CTrendScalePrioList( short classId )
            : base( classId )
        {
        }

        #endregion

        #region internal CTrendScale GetTData( int index )

        /// <summary>
        /// リストから、インデックスを指定して、プライオリティが高い順に目盛オブジェクトを取得します.
        /// </summary>
        /// <param name="index">リストから取得する目盛オブジェクトのインデックス. </param>
        /// <returns>指定されたインデックス番目のプライオリティが高い目盛オブジェクトへのポインタ.</returns>
        internal CTrendScale GetTData( int index )
        {
            // Reads the slot directly. A null slot or an object failing the class id check yields
            // null rather than a cast error, so callers must test the result.
            CTrendObiator pData = m_ObjectList[index];

            if ( pData == null || CheckClassId( pData ) == false ) {
                return null;
            }

            return (CTrendScale)pData;
        }

        #endregion
    }

    #endregion
}

#endregion
