using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.Converter;


namespace DRASATOR.DlStKit.PumpWare.Lib.SAP
{
	/// <summary>
	/// Static catalogue of pressure sensors. SensorList is shared by the whole process, and every
	/// load replaces its contents.
	/// </summary>
	public class Sensor
	{
		public enum ColumnTyp
		{
			Ignore,
			IdentNumber,
			PressureMin,
			PressureMax,
			PressureUnit,
			RGBValue,
			PicturePath,
			CableLength,
			Text,
			Plant
		}

		/// <summary>
		/// Liste aller vorkonfigurierten Sensoren
		/// </summary>
		public static List<Sensor> SensorList = new List<Sensor>();

		/// <summary>
		/// Laed eine EXT-CSM (Sensor-Farbtabelle) von einem CSV
		/// </summary>
		public static int LoadCSV(string FileName, ColumnTyp[] Columns, char Separator, bool ContainsHeader)
		{
			//delete the list to create a new one
			SensorList.Clear();

			// A null or empty layout falls back to six columns. Plant is not among them, so
			// sensors read this way keep the default Plant value.
			if (Columns == null || Columns.Length == 0)
			{
				//DefaultLayout
				Columns = new ColumnTyp[] {
					ColumnTyp.IdentNumber, 
					ColumnTyp.PressureMin, 
					ColumnTyp.PressureMax, 
					ColumnTyp.PressureUnit, 
					ColumnTyp.RGBValue, 
					ColumnTyp.PicturePath};
			}

			if (Columns != null && Columns.Length > 0)
			{
				StreamReader sr = null;
				string Line;
				string[] arrLine;
				try
				{
					//open the file and read it
					sr = File.OpenText(FileName);
					if (sr != null)
					{
						// A header line is skipped; every other line goes through ParseArrayLine.
						if (ContainsHeader && sr.Peek() >= 0)
							sr.ReadLine();
						while (sr.Peek() >= 0)
						{
							Line = sr.ReadLine();
							// A line with fewer fields than Columns makes ParseArrayLine index
							// past the array. The exception stops reading and is passed on by the
							// handler below, and sensors already added stay in the list.
							arrLine = Line.Split(Separator);
							ParseArrayLine(arrLine, Columns);
						}
					}
					//close the file
					if (sr != null)
						sr.Close();
				}
				catch (Exception e)
				{
					//close the file
					if (sr != null)
						sr.Close();
					throw;
				}
			}

			// A file that cannot be opened throws, after the list was cleared.
			return SensorList.Count;
		}

		/// <summary>
		/// Interpretiert eine Zeile eines CSV und fuegt den Sensor der Liste hinzu
		/// </summary>
		private static void ParseArrayLine(string[] arrLine, ColumnTyp[] Columns)
		{
			//Sensor is initialized with default-values
			Sensor S = new Sensor();

			//see all columns in the line
			for (int i = 0; i < Columns.Length; i++)
			{
				//handle them ordered by their type
				switch (Columns[i])
				{
					// Only ident, pressure range and plant are read. Unit, RGB, picture, cable
					// length and text columns leave the defaults in place.
					case ColumnTyp.IdentNumber:
						S.IdentNumber = arrLine[i];
						break;
					case ColumnTyp.PressureMax:
						S.PressureMax = FloatConverter.ToDouble(arrLine[i]);
						break;
					case ColumnTyp.PressureMin:
						S.PressureMin = FloatConverter.ToDouble(arrLine[i]);
						break;
					case ColumnTyp.Plant:
						S.Plant = arrLine[i];
						break;
				}
			}

			//If the sensor is valid to add -add it to our list
			if (S.IdentNumber != "" && S.PressureMax > 0 && S.Plant != "")
			{
				// Plant defaults to a non-empty value, so only an explicitly empty Plant column
				// rejects a line. PressureMax must be positive.
				SensorList.Add(S);
			}
		}


		public static int LoadXML(string FileName)
		{
			if (File.Exists(FileName))
			{
				// The list is cleared only when the file exists. Otherwise the previous catalogue
				// is kept and its count is returned.
				SensorList.Clear();
				TextReader reader = new StreamReader(FileName);
				XmlSerializer x = new XmlSerializer(typeof(List<Sensor>));
				XmlReaderSettings settings = new XmlReaderSettings();
				// With DTDs prohibited and no resolver, the reader never follows entity
				// declarations or external references in the file.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlReader xmlReader = XmlReader.Create(reader, settings);
				// This assigns a new list instance, so anyone holding a reference to the old
				// SensorList does not see the loaded data.
				SensorList = (List<Sensor>)x.Deserialize(xmlReader);
				reader.Close();
			}

			return SensorList.Count;
		}


		public static int Store(string FileName)
		{
			XmlSerializer x = new XmlSerializer(typeof(List<Sensor>));
			Stream stream = new FileStream(
				FileName, 
				FileMode.Create, 
				FileAccess.Write, 
				FileShare.None);
			// XmlSerializer writes only public members. RGBValue and PicturePath are protected and
			// are not stored, so they are lost on a round trip.
			x.Serialize(stream, SensorList); 		
			stream.Close();
			return SensorList.Count;
		}
		/// <summary>
		/// Gibt einen Sensor zurueck
		/// </summary>
		public static Sensor GetSensor(string IdentNumber)
		{
			Sensor S = null;
			if (SensorList.Count > 0)
			{
				foreach (Sensor Sn in SensorList)
				{
					// Equal length requires an exact match. A shorter stored ident matches as a
					// suffix of a longer query, so stored "1146895" matches "000000000001146895".
					// The first match in list order wins.
					if (Sn.IdentNumber.Length == IdentNumber.Length)
					{
						if (Sn.IdentNumber == IdentNumber)
						{
							S = Sn;
							break;
						}
					}
					else if (Sn.IdentNumber.Length < IdentNumber.Length)
					{
						//IdentNumber is longer... search end of identnumber
						if (IdentNumber.EndsWith(Sn.IdentNumber))
						{
							S = Sn;
							break;
						}
					}
				}
			}
			else
			{
				//no sensors in the list-> call the classic function
				S = GetSensorClassic(IdentNumber);
			}

			return S;
		}

		/// <summary>
		/// Gibt einen klassischen (d.h. fest konfigurierten) Sensor zurueck
		/// </summary>
		private static Sensor GetSensorClassic(string IdentNumber)
		{
			int SensorRange = 0;
			Sensor S = null;
			switch (IdentNumber)
			{
				// Matching is on the exact string including leading zeros. Unknown idents leave
				// SensorRange at 0 and return null.
				case "000000000001146895":
					SensorRange = 3;
					break;
				case "000000000001146960":
					SensorRange = 3;
					break;
				case "000000000001146896":
					SensorRange = 10;
					break;
				case "000000000001146961":
					SensorRange = 10;
					break;
				case "000000000001146897":
					SensorRange = 16;
					break;
				case "000000000001146962":
					SensorRange = 16;
					break;
				case "000000000001146957":
					SensorRange = 16;
					break;
				case "000000000001146963":
					SensorRange = 25;
					break;
				case "000000000001146898":
					SensorRange = 25;
					break;
				case "000000000001146958":
					SensorRange = 25;
					break;
				case "000000000001146965":
					SensorRange = 40;
					break;
				case "000000000001146959":
					SensorRange = 40;
					break;
			}

			if (SensorRange > 0)
			{
				S = new Sensor();
				S.PressureMax = SensorRange;
				// Fixed-table sensors get PressureMin -1 and otherwise the field defaults, such as
				// unit and plant.
				S.PressureMin = -1;
				S.IdentNumber = IdentNumber;
			}
			return S;
		}
		#region Sensor-Content
		/// <summary>
		/// Seriennummer des Sensors
		/// </summary>
		public string IdentNumber = "";

		/// <summary>
		/// Minimaler Messbereich
		/// </summary>
		public double PressureMin = -1;
		/// <summary>
		/// Maximaler Messbereich
		/// </summary>
		public double PressureMax = 0;
		/// <summary>
		/// Messbereich Einheit
		/// </summary>
		public string PressureUnit = "BAR";

		/// <summary>
		/// Anlage
		/// </summary>
		public string Plant = "1150";

		/// <summary>
		/// RGB-Farbcode im BGR Format (nicht RGB)
		/// </summary>
		protected uint RGBValue = 0;
		/// <summary>
		/// Relativer Pfad zu einer moeglichen Logo-Datei
		/// </summary>
		protected string PicturePath = "";
		#endregion

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public Sensor()
		{
		}
	}
}
