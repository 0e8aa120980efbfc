/*
 * Holds the settings of one trend curve: its X and Y scales and the previously assigned ones, the
 * flood (stencil) style with either a reference curve or a fixed Y value, symbol settings,
 * priority, label text, envelope threshold, band width, mouse position and tooltip. Boolean
 * switches are packed into one bitmask whose bit positions come from eStates, and all other
 * settings sit in plain fields behind Get/Set pairs that store and return values unchanged. The
 * symbol is the one part with linked logic. SetUserSymbol swaps between a bitmap symbol and a
 * polyline symbol, and calls SetSymbolValue to keep the stored symbol id in step, saving the id
 * before the swap and restoring it afterwards.
 */
#region NameSpaces

using System.Drawing;
using LANTAVIA.Libraries;
using LANTAVIA.Libraries.TrendLib;
using LANTAVIA.Libraries.TrendLib.MfcLib;

#endregion

#region Begin of file

namespace TrendViewer3.Net20
{
    #region public class LANTAVIA.Libraries.TrendLib.Utility.CCurveData

    /// <summary>
    /// 曲線ごとに保持するデータのクラスです.
    /// </summary>
    public class CCurveData
    {
        #region public enum eCurveMove

        /// <summary>
        /// 曲線の移動可能の条件を指定するための値を指定する列挙型です.
        /// </summary>
        public enum eCurveMove
        {
            /// <summary>
            /// Values are stored as a short in m_CurveMoveable through SetMoveable, and the
            /// constructor starts a curve at mcNone (0).
            /// </summary>
            mcNone = 0,
            mcAll = 1,
            mcCurve = 2,
            mcPoints = 3,
            mcLock = 4
        }

        #endregion

        #region internal enum eStates

        /// <summary>
        /// 状態を指定するための値を指定する列挙型です.
        /// </summary>
        internal enum eStates
        {
            /// <summary>
            /// Each member's ordinal, tcDirty 0 through tcStateFromPoint 7, is the bit index passed
            /// to m_State. Every flag therefore needs its own distinct value, and Enabled/Visible
            /// and the other switches all share one bitmask.
            /// </summary>
            tcDirty,
            tcEnabled, // 主曲線のEnabled.
            tcVisible, // 主曲線のVisible.
            tcRulerViewSync,
            tcAverage,
            tcAverageWithThreshold,
            tcEnvelope,
            tcStateFromPoint,
        }

        #endregion

        #region public enum enumFloodStyle

        /// <summary>
        /// マルチトレンドの時にステンシル(網掛け)表示するかどうか、および表示する場合の座標を参照する
        /// 値を指定します.
        /// </summary>
        public enum enumFloodStyle
        {
            /// <summary>
            /// Chooses the flood reference: fSYValue uses m_FloodYValue, fSCurve uses
            /// m_pFloodCurve, and fsNone uses neither. The IsFloodStyle properties below test for
            /// exactly these three values.
            /// </summary>
            fsNone,
            fSYValue,
            fSCurve
        }

        #endregion

        #region private memebers

        /// <summary>
        /// Holds every eStates switch as one bit. Only StatePointFrom and RulerViewSync are written
        /// by the constructor; the other bits keep whatever the new bitmask starts with.
        /// </summary>
        private CBitmask m_State = new CBitmask();

        /// <summary>
        /// The scale is assigned from outside through SetXScale/SetYScale, never created here, and
        /// stays null until set. SetYScaleBinary depends on m_pYScale being set.
        /// </summary>
        private CTrendScale m_pXScale;

        private CTrendScale m_pYScale;

        /// <summary>
        /// Stored and returned as given by the SetOld/GetOld pairs; nothing else in this class
        /// reads them.
        /// </summary>
        private CTrendScale m_pOldXScale;

        private CTrendScale m_pOldYScale;

        /// <summary>
        /// プライオリティ.
        /// </summary>
        private int m_Priority;

        /// <summary>
        /// シンボルの色に曲線の色を使用するかどうか.
        /// ｔｒｕｅが使用する.
        /// </summary>
        private bool m_DrawSymbolWithCurveColor;

        private enumFloodStyle m_FloodStyle;

        /// <summary>
        /// Used only when m_FloodStyle is fSCurve. It is held by reference and not owned here.
        /// </summary>
        private CTrendCurve m_pFloodCurve;

        private double m_FloodYValue;

        /// <summary>
        /// Defaults to true, both here and after construction, because the constructor leaves it
        /// untouched.
        /// </summary>
        private bool m_DrawSymbolAlways = true;

        private string m_Text = string.Empty;

        /// <summary>
        /// Starts as a polyline symbol, is replaced by a bitmap symbol or a fresh polyline symbol
        /// in SetUserSymbol, and becomes null after Dispose.
        /// </summary>
        private CCurveSymbol m_pSymbol;

        /// <summary>
        /// Mirrors the last id that SetSymbolValue passed to m_pSymbol. SetUserSymbol uses it to
        /// rebuild a polyline symbol.
        /// </summary>
        private enumCurveSymbols m_SymbolId = enumCurveSymbols.tcInvalid;

        private int m_SymbolStep;

        /// <summary>
        /// Keeps the symbol id that was active before the first bitmap symbol was installed, so
        /// that clearing the user symbol can restore it.
        /// </summary>
        private enumCurveSymbols m_TmpSymbolId = enumCurveSymbols.tcInvalid;

        /// <summary>
        /// An empty string means no bitmap symbol is active; SetUserSymbol tests this to decide
        /// whether to save m_SymbolId.
        /// </summary>
        private string m_UserSymbol = string.Empty;

        /// <summary>
        /// The envelope default is assigned here and again in the constructor. The band width
        /// default of 25 is set only here.
        /// </summary>
        private int m_EnvelopeThreshold = 4000;
        private int m_BandWidth = 25;

        /// <summary>
        /// The constructor starts this at (-1, -1), and it keeps that value until SetMousePoint
        /// stores a real position.
        /// </summary>
        private Point m_MousePoint;
        private CTooltip m_pToolTipWindow;

        /// <summary>
        ///  ILS-Trend Editで使用する為の覚書
        ///  0  :固定(移動、削除、スケール変更不可)(初期値）
        ///　1  :フルライツ
        ///  2　:曲線変更権がなければ移動不可
        ///　3　:値変更権がなければ移動不可
        ///　4　:削除権がなければ移動不可
        /// </summary>
        private short m_CurveMoveable;

        #endregion

        /// <summary>
        /// Resets every reference to null and numeric settings to zero. It installs a default
        /// polyline symbol and sets the point-from flag on and ruler sync off. The visible and
        /// enabled bits are not written here.
        /// </summary>
        internal CCurveData()
        {
            m_pXScale = null;
            m_pYScale = null;
            m_Priority = 0;
            m_pFloodCurve = null;
            m_FloodYValue = 0.0;
            m_FloodStyle = enumFloodStyle.fsNone;
            m_SymbolStep = 0;
            m_EnvelopeThreshold = 4000;
            m_pOldXScale = null;
            m_pOldYScale = null;
            m_MousePoint.X = -1;
            m_MousePoint.Y = -1;
            m_pToolTipWindow = null;

            m_pSymbol = new CPolylineCurveSymbol();
            // These go through the bitmask setters, so they depend on m_State already being
            // created by its field initializer.
            SetStatePointFrom(true);
            SetRulerViewSync(false);

            m_UserSymbol = string.Empty;
            m_SymbolId = enumCurveSymbols.tcInvalid;
            m_TmpSymbolId = enumCurveSymbols.tcInvalid;
            m_CurveMoveable = (short)eCurveMove.mcNone;
        }

        /// <summary>
        /// Only drops the symbol reference. Afterwards GetSymbolValue returns tcInvalid and
        /// SetSymbolValue does nothing, while all other fields keep their values.
        /// </summary>
        internal void Dispose()
        {
            if (m_pSymbol != null)
            {
                m_pSymbol = null;
            }
        }

        /// <summary>
        /// ルーラー表示との同期.
        /// </summary>
        public bool RulerViewSync
        {
            // The property reads and writes the same bit as GetRulerViewSync/SetRulerViewSync, so
            // both forms always agree.
            get { return m_State.IsSet( (int)eStates.tcRulerViewSync ); }
            set { m_State.Set( (int)eStates.tcRulerViewSync, value ); }
        }

        #region public bool GetEnabled()

        /// <summary>
        /// 曲線がマウスによる操作で変更可能かどうかを表すブール値を取得します.
        /// </summary>
        /// <returns>変更可能かどうかを表すブール値.</returns>
        public bool GetEnabled()
        {
            return m_State.IsSet( (int)eStates.tcEnabled );
        }

        #endregion

        #region public void SetEnabled( bool enable )

        /// <summary>
        /// 曲線がマウスによる操作で変更可能かどうかを表すブール値を指定します.
        /// </summary>
        /// <param name="enable">変更可能かどうかを表すブール値.</param>        
        public void SetEnabled( bool enable )
        {
            m_State.Set( (int)eStates.tcEnabled, enable );
        }

        #endregion

        #region public bool GetVisible()

        /// <summary>
        /// 曲線が表示されているかどうかを表すブール値を取得します.
        /// </summary>
        /// <returns>表示されているかどうかを表すブール値.</returns>
        public bool GetVisible()
        {
            return m_State.IsSet( (int)eStates.tcVisible );
        }

        #endregion

        #region public void SetVisible( bool visible )

        /// <summary>
        /// 曲線が表示されているかどうかを表すブール値を指定します.
        /// </summary>
        /// <param name="visible">表示されているかどうかを表すブール値.</param>
        public void SetVisible( bool visible )
        {
            m_State.Set( (int)eStates.tcVisible, visible );
        }

        #endregion

        #region public short GetMoveable()

        /// <summary>
        /// 曲線がマウスにより変更可能な状態かどうかを表す値を取得します.
        /// </summary>
        /// <returns>表示ウィンドの変更状態.</returns>
        public short GetMoveable()
        {
            // Returns the raw short; callers compare it with the eCurveMove values.
            return m_CurveMoveable;
        }

        #endregion

        #region public void SetMoveable( short value )

        /// <summary>
        /// 曲線がマウスにより変更可能な状態かどうかを表す値を指定します.
        /// </summary>
        /// <param name="value">表示ウィンドの変更状態.</param>
        public void SetMoveable( short value )
        {
            // Any short is accepted, including values outside eCurveMove's 0 to 4.
            m_CurveMoveable = value;
        }

        #endregion

        #region public bool GetAverage()

        /// <summary>
        /// 曲線のサンプリング方法を指定するためのブール値を取得します.
        /// </summary>
        /// <returns>曲線を平均化するかどうかを表すブール値.</returns>
        public bool GetAverage()
        {
            return m_State.IsSet( (int)eStates.tcAverage );
        }

        #endregion

        #region public void SetAverage( bool average )

        /// <summary>
        /// 曲線のサンプリング方法を指定するためのブール値を指定します.
        /// </summary>
        /// <param name="average">曲線を平均化するかどうかを表すブール値.</param>
        public void SetAverage( bool average )
        {
            m_State.Set( (int)eStates.tcAverage, average );
        }

        #endregion

        #region public bool GetAverageWithThreshold()

        /// <summary>
        /// 曲線のサンプリング方法を指定するためのブール値を取得します.
        /// </summary>
        /// <returns>
        /// 曲線を閾値から平均化するかどうかを表すブール値.
        /// </returns>
        public bool GetAverageWithThreshold()
        {
            return m_State.IsSet( (int)eStates.tcAverageWithThreshold );
        }

        #endregion

        #region public void SetAverageWithThreshold( bool average )

        /// <summary>
        /// 曲線のサンプリング方法を指定するためのブール値を指定します.
        /// </summary>
        /// <param name="average">
        /// 曲線を閾値から平均化するかどうかを表すブール値.
        /// </param>
        public void SetAverageWithThreshold( bool average )
        {
            m_State.Set( (int)eStates.tcAverageWithThreshold, average );
        }

        #endregion

        #region public bool GetEnvelope()

        /// <summary>
        ///エンベロープ表示を行う（True）または行わない（False）を表すブール値を取得します.
        /// </summary>
        /// <returns>
        /// / エンベロープ表示を行うかどうかを表すブール値.
        /// </returns>
        public bool GetEnvelope()
        {
            return m_State.IsSet( (int)eStates.tcEnvelope );
        }

        #endregion

        #region public void SetEnvelope( bool envelope )

        /// <summary>
        /// エンベロープ表示を行う（True）または行わない（False）を表すブール値を取得します.
        /// </summary>
        /// <param name="envelope">
        /// エンベロープ表示を行うかどうかを表すブール値.
        /// </param>
        public void SetEnvelope( bool envelope )
        {
            m_State.Set( (int)eStates.tcEnvelope, envelope );
        }

        #endregion

        #region public bool GetStatePointFrom()

        /// <summary>
        /// パワーシーケンスの場合に点表示するか線表示するか.
        /// </summary>
        /// <returns>true:前点表示.false:線表示.</returns>
        public bool GetStatePointFrom()
        {
            return m_State.IsSet( (int)eStates.tcStateFromPoint );
        }

        #endregion

        #region public void SetStatePointFrom( bool sPointFrom )

        /// <summary>
        /// パワーシーケンスの場合に点表示するか線表示するか.
        /// </summary>
        /// <returns>true:前点表示.false:線表示.</returns>
        public void SetStatePointFrom( bool sPointFrom )
        {
            m_State.Set( (int)eStates.tcStateFromPoint, sPointFrom );
        }

        #endregion

        #region public int GetEnvelopeThreshold()

        /// <summary>
        /// エンベロープの閾値を表す値を取得します.
        /// </summary>
        /// <returns>エンベロープの閾値を表す値．</returns>
        public int GetEnvelopeThreshold()
        {
            return m_EnvelopeThreshold;
        }

        #endregion

        #region public void SetEnvelopeThreshold( int value )

        /// <summary>
        /// エンベロープの閾値を取得します.
        /// </summary>
        /// <param name="value">
        /// エンベロープの閾値を表す値．
        /// </param>
        public void SetEnvelopeThreshold( int value )
        {
            // Stored unchanged, with no range check applied here.
            m_EnvelopeThreshold = value;
        }

        #endregion

        #region public int GetBandWidth()

        /// <summary>
        /// バンドの閾値を表す値を取得します.
        /// </summary>
        /// <returns>バンドの閾値を表す値．</returns>
        public int GetBandWidth()
        {
            return m_BandWidth;
        }

        #endregion

        #region public void SetBandWidth( int value )

        /// <summary>
        /// バンドの閾値を取得します.
        /// </summary>
        /// <param name="value">
        /// バンドの閾値を表す値．
        /// </param>
        public void SetBandWidth( int value )
        {
            m_BandWidth = value;
        }

        #endregion

        #region public CTrendScale GetXScale()

        /// <summary>
        /// 曲線のX軸方向に対するスケールへのポインタを取得します.
        /// </summary>
        /// <returns>X軸方向に対するスケールへのポインタ.</returns>
        public CTrendScale GetXScale()
        {
            return m_pXScale;
        }

        #endregion

        #region public void SetXScale( CTrendScale pScale )

        /// <summary>
        /// 曲線のX軸方向に対するスケールへのポインタを指定します.
        /// </summary>
        /// <param name="pScale">X軸方向に対するスケールへのポインタ.</param>
        public void SetXScale( CTrendScale pScale )
        {
            m_pXScale = pScale;
        }

        #endregion

        #region public CTrendScale GetYScale()

        /// <summary>
        /// 曲線のY軸方向に対するスケールへのポインタを取得します.
        /// </summary>
        /// <returns>Y軸方向に対するスケールへのポインタ.</returns>
        public CTrendScale GetYScale()
        {
            return m_pYScale;
        }

        #endregion

        #region public void SetYScale( CTrendScale pScale )

        /// <summary>
        /// 曲線のY軸方向に対するスケールへのポインタを指定します.
        /// </summary>
        /// <param name="pScale">Y軸方向に対するスケールへのポインタ.</param>        
        public void SetYScale( CTrendScale pScale )
        {
            m_pYScale = pScale;
        }

        #endregion

        #region public CTrendScale GetOldXScale()

        public CTrendScale GetOldXScale()
        {
            return m_pOldXScale;
        }

        #endregion

        #region public CTrendScale SetOldXScale( CTrendScale pScale )

        public void SetOldXScale( CTrendScale pScale )
        {
            m_pOldXScale = pScale;
        }

        #endregion

        #region public CTrendScale GetOldYScale()

        public CTrendScale GetOldYScale()
        {
            return m_pOldYScale;
        }

        #endregion

        #region public CTrendScale SetOldYScale( CTrendScale pScale )

        public void SetOldYScale( CTrendScale pScale )
        {
            m_pOldYScale = pScale;
        }

        #endregion

        #region public void SetYScaleBinary( bool value )

        /// <summary>
        /// 目盛の表示形式をバイナリ形式に変更するかどうかを設定します.
        /// </summary>
        /// <param name="value">バイナリ形式に変更するブール値.</param>
        public void SetYScaleBinary( bool value )
        {
            // Forwards to the current Y scale, so SetYScale must have been called first; with a
            // null scale this throws NullReferenceException.
            m_pYScale.SetBinary( value );
        }

        #endregion

        #region public CCurveData.enumFloodStyle GetFloodStyle()

        /// <summary>
        /// 選択された曲線との相対位置を取得します.
        /// </summary>
        /// <returns>曲線との相対位置を表す値.</returns>
        public enumFloodStyle GetFloodStyle()
        {
            return m_FloodStyle;
        }

        #endregion

        #region public void SetFloodStyle( enumFloodStyle style )

        /// <summary>
        /// 選択された曲線との相対位置を取得します.
        /// </summary>
        /// <param name="style">曲線との相対位置を表す値.</param>
        public void SetFloodStyle( enumFloodStyle style )
        {
            m_FloodStyle = style;
        }

        #endregion

        #region public bool IsFloodStyleCurve

        public bool IsFloodStyleCurve
        {
            // Only one of the three IsFloodStyle properties can be true at a time. If the field
            // holds a value outside the enum, none of them is true.
            get { return m_FloodStyle == enumFloodStyle.fSCurve; }
        }

        #endregion

        #region public bool IsFloodStyleValue

        public bool IsFloodStyleValue
        {
            get { return m_FloodStyle == enumFloodStyle.fSYValue; }
        }

        #endregion

        #region public bool IsFloodStyleNone

        public bool IsFloodStyleNone
        {
            get { return m_FloodStyle == enumFloodStyle.fsNone; }
        }

        #endregion

        #region public CTrendCurve GetFloodCurve()

        /// <summary>
        /// 選択された曲線を参照し、X座標に対する曲線を同じにするため
        /// の曲線へのポインタを取得します.
        /// </summary>
        /// <returns>参照される曲線へのポインタ.</returns>
        public CTrendCurve GetFloodCurve()
        {
            return m_pFloodCurve;
        }

        #endregion

        #region public void SetFloodCurve( CTrendCurve pCurve )

        /// <summary>
        /// 選択された曲線を参照し、X座標に対する曲線を同じにするため
        /// の曲線へのポインタを指定します.
        /// </summary>
        /// <param name="pCurve">参照される曲線へのポインタ.</param>
        public void SetFloodCurve( CTrendCurve pCurve )
        {
            m_pFloodCurve = pCurve;
        }

        #endregion

        #region public double GetFloodYValue()

        /// <summary>
        /// 指定された固定値を参照してY値に取得します.
        /// </summary>
        /// <returns>参照されるY値.</returns>
        public double GetFloodYValue()
        {
            return m_FloodYValue;
        }

        #endregion

        #region public void SetFloodYValue( double value )

        /// <summary>
        /// 指定された固定値を参照してY値に設定します.
        /// </summary>
        /// <param name="value">参照されるY値.</param>
        public void SetFloodYValue( double value )
        {
            m_FloodYValue = value;
        }

        #endregion

        #region public string GetText()

        /// <summary>
        /// 曲線の名前を取得します.
        /// </summary>
        /// <returns>取得される曲線の名前.</returns>
        public string GetText()
        {
            return m_Text;
        }

        #endregion

        #region public void SetText( string text )

        /// <summary>
        /// 曲線の名前を取得します.
        /// </summary>
        /// /// <param name="text">取得される曲線の名前.</param>
        public void SetText( string text )
        {
            m_Text = text;
        }

        #endregion

        #region public int GetSymbolStep()

        /// <summary>
        /// シンボルを表示する間隔を表す値を取得します.
        /// </summary>
        /// <returns>間隔を表す数値（1以上）.</returns>
        public int GetSymbolStep()
        {
            // Starts at 0 from the constructor, even though the documented range is 1 or more.
            return m_SymbolStep;
        }

        #endregion

        #region public void SetSymbolStep( int symbolStep )

        /// /// <summary>
        /// シンボルを表示する間隔を表す値を指定します.
        /// </summary>
        /// /// <param name="symbolStep">間隔を表す数値（1以上）.</param>
        public void SetSymbolStep( int symbolStep )
        {
            // Stored unchanged, with no check here that the value is 1 or more.
            m_SymbolStep = symbolStep;
        }

        #endregion

        #region public enumCurveSymbols GetSymbolValue()

        /// <summary>
        /// 曲線に表示するシンボルを取得します.
        /// </summary>
        /// <returns>取得する曲線に表示するシンボルを表す値.</returns>
        public enumCurveSymbols GetSymbolValue()
        {
            // Reads the id from the symbol object rather than from m_SymbolId. After Dispose it
            // reports tcInvalid.
            if ( m_pSymbol == null ) {
                return enumCurveSymbols.tcInvalid;
            }
            return m_pSymbol.GetValue();
        }

        #endregion

        #region public void SetSymbolValue( enumCurveSymbols symbolId )

        /// <summary>
        /// 曲線に表示するシンボルを指定します.
        /// </summary>
        /// <param name="symbolId">曲線に表示するシンボルを表す値.</param>
        public void SetSymbolValue( enumCurveSymbols symbolId )
        {
            if ( m_pSymbol == null ) {
                return;
            }

            // The symbol is updated first and then m_SymbolId is recorded. With no symbol, both
            // stay unchanged, so the two always agree.
            m_pSymbol.SetValue( symbolId );
            m_SymbolId = symbolId;
        }

        #endregion

        #region public CCurveSymbol GetSymbol()

        /// <summary>
        /// 曲線に表示するシンボルへのポインタを取得します.
        /// </summary>
        /// <returns>取得する曲線に表示するシンボルへのポインタ.</returns>
        public CCurveSymbol GetSymbol()
        {
            return m_pSymbol;
        }

        #endregion

        #region public string GetUserSymbol()

        /// <summary>
        /// 曲線に対するシンボルのビットマップファイル名を取得します.
        /// </summary>
        /// <returns>曲線に対するシンボルのビットマップファイル名.</returns>
        public string GetUserSymbol()
        {
            return m_UserSymbol;
        }

        #endregion

        #region public void SetUserSymbol( string strValue )

        /// <summary>
        /// 曲線に対するシンボルのビットマップファイル名を指定します.
        /// </summary>
        /// <param name="strValue">
        /// 曲線に対するシンボルのビットマップファイル名.
        /// </param>
        public void SetUserSymbol( string strValue )
        {
            // ビットマップファイル名は変更なしなので操作する必要が無い
            if ( strValue == m_UserSymbol ) {
                // Equal names, including two empty strings, leave the symbol object and ids
                // untouched.
                return;
            }

            // 新しいユーザシンボルを指定された場合
            if ( strValue != string.Empty ) {
                // 指定されたシンボルの作成
                m_pSymbol = new CBitmapCurveSymbol();

                // The bitmap symbol replaces m_pSymbol before loading is known to succeed. On
                // failure control falls through, and a polyline symbol replaces it again.
                if ( m_pSymbol.SetUserSymbol( strValue ) ) {
                    if ( m_UserSymbol == string.Empty ) {
                        // Only the first switch from no bitmap to a bitmap saves the id. Switching
                        // from a.bmp to b.bmp keeps the id saved earlier instead of saving the
                        // tcInvalid now held in m_SymbolId.
                        m_TmpSymbolId = m_SymbolId; // シンボルIDを取っておく.
                    }
                    m_UserSymbol = strValue; // 作成に成功したら取っておく

                    // CCurveSymbol::SetStyle() は SymbolID の値で動作している為に
                    // ここで SymbolID を無効(tcSymbolNone)にして動作する必要がある
                    SetSymbolValue( enumCurveSymbols.tcInvalid );
                    // Returning here skips the polyline rebuild below. m_SymbolId is now
                    // tcInvalid, and m_TmpSymbolId holds the id to restore later.
                    return;
                }

                //  失敗した場合
            }

            // 既存シンボルの作成
            m_pSymbol = new CPolylineCurveSymbol( m_SymbolId );
            // Reached when the name is empty or the bitmap failed to load. Either way the user
            // symbol name is cleared, even if an earlier bitmap was active.
            m_UserSymbol = string.Empty;

            // シンボルIDを復元.
            if ( m_TmpSymbolId != enumCurveSymbols.tcInvalid ) {
                // When a bitmap was active, m_SymbolId is tcInvalid here. Example: id S, then
                // "a.bmp" saves S; clearing with "" builds a polyline with tcInvalid and then
                // restores S through this call.
                SetSymbolValue( m_TmpSymbolId );
            }
        }

        #endregion

        #region public bool GetDrawSymbolAlways()

        /// <summary>
        /// ポインタを操作する判定を曲線全体で行う（True）またはポインタ付近の曲線
        /// のみ（False）を表すブール値を取得します.
        /// </summary>
        /// <returns>曲線全体かどうかを表すブール値.</returns>
        public bool GetDrawSymbolAlways()
        {
            // Stored unchanged and never read elsewhere in this class.
            return m_DrawSymbolAlways;
        }

        #endregion

        #region public void SetDrawSymbolAlways( bool bValue )

        /// <summary>
        /// ポインタを操作する判定を曲線全体で行う（True）またはポインタ付近の曲線
        /// のみ（False）を表すブール値を指定します.
        /// </summary>
        /// <param name="bValue">曲線全体かどうかを表すブール値.</param>
        public void SetDrawSymbolAlways( bool bValue )
        {
            m_DrawSymbolAlways = bValue;
        }

        #endregion

        #region public bool GetDrawSymbolWithCurveColor()

        /// <summary>
        /// シンボルの色を曲線と同じ色にするかどうかを表すブール値を取得します.
        /// </summary>
        /// <returns>シンボルの色を曲線と同じ色にするかどうかを表すブール値.</returns>
        public bool GetDrawSymbolWithCurveColor()
        {
            return m_DrawSymbolWithCurveColor;
        }

        #endregion

        #region public void SetDrawSymbolWithCurveColor( bool bValue )

        /// <summary>
        /// シンボルの色を曲線と同じ色にするかどうかを表すブール値を指定します.
        /// </summary>
        /// <param name="bValue">シンボルの色を曲線と同じ色にするかどうかを表すブール値.</param>
        public void SetDrawSymbolWithCurveColor( bool bValue )
        {
            m_DrawSymbolWithCurveColor = bValue;
        }

        #endregion

        #region public int GetPriority()

        /// <summary>
        /// 曲線にプライオリティー番号を取得します.
        /// </summary>
        /// <returns>プライオリティー番号.</returns>
        public int GetPriority()
        {
            return m_Priority;
        }

        #endregion

        #region public void SetPriority( int priority )

        /// <summary>
        /// 曲線にプライオリティー番号を指定します.
        /// </summary>
        /// <param name="priority">プライオリティー番号.</param>
        public void SetPriority( int priority )
        {
            m_Priority = priority;
        }

        #endregion

        #region public bool GetRulerViewSync()

        /// <summary>
        /// ルーラー表示との同期を取るかどうかを表すブール値を取得します.
        /// </summary>
        /// <returns>ルーラー表示との同期を取るかどうかを表すブール値.</returns>
        public bool GetRulerViewSync()
        {
            // Same bit as the RulerViewSync property; the constructor clears it.
            return m_State.IsSet( (int)eStates.tcRulerViewSync );
        }

        #endregion

        #region public void SetRulerViewSync( bool bValue )

        /// <summary>
        /// ルーラー表示との同期を取るかどうかを表すブール値を指定します.
        /// </summary>
        /// <param name="bValue">ルーラー表示との同期を取るかどうかを表すブール値.</param>
        public void SetRulerViewSync( bool bValue )
        {
            m_State.Set( (int)eStates.tcRulerViewSync, bValue );
        }

        #endregion

        #region public Point GetMousePoint()

        /// <summary>
        /// フローティングウィンドでの、ポインタの取得を取得します.
        /// </summary>
        /// <returns>ポインタの位置を表すPointオブジェクト.</returns>
        public Point GetMousePoint()
        {
            // Returns (-1, -1) until SetMousePoint has been called.
            return m_MousePoint;
        }

        #endregion

        #region public void SetMousePoint( Point newValue )

        /// <summary>
        /// フローティングウィンドでの、ポインタの位置を指定します.
        /// </summary>
        /// <param name="newValue">ポインタの位置を表すPointオブジェクト.</param>
        public void SetMousePoint( Point newValue )
        {
            // The Point is a struct, so the caller's later changes to its own variable do not
            // affect this field.
            m_MousePoint = newValue;
        }

        #endregion

        #region public CTooltip GetToolTipWindow()

        /// <summary>
        /// 曲線のツールチップウィンドウへのポインタを取得します.
        /// </summary>
        /// <returns>曲線のツールチップウィンドウへのポインタ.</returns>
        public CTooltip GetToolTipWindow()
        {
            return m_pToolTipWindow;
        }

        #endregion

        #region public void SetToolTipWindow( CTooltip newValue )

        /// <summary>
        /// 曲線のツールチップウィンドウへのポインタを指定します.
        /// </summary>
        /// <param name="newValue">曲線のツールチップウィンドウへのポインタ.</param>
        public void SetToolTipWindow( CTooltip newValue )
        {
            // The tooltip is held by reference only; this class neither creates nor disposes it.
            m_pToolTipWindow = newValue;
        }

        #endregion
    }

    #endregion
}

#endregion
