namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Definition der vom Framework bereitgestellten Interfaces.
	/// </summary>
	public class Interfaces
	{
		/// <summary>
		/// IErrorHandler : Fehlerbehandlung
		/// </summary>
		public const string IfcName_ErrorHandler		= @"IErrorHandler";

		/// <summary>
		/// IStatusMonitor : Statusueberwachung
		/// </summary>
		public const string IfcName_StatusMonitor		= @"IStatusMonitor";

		/// <summary>
		/// IStatusMonitor2 : Statusüberwachung mit RealTimeStreaming-Support (DlStRTS)
		/// </summary>
		public const string IfcName_StatusMonitor2		= @"IStatusMonitor2";

		/// <summary>
		/// IContextHandler : Executionkontext des ausfuehrenden Frameworks.
		/// </summary>
		public const string IfcName_ContextHandler		= @"IContextHandler";

		/// <summary>
		/// IParameterHandler : Freie Parameterverwaltung die fuer alle Verfahreninstanzen verfügbar ist.
		/// </summary>
		public const string IfcName_ParameterHandler	= @"IParameterHandler";

		/// <summary>
		/// IParameterHandler2 : Freie Parameterverwaltung mit Unterstützung für unbegrenzt viele Parameterwerttypen (Typenlos)
		/// </summary>
		public const string IfcName_ParameterHandler2	= @"IParameterHandler2";

		/// <summary>
		/// IParameterHandler3 : Freie Parameterverwaltung
		/// </summary>
		public const string IfcName_ParameterHandler3	= @"IParameterHandler3"; 

		/// <summary>
		/// IGUIHelper : Diverse Helferleins um GUIs zu etablieren und zu standardisieren.
		/// </summary>
		public const string IfcName_GUIHelper			= @"IGUIHelper";

		/// <summary>
		/// ILogMonitor : Überwachung der protokollierten logischen Abläufe.
		/// </summary>
		public const string IfcName_LogMonitor			= @"ILogMonitor";

		/// <summary>
		/// ILogMonitor : Überwachung der protokollierten logischen Abläufe mit einem
		/// zusätzlichen Übergabeparameter, um die Uhrzeit zu setzen
		/// </summary>
		public const string IfcName_LogMonitor2			= @"ILogMonitor2";

		/// <summary>
		/// IGUIUserInput : Allgemeine Usereingaben
		/// </summary>
		public const string IfcName_GUIUserInput		= @"IGUIUserInput";

		/// <summary>
		/// MainFrame.IWin32Window
		/// </summary>
		public const string IfcName_MainFrame_IWin32Window	= @"MainFrame.IWin32Window";

		/// <summary>
		/// DiagrammDialog.IKSBControl
		/// </summary>
		public const string IfcName_DiagrammDialog_IKSBControl 
			= @"DiagrammDialog.IKSBControl";

		/// <summary>
		/// MainFrame.IUsrDlgBasicDataExchange
		/// </summary>
		public const string IfcName_MainFrame_IUsrDlgBasicDataExchange
			= @"MainFrame.IUsrDlgBasicDataExchange";

		/// <summary>
		/// ISimpleGUIUserInput
		/// </summary>
		public const string IfcName_ISimpleGUIUserInput   
			= @"ISimpleGUIUserInput";

		/// <summary>
		/// ISimpleGUIUserDisplay
		/// </summary>
		public const string IfcName_ISimpleGUIUserDisplay   
			= @"DRASATOR.DlStKit.GUILib.Interfaces.ISimpleGUIUserDisplay";

		/// <summary>
		/// IKSBDB
		/// </summary>
		public const string IfcName_IKSBDB		
			= @"DRASATOR.IDBConnection.IKSBDB";

		/// <summary>
		/// IKSBOrder
		/// </summary>
		public const string IfcName_IKSBOrder		
			= @"DRASATOR.IDBConnection.IKSBOrder";

		/// <summary>
		/// IKSBOrderPositionDetails
		/// </summary>
		public const string IfcName_IKSBOrderPositionDetails		
			= @"DRASATOR.IDBConnection.IKSBOrderPositionDetails";

		// Multi Language

		/// <summary>
		///     Holds the name of the <see cref="IGetMultiLanguageText"/> interface.
		/// </summary>
		public const string IfcName_IGetMultiLanguageText = "DRASATOR.DlStKit.BaseLib.MultiLanguage.IGetMultiLanguageText";

		/// <summary>
		///     Holds the name of the <see cref="ISetMultiLanguageText"/> interface.
		/// </summary>
		public const string IfcName_ISetMultiLanguageText = "DRASATOR.DlStKit.BaseLib.MultiLanguage.ISetMultiLanguageText";

	}
}
