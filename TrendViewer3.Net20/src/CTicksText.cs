/*
 * Computes and draws the text labels of scale ticks. CTicks and CTicksArray hold tick geometry and
 * one tick's position, kind, height and value. CTicksText is both a label and a list of labels:
 * each entry measures its text into a rectangle through SetTextRect and stores its tick line's
 * bounds. The container's DrawText walks its entries. CTextModulo draws the first label, then
 * picks a step from the series 1, 2, 5, 10, 20, 50 and so on, large enough that labels no longer
 * overlap, and draws every label whose index is a multiple of that step. Graphics state is saved
 * and restored around each label.
 */
#region NameSpaces

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LANTAVIA.Libraries.TrendLib;
using LANTAVIA.Libraries.TrendLib.MfcLib;

#endregion

//--------------------------------------------

#region Begin of file

namespace TrendViewer3.Net20
{
    #region internal sealed class DefineConstantsScaleFormatter

    internal sealed class DefineConstantsScaleFormatter
    {
        internal const double Log10Sub = 0.15;
    }

    #endregion

    #region internal sealed class MathMethods

    internal sealed class MathMethods
    {
        public int RoundUp( double x )
        {
            // Shifts the value half a unit away from zero before rounding to nearest. For example,
            // 2.3 becomes 2.8 and rounds to 3, and -2.3 becomes -2.8 and rounds to -3.
            double cx = ( x < 0.0 ) ? -0.5 : 0.5;

            return (int)Math.Round( x + cx );
        }
    }

    #endregion

    #region internal class CTicks

    /// <summary>
    /// 目盛の長さと目盛間のドット数を表します.
    /// </summary>
    internal class CTicks
    {
        #region privete member

        /// <summary>
        /// 目盛の長さ.
        /// </summary>
        private int m_Height;

        /// <summary>
        /// 副目盛の長さ.
        /// </summary>
        private int m_HeightSub0;

        /// <summary>
        /// 副目盛の長さ(基線付近).
        /// </summary>
        private int m_HeightSub1;

        /// <summary>
        /// 主目盛の間隔.
        /// </summary>
        private int m_MainRaster;

        /// <summary>
        /// 近傍目盛の間隔.
        /// </summary>
        private int m_BesideRaster;

        /// <summary>
        /// 仕切線の間隔.
        /// </summary>
        private int m_DeviderRaster;

        #endregion

        #region コンストラクタ

        /// <summary>
        ///  CTicksの初期化します.
        /// </summary>
        internal CTicks()
        {
            // Every length and spacing starts at zero until the setters store real sizes.
            m_Height = 0;
            m_HeightSub0 = 0;
            m_HeightSub1 = 0;
            m_MainRaster = 0;
            m_BesideRaster = 0;
            m_DeviderRaster = 0;
        }

        #endregion

        #region internal int GetHeight()

        /// <summary>
        /// 目盛の長さを取得します.
        /// </summary>
        /// <returns>目盛の長さ</returns>
        internal int GetHeight()
        {
            return m_Height;
        }

        #endregion

        #region internal void SetHeight( int value )

        /// <summary>
        /// 目盛の長さを取得します.
        /// </summary>
        /// <param name="value"> 目盛の長さ</param>
        internal void SetHeight( int value )
        {
            m_Height = value;
        }

        #endregion

        #region internal int GetHeightSub0()

        /// <summary>
        /// 副目盛の長さを取得します.
        /// </summary>
        /// <returns>副目盛の長さ</returns>
        internal int GetHeightSub0()
        {
            return m_HeightSub0;
        }

        #endregion

        #region internal void SetHeightSub0( int value )

        /// <summary>
        /// 副目盛の長さを取得します.
        /// </summary>
        /// <param name="value">副目盛の長さ</param>
        internal void SetHeightSub0( int value )
        {
            m_HeightSub0 = value;
        }

        #endregion

        #region internal int GetHeightSub1()

        /// <summary>
        /// 副目盛の長さを取得します.
        /// </summary>
        /// <returns>副目盛の長さ</returns>
        internal int GetHeightSub1()
        {
            return m_HeightSub1;
        }

        #endregion

        #region internal void SetHeightSub1( int value )

        /// <summary>
        /// 副目盛の長さを取得します.
        /// </summary>
        /// <param name="value">副目盛の長さ</param>
        internal void SetHeightSub1( int value )
        {
            m_HeightSub1 = value;
        }

        #endregion

        #region internal int GetMainRaster()

        /// <summary>
        /// 主目盛の間隔を取得します
        /// </summary>
        /// <returns>主目盛の間隔</returns>
        internal int GetMainRaster()
        {
            return m_MainRaster;
        }

        #endregion

        #region internal void SetMainRaster( int value )

        /// <summary>
        /// 主目盛の間隔を指定します
        /// </summary>
        /// <param name="value">主目盛の間隔</param>
        internal void SetMainRaster( int value )
        {
            m_MainRaster = value;
        }

        #endregion

        #region internal int GetBesideRaster()

        /// <summary>
        /// 近傍目盛の間隔を取得します.
        /// </summary>
        /// <returns>近傍目盛の間隔</returns>
        internal int GetBesideRaster()
        {
            return m_BesideRaster;
        }

        #endregion

        #region internal void SetBesideRaster( int value )

        /// <summary>
        /// 近傍目盛の間隔を指定します.
        /// </summary>
        /// <param name="value">近傍目盛の間隔</param>
        internal void SetBesideRaster( int value )
        {
            m_BesideRaster = value;
        }

        #endregion

        #region internal int GetDeviderRaster()

        /// <summary>
        /// 仕切線の間隔を取得します.
        /// </summary>
        /// <returns>仕切線の間隔</returns>
        internal int GetDeviderRaster()
        {
            return m_DeviderRaster;
        }

        #endregion

        #region internal void SetDeviderRaster( int value )

        /// <summary>
        /// 仕切線の間隔を指定します.
        /// </summary>
        /// <param name="value">仕切線の間隔</param>
        internal void SetDeviderRaster( int value ) {
            m_DeviderRaster = value;
        }

        #endregion
    }

    #endregion

    #region public class CTicksArray

    /// <summary>
    /// 一つの目盛の情報を表します.
    /// </summary>    
    public class CTicksArray
    {
        #region public enum eTickID ( internal )

		/// <summary>
		/// 目盛IDを設定する列挙型です.
		/// </summary>
        internal enum eTickID
        {
            /// <summary>
            /// Stored as a short in CTicksArray.m_TickID, so callers cast these values when passing
            /// them in.
            /// </summary>
            idInvalid = -1, // 目盛の無効.
            idDiv = 0, //界線.
            idSec = 1, // 副目盛.
            idMain = 2 // 主目盛.
        };

        #endregion

        #region Private members

        /// <summary>
        /// 目盛点
        /// </summary>
        private Point m_Point = Point.Empty;

        /// <summary>
        /// 目盛ID.
        /// </summary>
        private short m_TickID;

        /// <summary>
        /// 目盛高さ.
        /// </summary>
        private int m_Height;

        /// <summary>
        /// 値.
        /// </summary>
        private double m_Value;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 目盛情報を初期化します.
        /// </summary>
        internal CTicksArray() { }

        /// <summary>
        /// 目盛情報を初期化します.
        /// </summary>
        internal CTicksArray( int x, int y, short id, int height, double value )
        {
            // Packs the tick's pixel position, kind, drawn height and scale value. The
            // parameterless constructor leaves all of these at zero and the point at Point.Empty.
            m_Point.X = x;
            m_Point.Y = y;
            m_TickID = id;
            m_Height = height;
            m_Value = value;
        }

        #endregion

        #region internal void Dispose

        internal void Dispose()
        {
        }

        #endregion

        #region internal Point GetPoint()

        /// <summary>
        /// 目盛の位置を取得します.
        /// </summary>
        /// <returns>目盛の中線位置.</returns>
        internal Point GetPoint()
        {
            return m_Point;
        }

        #endregion

        #region internal void SetPoint( Point value )

        /// <summary>
        /// 目盛の位置を指定します.
        /// </summary>
        /// <param name="value">目盛の位置.</param>
        internal void SetPoint( Point value )
        {
            m_Point = value;
        }

        #endregion

        #region  internal short GetTickID()

        /// <summary>
        /// 目盛の識別を取得します.
        /// </summary>
        /// <returns>目盛の識別.</returns>
        internal short GetTickID()
        {
            return m_TickID;
        }

        #endregion

        #region  internal void SetTickID( short value )

        /// <summary>
        /// 目盛の識別を指定します.
        /// </summary>
        /// <param name="value">目盛の識別.</param>
        internal void SetTickID( short value )
        {
            m_TickID = value;
        }

        #endregion

        #region  internal int GetTickHeight()

        /// <summary>
        /// 目盛の高さを取得します.
        /// </summary>
        /// <returns>目盛の高さ.</returns>
        internal int GetTickHeight()
        {
            return m_Height;
        }

        #endregion

        #region  internal void SetTickHeight( int value )

        /// <summary>
        /// 目盛の高さを指定します.
        /// </summary>
        /// <param name="value">目盛の高さ.</param>
        internal void SetTickHeight( int value )
        {
            m_Height = value;
        }

        #endregion

        #region  internal double GetValue()

        /// <summary>
        /// 目盛の値を取得します.
        /// </summary>
        /// <returns>目盛の値.</returns>
        internal double GetValue()
        {
            return m_Value;
        }

        #endregion

        #region internal void SetValue( double value )

        /// <summary>
        /// 目盛の値を指定します.
        /// </summary>
        /// <param name="value">目盛の値.</param>
        internal void SetValue( double value )
        {
            m_Value = value;
        }

        #endregion
    }

    #endregion

    #region CTicksText abstract class

    /// <summary>
    /// 目盛の文字情報.
    /// </summary>
    internal abstract class CTicksText : System.Collections.Generic.List<CTicksText>
    {
        #region Private members

        /// <summary>
        /// 文字,
        /// </summary>
        private string m_Text = string.Empty;

        /// <summary>
        /// 文字の領域.
        /// </summary>
        private CRectEx m_Rect = new CRectEx();

        /// <summary>
        /// 目盛線の領域.
        /// </summary>
        private CRectEx m_ScaleRect = new CRectEx();

        /// <summary>
        /// 文字の高さ.
        /// </summary>
        private int m_TextHeight;

        /// <summary>
        /// 余白
        /// </summary>
        internal const int TextMargin = 2;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 目盛文字情報を初期化します..
        /// </summary>
        internal CTicksText()
            : base( 10 )
        {
        }

        #endregion

        #region internal abstract void DrawText()

        /// <summary>
        /// 目盛の文字を指定された領域に描画する.
        /// </summary>        
        internal abstract void DrawText(
            CTrendGraphics pdc,
            int HTextAlign,
            bool isRotated,
            bool isMirrored,
            bool isHorizontal,
            bool isSideShifted,
             ref CTrendStyle style
            ,Color foreColor);

        #endregion

        #region internal string GetText()

        /// <summary>
        /// 目盛の文字を取得する.
        /// </summary>
        /// <returns>目盛の文字</returns>
        internal string GetText()
        {
            return m_Text;
        }

        #endregion

        #region internal void SetText( string value )

        /// <summary>
        /// 目盛の文字を指定する.
        /// </summary>
        /// <param name="value">目盛の文字</param>
        internal void SetText( string value )
        {
            m_Text = value;
        }

        #endregion

        #region internal CRectEx GetTextRect()

        /// <summary>
        /// 目盛の文字領域を取得する.
        /// </summary>        
        /// <returns>文字領域の情報を格納したRectオブジェクト</returns>
        internal CRectEx GetTextRect()
        {
            // CRect objects should be independent in general
            return m_Rect.Clone();
        }

        #endregion

        #region internal void SetTextRect()

        /// <summary>
        /// 目盛の文字領域を指定する.
        /// </summary>
        internal void SetTextRect( CTrendGraphics pdc, int x, int y, ref CTrendStyle style )
        {
            // The rectangle's top-left corner is the given (x, y), and its size is the measured
            // text size rounded up by RoundUp. For example, 37.2 by 14.6 gives Right = x + 38 and
            // Bottom = y + 15.
            string v = GetText();
            Font font = style.GetLogFont();

            if ( font == null ) {
                // A style without a font falls back to 11-point Arial, so the measuring still
                // works.
                font = new Font( "Arial", 11.0f );
            }

            SizeF tmp = pdc.MeasureString( v, font );

            MathMethods round = new MathMethods();

            m_Rect.Top = y;
            m_Rect.Left = x;
            m_Rect.Bottom = y + round.RoundUp( tmp.Height );
            m_Rect.Right = x + round.RoundUp( tmp.Width );
            // The stored text height matches the rectangle's height, because both use the same
            // rounded measurement.
            m_TextHeight = round.RoundUp( tmp.Height );
        }

        #endregion

        #region int GetTextHeight()

        internal int GetTextHeight()
        {
            return m_TextHeight;
        }

        #endregion

        #region internal CRectEx GetScaleRect()

        /// <summary>
        /// 目盛線の領域を取得する.
        /// </summary>        
        /// <returns>文字領域の情報を格納したRectオブジェクト</returns>
        internal CRectEx GetScaleRect()
        {
            // CRect objects should be independent in general
            return m_ScaleRect.Clone();
        }

        #endregion

        #region internal void SetScaleRect( CRectEx value )

        /// <summary>
        /// 目盛線の領域を指定する.
        /// </summary>
        /// <param name="value">目盛線の領域</param>
        internal void SetScaleRect( CRectEx value )
        {
            // CRect objects should be independent in general
            m_ScaleRect = value.Clone();
        }

        #endregion

        #region internal Rectangle CheckVBorder()

        /// <summary>
        /// 文字と目盛線とが重ならないようにして、文字領域を調整する.
        /// </summary>
        internal Rectangle CheckVBorder(
            Rectangle textRect,
            CRectEx aScaleRect,
            bool isMirrored,
            bool isLeft )
        {
            // Only the X position moves; the width and height are kept. For example, with isLeft
            // false, text Right 120 and scale Right 100, d is -20 and the text moves 20 pixels
            // left.
            Rectangle result = textRect;
            int d = 0;

            if ( isLeft == false ) {
                if ( aScaleRect.Right < result.Right ) {
                    d = aScaleRect.Right - result.Right;
                }
            }
            else {
                // With isLeft true the text moves right until its left edge lines up with the
                // scale's left edge. It never moves left in this branch.
                if ( aScaleRect.Left > result.Left ) {
                    d = aScaleRect.Left - result.Left;
                }
            }

            result.X += d;
            return result;
        }

        #endregion

        #region  internal Rectangle CheckHBorder()

        /// <summary>
        /// 文字と目盛線とが重ならないようにして、文字領域を調整する.
        /// </summary>
        internal Rectangle CheckHBorder(
            Rectangle textRect,
            CRectEx aScaleRect,
            bool isMirrored,
            bool isLeft )
        {
            Rectangle result = textRect;
            int d = 0;

            if ( isLeft == false ) {
                // Width/2 and Height/2 are integer divisions, done before the rounding. For
                // example, Left 10, Width 40 and Height 20 give i = 10 + 20 + 10 = 40.
                int i = result.Left
                        + (int)Math.Round( (decimal)(result.Width / 2),
                                           MidpointRounding.AwayFromZero )
                        + (int)Math.Round( (decimal)(result.Height / 2),
                                           MidpointRounding.AwayFromZero );

                if ( aScaleRect.Right < i ) {
                    // The scale's right edge lies left of i, so d is negative. With scale Right 35
                    // and i 40, d is -5.
                    d = aScaleRect.Right - i;
                }
            }
            else {
                int i = result.Left;

                if ( aScaleRect.Left > i ) {
                    d = aScaleRect.Left - i;
                }
            }

            // The difference changes the height, not the position. A negative d from the
            // right-hand case grows the height (20 becomes 25), while a positive d from the
            // left-hand case shrinks it.
            result.Height -= d;
            return result;
        }

        #endregion

        #region internal int GetMaxTextWidth()

        internal int GetMaxTextWidth( int maxWidth )
        {
            // Returns the larger of the given width and every entry's text width. An empty list
            // returns maxWidth unchanged.
            for ( int i = 0; i < Count; i++ ) {
                CTicksText tmp = this[i];
                CRectEx rect = tmp.GetTextRect();

                if ( rect.Width > maxWidth ) {
                    maxWidth = rect.Width;
                }
            }

            return maxWidth;
        }

        #endregion
    }

    #endregion

    #region class CTextModulo

    /// <summary>
    /// 目盛の文字情報.
    /// </summary>
    internal class CTextModulo : CTicksText
    {
        /// <summary>
        /// 文字を目盛線の外側に配置する文字位置.
        /// </summary>
        private const int TextAlignOutside = 1;

        #region private int GetModulizer()

        private int GetModulizer(
            int startX,
            int startTick,
            bool isSideShifted,
            bool isMirrored,
            bool isHorizontal )
        {
            // actualX tracks the edge of the last label accepted so far. In the non-mirrored case
            // it is a right edge; in the mirrored case it is a left edge, because labels run
            // leftwards.
            int actualX = startX;
            int module = 1;
            int iBase = 1;
            int exP = 0;

            int endTick = startTick;

            Rectangle displayRect = new Rectangle();

            // The loop restarts from the first step-th label whenever an overlap is found and ends
            // only when every step-th label fits. It terminates because the step keeps growing
            // until it exceeds Count.
            while ( endTick < this.Count ) {
                CRectEx rect = this[endTick].GetTextRect().Clone();

                GetTransTextRect( ref displayRect, isSideShifted, rect );
                int rightEnd = 0;
                bool overlap = false;

                // rect を回転できないので、幅と高さを反転する（暫定対策）.
                if ( isHorizontal ) {
                    // Rotated labels occupy their height along the axis, so the overlap test uses
                    // the height as the width.
                    displayRect.Width = displayRect.Height;
                }

                if ( isMirrored ) {
                    // Mirrored labels run right to left. A label overlaps unless its right edge
                    // stays more than 2 pixels left of the previous label's left edge.
                    if ( displayRect.Right >= actualX - 2 ) {
                        overlap = true;
                    }

                    rightEnd = displayRect.Left;
                }
                else {
                    // A label overlaps unless its left edge lies more than 2 pixels right of the
                    // previous label's right edge.
                    if ( displayRect.Left <= actualX + 2 ) {
                        overlap = true;
                    }

                    rightEnd = displayRect.Right;
                }

                if ( overlap ) {
                    // On overlap the step grows and checking restarts from startX, the first
                    // label's edge. After endTick += module, the next label checked is index
                    // module, not startTick.
                    module = GetNextMod( ref iBase, ref exP );
                    actualX = startX;
                    endTick = 0;
                }
                else {
                    actualX = rightEnd;
                }

                // Labels that fit are checked at intervals of the current step, matching DrawText,
                // which draws only indexes divisible by the returned step.
                endTick += module;
            }

            return module;
        }

        private int GetNextMod( ref int iBase, ref int exP )
        {
            // Steps go 1, 2, 5, then 10, 20, 50, 100 and so on. When the base wraps back to 1, exP
            // rises by one; for example, after 5 comes 1 × 10^1 = 10.
            if ( iBase == 1 ) {
                iBase = 2;
            }
            else if ( iBase == 2 ) {
                iBase = 5;
            }
            else {
                iBase = 1;
                exP = exP + 1;
            }

            return (int)( iBase * Math.Pow( 10, exP ) );
        }

        #endregion

        #region private void GetTransTextRect()

        private void GetTransTextRect(
            ref Rectangle displayRect,
            bool isSideShifted,
            CRectEx rect )
        {
            // Centers the rectangle horizontally on the text's X and raises it one pixel. For
            // example, X 100, Y 50, width 30 and height 14 give X 85 and Y 49, or Y 38 when
            // side-shifted.
            int newY = rect.Y - 1;

            if ( isSideShifted ) {
                newY -= rect.Height - 3;
            }

            displayRect.X = rect.X - (int)( rect.Width / 2 );
            displayRect.Y = newY;
            displayRect.Width = rect.Width;
            displayRect.Height = rect.Height;
        }

        #endregion

        #region private void TransformHTextRect()

        private void TransformHTextRect(
            ref CTrendGraphics pdc,
            ref Rectangle displayRectangle,
            int textAlign,
            bool isSideShifted,
            CRectEx rect,
            CRectEx scaleRect )
        {
            // Centers the label on the origin, because the rotation and translation below move the
            // origin to the tick position.
            displayRectangle.X = -( rect.Width / 2 );
            displayRectangle.Y = -( rect.Height / 2 );

            if ( textAlign == TextAlignOutside ) {
                int offsetX = 0;

                if ( isSideShifted ) {
                    // With outside alignment and side shift, the label is pushed by the part of
                    // the scale rectangle below the text's Y, less the spare height left after the
                    // text width.
                    offsetX = -( scaleRect.Height - displayRectangle.Width )
                              + ( scaleRect.Y + scaleRect.Height ) - rect.Y;
                }
                else {
                    // Without side shift the offset is the scale height minus the text width minus
                    // the text's distance below the scale top. For example, 40 - 30 - (60 - 55) =
                    // 5.
                    offsetX = scaleRect.Height - displayRectangle.Width
                              - ( rect.Y - scaleRect.Y );
                }

                displayRectangle.Offset( offsetX, 0 );
            }

            // These transforms accumulate on pdc. DrawText undoes them by restoring the saved
            // state after each label.
            pdc.RotateTransform( 90.0f );
            int widhtH = rect.Width;

            if ( isSideShifted ) {
                widhtH = rect.Width * -1;
            }

            MathMethods round = new MathMethods();

            // widhtH / 2 is an integer division before RoundUp, and the sign of widhtH follows
            // isSideShifted, so the shift runs to the opposite side.
            pdc.TranslateTransform( ( rect.Y + round.RoundUp( widhtH / 2 ) ),
                                    ( -rect.X ) );
        }

        #endregion

        /// <summary>
        /// CTextModuloの初期化
        /// </summary>
        internal CTextModulo()
        {
        }

        /// <summary>
        /// 目盛文字の領域情報を初期化します.
        /// </summary>
        internal CTextModulo(
            CTrendGraphics pdc,
            CRectEx rcBound,
            int x,
            int y,
            ref CTrendStyle style,
            String text )
        {
            // SetText must come before SetTextRect, because the measuring reads the text back
            // through GetText.
            SetText( text );
            SetScaleRect( rcBound );
            SetTextRect( pdc, x, y, ref style );
        }

        /// <summary>
        /// 目盛りの文字を指定された領域に描画する.
        /// </summary>        
        internal override void DrawText(
            CTrendGraphics pdc,
            int textAlign,
            bool isRotated,
            bool isMirrored,
            bool isHorizontal,
            bool isSideShifted,
             ref CTrendStyle style
            ,Color foreColor)
        {
            // Save Current Graphics State
            GraphicsState state = pdc.Save();

            // The first entry is always drawn, and the list must hold at least one entry for
            // this[0] to exist.
            string tmp = this[0].GetText();

            CRectEx rect = this[0].GetTextRect().Clone();
            CRectEx aScaleRect = this[0].GetScaleRect();

            Rectangle displayRect = new Rectangle();

            GetTransTextRect( ref displayRect, isSideShifted, rect );

            StringFormat format = new StringFormat( StringFormatFlags.NoWrap );
            Font font = style.GetLogFont();
            SolidBrush brush = new SolidBrush( foreColor );

            pdc.MeasureString( tmp, font );

            if ( isHorizontal ) {
                this.TransformHTextRect( ref pdc, ref displayRect, textAlign, isSideShifted, rect, aScaleRect );
            }
            else {
                // For the first label isLeft is the opposite of isMirrored. The later labels below
                // pass isMirrored itself.
                displayRect = this.CheckVBorder( displayRect, aScaleRect, isMirrored, !isMirrored );
            }

            format.LineAlignment = StringAlignment.Far;
            format.Alignment = StringAlignment.Center;

            float angle = 0;

            if ( isRotated ) {
                // A 180-degree turn about the label's center, applied by the three transforms
                // below, turns the text upside down in place.
                angle = 180;
            }

            Matrix matrix = pdc.Transform;
            pdc.TranslateTransform( (float)( displayRect.X + displayRect.Width / 2 ), (float)( displayRect.Y + displayRect.Height / 2 ) );
            pdc.RotateTransform( angle );
            pdc.TranslateTransform( (float)( -displayRect.X - displayRect.Width / 2 ), (float)( -displayRect.Y - displayRect.Height / 2 ) );

            pdc.DrawString( tmp,
                            font,
                            brush,
                            displayRect, format );
            pdc.Transform = matrix;
            pdc.Restore( state );

            // Records the edge of the first label that faces the following labels. This is the
            // right edge normally and the left edge when mirrored. It seeds both the step search
            // and the per-label check.
            int lastRight = displayRect.Right;
            if ( isMirrored ) {
                lastRight = displayRect.Left;
            }

            int lastFixRight = lastRight;

            // The search starts at index 1. For example, with 25 labels and a returned step of 5,
            // the labels drawn are 0, 5, 10, 15 and 20.
            int mod = this.GetModulizer( lastRight, 1, isSideShifted, isMirrored, isHorizontal );

            for ( int i = 1; i < this.Count; i++ ) {
                // The state is saved and restored for each drawn label, so each label's transforms
                // start from the state before it.
                if ( i % mod == 0 ) {
                    state = pdc.Save();

                    tmp = this[i].GetText();
                    rect = this[i].GetTextRect().Clone();
                    aScaleRect = this[i].GetScaleRect();
                    GetTransTextRect( ref displayRect, isSideShifted, rect );

                    if ( isHorizontal ) {
                        this.TransformHTextRect( ref pdc, ref displayRect, textAlign, isSideShifted, rect, aScaleRect );
                    }
                    else {
                        // After the border shift a label can still reach into the last one drawn.
                        // In that case its text is replaced by an empty string, but its rectangle
                        // still becomes the new reference edge.
                        displayRect = this.CheckVBorder( displayRect, aScaleRect, isMirrored, isMirrored );

                        if ( isMirrored ) {
                            if ( displayRect.Right > lastFixRight ) {
                                tmp = "";
                            }

                            lastFixRight = displayRect.Left;
                        }
                        else {
                            if ( displayRect.Left < lastFixRight ) {
                                tmp = "";
                            }

                            lastFixRight = displayRect.Right;
                        }
                    }

                    pdc.TranslateTransform( (float)( displayRect.X + displayRect.Width / 2 ), (float)( displayRect.Y + displayRect.Height / 2 ) );
                    pdc.RotateTransform( angle );
                    pdc.TranslateTransform( (float)( -displayRect.X - displayRect.Width / 2 ), (float)( -displayRect.Y - displayRect.Height / 2 ) );

                    pdc.DrawString( tmp,
                                    font,
                                    brush,
                                    displayRect, format );
                    pdc.Transform = matrix;
                    pdc.Restore( state );
                }
            }

            // Runs only after every label has been drawn, because the same brush serves the first
            // and all later labels.
            brush.Dispose();
        }
    }

    #endregion

    #region class CTextClassic

    /// <summary>
    /// 目盛の文字情報.
    /// </summary>
    internal class CTextClassic : CTicksText
    {
        /// <summary>
        /// CTextClassicの初期化
        /// </summary>
        internal CTextClassic()
        {
        }

        /// <summary>
        /// 目盛文字の領域情報を初期化します.
        /// </summary>
        internal CTextClassic(
            CTrendGraphics pdc,
            CRectEx rcBound,
            int x,
            int y,
            ref CTrendStyle style,
            String text )
        {
            // Fills text, scale bounds and measured rectangle in the same order as CTextModulo,
            // since measuring needs the text first.
            SetText( text );
            SetScaleRect( rcBound );
            SetTextRect( pdc, x, y, ref style );
        }

        /// <summary>
        /// 目盛りの文字を指定された領域に描画する.
        /// </summary>        
        internal override void DrawText(
            CTrendGraphics pdc,
            int HTextAlign,
            bool isRotated,
            bool isMirrored,
            bool isHorizontal,
            bool isSideShifted,
             ref CTrendStyle style
            ,Color foreColor)
        {
        }
    }

    #endregion
}

#endregion
