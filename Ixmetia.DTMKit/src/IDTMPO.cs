using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;

namespace Ixmetia.DTMKit
{
	/// <summary>
	/// Schnittstelle, die vom DTM_PO implementiert werden muss.
	/// </summary>
	public interface IDTMPO
	{
        /// <summary>
        /// Einmalige Initialisierung des ‘DTM_PO’ mit allen Parameterwerten des ‘DTM_BO’
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="BO"> BO Referenz</param>
        void InitDTM2(ParameterDataSet dataSet, DTMBObase BO);

		/// <summary>
		/// Wird von der Verarbeitungsschicht aufgerufen, wenn der Online-Zustand des per Initialisierung übergebenen BOs verändert wird.
		/// </summary>
		/// <param name="isOnline"></param>
		void OnlineStateChanged( bool isOnline );

        /// <summary>
        /// Gibt den DTM_PO in aufgabenspezifisch geeigneter Weise frei.
        /// </summary>
        void PrepareToReleaseDTM2();
	}
}
