namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Gemeinsame Fehlerausgangscodes für das Test&amp;Engineering Framework.
	/// </summary>
	public class CommonErrorCodes
	{
		/// <summary>
		/// OK
		/// </summary>
		public static int OK					=  0;
		/// <summary>
		/// Fehlerzustand (ohne genauere Abstufung)
		/// </summary>
		public static int E_Common				= -1;
		/// <summary>
		/// Funktionalität nicht implementiert, oder zum Zeitpunkt des Aufrufs nicht unterstützt
		/// </summary>
		public static int E_NotImplemented		= -2;
		/// <summary>
		/// Einen explizit zu behandelden Exceptionzustand aufgetreten
		/// </summary>
		public static int E_ExceptionOccured	= -3;
		/// <summary>
		/// Ausgangszustand beim Entdecken einer Sequenzbehandlungsfehlerbedingung
		/// (Fehler in der Ablaufsequenz, zum Zeitpunkt des Aufrufs kann der
		/// Befehl nicht ausgeführt werden, Bsp.: IFrameworkEnd::DoPart(), später
		/// geforderter Zustand DoStart()
		/// </summary>
		public static int E_StrategicStepError	= -4;
		/// <summary>
		/// Zugriff verweigert
		/// </summary>
		public static int E_AccessDenied		= -5;
		/// <summary>
		/// Aufruf wird nicht ausgeführt weil Rahmenbedingungen nicht eingehalten werden 
		/// (Bsp: I500_SetFunctionUnit2MeasureOutput(0, HIOrt) OHNE AuswahlFU()
		/// </summary>
		public static int E_ConditionsNotFulfilled		= -6;

		/// <summary>
		/// Fehlerzustand Objekt konnte nicht bereitgestellt werden
		/// </summary>
		public static int E_ObjectNotFound		= -7;

		/// <summary>
		/// Fehlerzustand Timeout
		/// </summary>
		public static int E_Timeout		= -8;

		/// <summary>
		/// Unklarer Warnzustand
		/// </summary>
		public static int W_Common				=  1;
		/// <summary>
		/// Hold On
		/// </summary>
		public static int W_Pending				=  2;
		/// <summary>
		/// Back To My Last Step
		/// </summary>
		public static int W_Previous			=  3;
		/// <summary>
		/// Applikation wurde zwangsbeendet
		/// </summary>
		public static int W_Cancelled			=  4;
		/// <summary>
		/// Ablaufschritt wurde übersprungen
		/// </summary>
		public static int W_Skipped				=  5;

	}
}
