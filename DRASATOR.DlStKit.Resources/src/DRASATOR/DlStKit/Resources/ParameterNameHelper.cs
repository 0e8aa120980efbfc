using System;

namespace DRASATOR.DlStKit.Resources
{
	/// <summary>
	/// Summary description for ParameterNameHelper.
	/// </summary>
	public class ParameterNameHelper
	{
		/// <summary>
		/// Der Defaultklassenname
		/// <see cref="Utils.WhoAmI"/>
		/// </summary>
		private string mClassName = "";
		/// <summary>
		/// Die Defaultinstanzinformation
		/// <see cref="Utils.WhoAmI"/>
		/// </summary>
		private string mInstanceInfo = "";

		/// <summary>
		/// Hier gibt man in der Regel in einer Komponente den eigenen Klassennamen
		/// an, damit bei allen Parameterverwalteraufrufen nur noch Strings verwendet
		/// werden müssen, die nicht mit dem Klassennamen zugepflastert werden müssen.
		/// (Damit entfällt der Schrott in den Methoden unten.)
		/// </summary>
		public string ClassName 
		{
			get { return mClassName; }
		}

		/// <summary>
		/// Instanzbezeichnung der Komponente. Wird beim Erzeugen des Parameternamens
		/// mit eingeflochten.
		/// </summary>
		public string InstanceInfo 
		{
			get { return mInstanceInfo; }
			// Changing this after names have been created makes later calls produce different keys
			// for the same ParameterName.
			set { mInstanceInfo = value; }
		}

		/// <summary>
		/// Konstruktor für den ParameterNameHelper
		/// </summary>
		/// <param name="ClassName">Klassenname welcher bei Parameter vorgehängt wird</param>
		public ParameterNameHelper(string ClassName)
		{
			// The class name is fixed for the life of the helper and has no setter. Only
			// InstanceInfo can be changed afterwards.
			mClassName = ClassName;
		}

		/// <summary>
		/// Erzeugt einen Paramternamen mit dem voreingestellten Klassennamen.
		/// </summary>
		/// <param name="ParameterName">Der scharfe Parametername ohne Klassenname.
		/// Der Klassenname wird mit CreateParameterName(string ClassName, string
		/// ParameterName) erzeugt.</param>
		/// <see cref="CreateParameterName(string,string)">CreateParameterName(string, string)</see>
		/// <returns>Kompletter Parametername für den ParameterManager gemäß den
		/// Konventionen für Parameternamen</returns>
		public string CreateParameterName(string ParameterName)
		{
			string createdName = "";

			// Only an empty string selects the two-part form. A null InstanceInfo is not "", so it
			// takes the three-part branch, and C# concatenation turns null into an empty segment,
			// giving "Cls..Key".
			if(InstanceInfo != "")
			{
				// Example: class "PumpCtrl", instance "Drive1" and key "Speed" give
				// "PumpCtrl.Drive1.Speed".
				createdName	= CreateParameterName(mClassName, mInstanceInfo, ParameterName);
			}
			else
			{
				// Without an instance the same class and key give "PumpCtrl.Speed". Both forms are
				// written and read under the same key only if every caller uses the same
				// InstanceInfo.
				createdName	= CreateParameterName(mClassName, ParameterName);
			}

			return createdName;
		}

		/// <summary>
		/// Erzeugt einen Paramternamen gemäß den Vorgaben CI-System.
		/// Der Tracelevel wird nicht berücksichtigt.
		/// </summary>
		/// <param name="ClassName">Name der Klasse deren vollständige Instanzinformation
		/// ergänzt werden soll (Beispiel: System.Type.ToString()); klassenübergreifend darf</param>
		/// <param name="ParameterName">Der scharfe Parametername ohne Klassenname.
		/// Der Klassenname wird mit CreateParameterName(string ClassName, string
		/// ParameterName) erzeugt.</param>
		/// <returns>Kompletter Parametername für den ParameterManager gemäß den
		/// Konventionen für Parameternamen</returns>
		public static string CreateParameterName(string ClassName, string ParameterName)
		{
			// Null arguments become empty text here. For example, a null ClassName with key
			// "Speed" gives ".Speed".
			return ClassName + @"." + ParameterName;
		}

		/// <summary>
		/// Erzeugt einen Paramternamen gemäß den Vorgaben CI-System.
		/// Der Tracelevel wird nicht berücksichtigt.
		/// </summary>
		/// <param name="ClassName">Name der Klasse deren vollständige Instanzinformation
		/// ergänzt werden soll (Beispiel: System.Type.ToString()); klassenübergreifend darf</param>
		/// <param name="InstanceInfo">InstanzID der Klasse, andernfalls "NONE" verwenden.</param>
		/// <param name="ParameterName">Der scharfe Parametername ohne Klassenname.
		/// Der Klassenname wird mit CreateParameterName(string ClassName, string
		/// ParameterName) erzeugt.</param>
		/// <returns>Kompletter Parametername für den ParameterManager gemäß den
		/// Konventionen für Parameternamen</returns>
		public static string CreateParameterName(string ClassName, string InstanceInfo, 
			string ParameterName)
		{
			// The segments are joined with "." and nothing is escaped. If a class, instance or key
			// contains a dot, different inputs can produce the same name, e.g. ("A.B","C","D") and
			// ("A","B.C","D") both give "A.B.C.D".
			return ClassName + @"." + InstanceInfo + @"." + ParameterName;
		}
	}
}
