using System;

namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Auflistung von Parameternamen... (Databasekomponente)
	/// </summary>
	public class PDDatabaseFT
	{
		/// <summary>
		/// Maschinenzeit für Produktionszeit der Maschine; Faktor für die Serienproduktion 
		/// </summary>
		public static string PDDB_Data_sprodline			= "sprodline";
		/// <summary>
		/// Druckstutzendurchmesser ND1/PN für P-Benennung
		/// </summary>
		public static string PDDB_Data_cmpnnt_size			= "cmpnnt_size";
		/// <summary>
		/// Druckstutzendurchmesser ND2/PN für P-Benennung
		/// </summary>
		public static string PDDB_Data_cmpnnt_size2			= "cmpnnt_size2";
		/// <summary>
		/// Werkstoffstandard
		/// </summary>
		public static string PDDB_Data_sprodmat				= "sprodmat";


		#region Old db


		#region Vom FT-DB-Interface bereitgestellte (aber hier nicht genutze Parameter)

		/// <summary>
		/// Für den Ankerdraht: Frequenz (Frequenz der einzusetzenden (passenden) Frequenzsteuerung.)
		/// </summary>
		public static string PDDB_Data_RFREQUENCY			= @"RFREQUENCY";

		/// <summary>
		/// Für den Ankerdraht: Polzahl des Antriebsmotors.
		/// </summary>
		public static string PDDB_Data_IPOLES				= @"IPOLES";

		#endregion Vom FT-DB-Interface bereitgestellte (aber hier nicht genutze Parameter)


		/// <summary>
		/// Wirkermesskreisdurchmesser, der bei der Messung zur Wirkungsgradermittelung
		/// festgelegt wird
		/// </summary>
		public static string PDDB_Data_rdiameter			= @"rdiameter";

		/// <summary>
		/// Spez. Wichte der Prüfflüssigkeit (ggf. Luft) am Wirkermesskreis.
		/// </summary>
		public static string PDDB_Data_rdensity				= @"rdensity";

		/// <summary>
		/// Nennleistung des Antriebsmotors
		/// </summary>
		public static string PDDB_Data_rpower				= "Motorleistung_p";

		/// <summary>
		/// Werkseitig festgelegte Motordrehzahl lt. Motorschild (bei Cosimus: Pumpendrehzahl)
		/// </summary>
		public static string PDDB_Data_motorrotation		= "Motordrehzahl_n";


		#region Vom FT-DB-Interface bereitgestellte (aber hier nicht genutze Parameter)

		/// <summary>
		/// Motorhersteller
		/// </summary>
		public static string PDDB_Data_MotorVendorName		= @"MotorVendorName";

		/// <summary>
		/// Effizienzklasse des Antriebsmotors (IE1-IE4?) als String
		/// </summary>
		public static string PDDB_Data_MotorEffiencyClass	= @"MotorEffiencyClass";

		/// <summary>
		/// Die Wertkurvenfamilie, die die Mindestwirkungsgradauslegung aufnimmt
		/// (KennfeldIndex)
		/// </summary>
		public static string PDDB_Data_IFamilyOfCurves		= @"IFamilyOfCurves";

		#endregion Vom FT-DB-Interface bereitgestellte (aber hier nicht genutze Parameter)


		/// <summary>
		///		PumpType -- Pumpentyp (für eine richtige Arbeitspunktlage auf der Kurve wichtig! (Spezialiesierung des im	FT-Kennfeld zur Anwendung kommenden Kennfeldes)	
		/// </summary>
		public static string PDDB_Data_PumpType          = @"PumpType";

		#endregion Old db


		/// <summary>
		///     Holds the type name of the <see cref="DRASATOR.DlStKit.BaseLib.Interfaces.IConstructPdOrderDetails"/>
		///     interface to be used for alphens branch.
		/// </summary>
		public const string PDDB_Data_IKSBOrderPositionDetailsLight = @"PDDatabaseFT.IKSBOrderPositionDetailsLight";

		/// <summary>
		/// Dateipfad für die view TechnicalData wohin 
		/// </summary>
		public static string PDDB_FilePath_TechnicalData	= @"DRASATOR.DlStKit.Database.PumpDrive.FT.TechnicalData";

		/// <summary>
		/// Dateipfad für die view OrderData für den LieferscheindruckInfo Datei gugg
		/// </summary>
		public static string PDDB_FilePath_OrderData		= @"DRASATOR.DlStKit.Database.PumpDrive.FT.OrderData";

        // Complete list of all view table headers in the database under DRASATOR.DlStKit.Database.PumpDrive.FT.TechnicalData
        public static string TypeCode = @"DRASATOR.DlStKit.Database.PumpDrive.FT.TypeCode";
        /// <summary>
        /// These keys share the prefix "DRASATOR.DlStKit.Database.PumpDrive.FT." with DriveIndex and
        /// FMaxCalculationType, so they all sit in one naming group. The text is the lookup key and
        /// must match stored data exactly, including case. For example, the value ends in
        /// "Identnumber", while the field name is "IdentNumber".
        /// </summary>
        public static string IdentNumber = @"DRASATOR.DlStKit.Database.PumpDrive.FT.Identnumber";
        /// <summary>
        /// The field is static but not readonly or const. Code anywhere can reassign it at runtime,
        /// and every later reader then sees the new key. Because it is not const, a reference from
        /// another assembly reads the current value at run time rather than a copy made when that
        /// assembly was compiled.
        /// </summary>
        public static string DRASATORSerialNumberZN235 = @"DRASATOR.DlStKit.Database.PumpDrive.FT.DRASATORSerialNumberZN235";
        /// <summary>
        /// Renaming the field only affects source code. Editing the string changes the key, so
        /// existing entries saved under the old text can no longer be found.
        /// </summary>
        public static string PumpDriveREELLabelNumber = @"DRASATOR.DlStKit.Database.PumpDrive.FT.PumpDriveREELLabelNumber";
        /// <summary>
        /// This follows the same prefix rule as the entries above. Keeping the prefix intact keeps
        /// any grouping or filtering by prefix working.
        /// </summary>
        public static string PumpDriveInputCurrent = @"DRASATOR.DlStKit.Database.PumpDrive.FT.PumpDriveInputCurrent";

		/// <summary>
		/// DriveIndex (0, 1, 2)
		/// </summary>
		public static string DriveIndex = @"DRASATOR.DlStKit.Database.PumpDrive.FT.DriveIndex";

        /// <summary>
        /// Maximum frequency calculation type (1, 2, 3, 4, 5)
        /// </summary>
        public static string FMaxCalculationType = @"DRASATOR.DlStKit.Database.PumpDrive.FT.FMaxCalculationType";

	}
}
