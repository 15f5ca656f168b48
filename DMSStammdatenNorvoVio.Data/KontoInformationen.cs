/*
 * Holds the tables read for one client plus the client number to report, and shortens account
 * numbers in place to a configured length.
 */
using System.Data;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Data
{
	public class KontoInformationen : IKontoInformationen
	{
        public KontoInformationen()
        {
        }

        public DataTable Sachkonten
		{
			get;
			set;
		}

		public DataTable Hauptfunktionserg
		{
			get;
			set;
		}

		public DataTable Kontenplan
		{
			get;
			set;
		}

		public string MandantNr
		{
			get;
			set;
		}

		/// <summary>
		/// Cuts 8 minus sachKtoLaenge characters from the end of each KontoNr: with 4, "84000000"
		/// becomes "8400". Sachkonten must be set; a length above 8 or too short a value throws.
		/// </summary>
		public DataTable TrimSachkonten(int sachKtoLaenge)
		{
			string KontoNr = string.Empty;
			int anzLoeschLaenge;
			foreach (DataRow dataRow in Sachkonten.Rows)
			{
				anzLoeschLaenge = 8 - sachKtoLaenge;
				KontoNr = dataRow["KontoNr"].ToString();
				KontoNr = KontoNr.Substring(0, KontoNr.Length - anzLoeschLaenge);
				dataRow["KontoNr"] = KontoNr;
			}
			return Sachkonten;
		}

		/// <summary>
		/// Applies the same cut to both range bounds; a null Kontenplan is returned unchanged.
		/// </summary>
		public DataTable TrimKontenplan(int sachKtoLaenge)
		{
			if (Kontenplan != null)
			{
				int anzLoeschLaenge;
				string KTOVON;
				string KTOBIS;
				foreach (DataRow dataRow in Kontenplan.Rows)
				{
					anzLoeschLaenge = 8 - sachKtoLaenge;
					KTOVON = dataRow["KTOVON"].ToString();
					KTOBIS = dataRow["KTOBIS"].ToString();
					KTOVON = KTOVON.Substring(0, KTOVON.Length - anzLoeschLaenge);
					KTOBIS = KTOBIS.Substring(0, KTOBIS.Length - anzLoeschLaenge);
					dataRow["KTOVON"] = KTOVON;
					dataRow["KTOBIS"] = KTOBIS;
				}
			}
			return Kontenplan;
		}	
	}
}
