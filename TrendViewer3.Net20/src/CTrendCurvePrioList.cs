/*
 * Holds curve objects in a list built on CTrendObiatorList with a class id, and GetTData returns
 * the entry at an index only when it is not null and passes the base class's CheckClassId test.
 */
#region NameSpaces

using LANTAVIA.Libraries;
using LANTAVIA.Libraries.TrendLib;

#endregion

#region Begin of file

namespace TrendViewer3.Net20
{
    #region internal class CTrendCurvePrioList

    /// <summary>
    /// プライオリティが高い順に、曲線オブジェクトを格納するリストのクラスです.
	/// プライオリティが同じ場合、左の座標が小さいほうから先になります.
    /// </summary>
    internal class CTrendCurvePrioList : CTrendObiatorList
    {
        /// <summary>
        /// CTrendCurvePrioListの初期化します.
        /// </summary>
        internal CTrendCurvePrioList( short classId )
            : base( classId )
        {
        }

        #region  internal CTrendCurve GetTData( int index )

        /// <summary>
        /// リストから、インデックスを指定して、プライオリティが高い順に曲線オブジェクトを取得します.
        /// </summary>
        /// <param name="index">リストから取得する曲線オブジェクトのインデックス. </param>
        /// <returns>指定されたインデックス番目のプライオリティが高い曲線オブジェクトへのポインタ.</returns>
        internal CTrendCurve GetTData( int index )
        {
            // Reads the slot directly. A null slot or an object failing the class id check yields
            // null instead of a failed cast, so callers must handle null.
            CTrendObiator pData = m_ObjectList[index];

            if ( pData == null || CheckClassId( pData ) == false ) {
                return null;
            }

            return (CTrendCurve)pData;
        }

        #endregion
    }

    #endregion
}

#endregion
