/*
 * Callbacks that let the host rewrite a legend value's text for an X scale, Y scale or curve.
 */
using System.Runtime.InteropServices;

namespace LegendWnd
{
	[ComVisible(true)]
	interface IFireEvent
	{
		void FireXScFormatText(short ScaleId, double Value, ref string ValueText);
		void FireYScFormatText(short ScaleId, double Value, ref string ValueText);
		void FireCurveFormatText(short CurveId, double Value, ref string ValueText);
	};
}
