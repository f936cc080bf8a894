using System;
using System.Collections;
using System.Globalization;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>GPS DOP and active satellites.</summary>
	internal class GPGSASentence : NMEASentence
	{
		/// <summary>
		/// The PRNs of the satellites used in the fix, as shorts.
		/// </summary>
		public ArrayList SatPRNArray = new ArrayList();
		public ExtendedFixData.FixModeValue FixMode = ExtendedFixData.FixModeValue.Fix_Invalid;
		/// <summary>
		/// -1 where the field is empty, as in ExtendedFixData.
		/// </summary>
		public double PDOP = -1;
		public double HDOP = -1;
		public bool HDOP_Valid;
		public double VDOP = -1;

		public GPGSASentence(string sentence) : base()
		{
			// Fields: selection mode, fix (1 none, 2 2D, 3 3D), twelve PRN fields, PDOP, HDOP,
			// VDOP.
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			try
			{
				if (x[2] == "2")
					FixMode = ExtendedFixData.FixModeValue.Fix_2D;
				else if (x[2] == "3")
					FixMode = ExtendedFixData.FixModeValue.Fix_3D;
			}
			catch {}
			for (int i = 3; i < 15 && i < x.Length; i++)
			{
				try
				{
					if (x[i] != string.Empty)
						SatPRNArray.Add(Convert.ToInt16(x[i]));
				}
				catch {}
			}
			try
			{
				if (x[15] != string.Empty)
					PDOP = Convert.ToDouble(x[15], CultureInfo.InvariantCulture);
			}
			catch {}
			try
			{
				if (x[16] != string.Empty)
				{
					HDOP = Convert.ToDouble(x[16], CultureInfo.InvariantCulture);
					HDOP_Valid = true;
				}
			}
			catch {}
			try
			{
				if (x[17] != string.Empty)
					VDOP = Convert.ToDouble(x[17], CultureInfo.InvariantCulture);
			}
			catch {}
		}
	}
}
