namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Summary description for PN_DBToken.
	/// </summary>
	public class PN_DBToken
	{
		/// <summary>
		/// Teststatus Kein Eintrag gefunden
		/// </summary>
		public static string DBT_PARAM_NOTAVAILABLE		= "not available";

        /// <summary>
        /// Delta Z
        /// </summary>
        public static string DBT_DRASATOR_DELTA_Z = "DRASATOR_DELTA_Z";

		/// <summary>
		/// Wirkungsgradtoleranz
		/// </summary>
		public static string DBT_DRASATOR_EFF_TOLERANCE		= "DRASATOR_EFF_TOLERANCE";

        /// <summary>
        /// Antriebsmotordurchmesser (n = 1800/1m) (des M2-Motors
        /// alle Baugrößen, lt. Liste bis zur Baugröße 2815)
        /// </summary>
        public static string DBT_DMTR_OUTLT_1M1			= "DMTR_OUTLT_1M1";

		/// <summary>
		/// Sernum
		/// </summary>
		public static string DBT_DRASATOR_SERNUM_PUMPMETER		= "DRASATOR_SERNUM_PUMPMETER";

		/// <summary>
		/// Kesselspeisemaß der Drehstrompumpe
		/// </summary>
		public static string DBT_DRASATOR_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1		
			= "DRASATOR_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1";

		/// <summary>
		/// Kesselspeisemaß des Vorschaltgerätes
		/// </summary>
		public static string DBT_DRASATOR_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2		
			= "DRASATOR_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2";


		/// <summary>
		/// Syspar (kein ATS4000)
		/// </summary>
		public static string DBT_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1		
			= "PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1";

		/// <summary>
		/// Syspar (kein ATS4000)
		/// </summary>
		public static string DBT_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2		
			= "PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2";


		/// <summary>
		/// Analoge Schnittstelle (x-20mA)
		/// </summary>
		public static string DBT_DRASATOR_ANALOG_OUTPUT		= "DRASATOR_ANALOG_OUTPUT";

		/// <summary>
		/// Analoge Schnittstelle (0-20mA)
		/// </summary>
		public static string DBT_DRASATOR_ANALOG_OUTPUT_0TO20MA	
			= "0TO20MA";

		/// <summary>
		/// Analoge Schnittstelle (4-20mA)
		/// </summary>
		public static string DBT_DRASATOR_ANALOG_OUTPUT_4TO20MA	
			= "4TO20MA";

		/// <summary>
		/// Sollspannung bzw. Solldrehzahl gleich Null
		/// </summary>
		public static string DBT_DRASATOR_VFD_FREQUENCY_0V		
			= "DRASATOR_VFD_FREQUENCY_0V";

		/// <summary>
		/// Parameter nicht verfügar
		/// </summary>
		public static string DBT_NOT_AVAILABLE				
			= "not available";

        /// <summary>
        /// These tokens have no namespace prefix, unlike the fully qualified keys elsewhere. They
        /// are bare upper-case field names and must match the source data's spelling exactly. The
        /// field name spells out "ComponentDescription", but the value keeps the abbreviated
        /// "CMPNNT_DSCRPTN".
        /// </summary>
        public static string DBT_ComponentDescription = "CMPNNT_DSCRPTN";
        /// <summary>
        /// The PN1/PN2 and DN1/DN2 suffixes come in pairs, like the PRSSR_..._DN1/DN2 tokens above.
        /// When adding a first-side token, add its second-side counterpart with the same stem.
        /// </summary>
        public static string DBT_NMNL_PRSSR_PN1 = "NMNL_PRSSR_PN1";
        public static string DBT_NMNL_PRSSR_PN2 = "NMNL_PRSSR_PN2";
        public static string DBT_CNNCTN_SIZE_DN1 = "CNNCTN_SIZE_DN1";
        public static string DBT_CNNCTN_SIZE_DN2 = "CNNCTN_SIZE_DN2";
        /// <summary>
        /// These fields are static and writable, not const. Reassigning one at runtime changes the
        /// token for every later lookup in the process.
        /// </summary>
        public static string DBT_DMTR_DN1 = "DMTR_DN1";
        public static string DBT_DMTR_DN2 = "DMTR_DN2";

	}
}
