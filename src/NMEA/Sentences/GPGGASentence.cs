/*
 * Parses a GGA fix sentence once its checksum has been validated. It splits the sentence on commas
 * and fills each public field from a fixed field position. Each field is parsed in its own try
 * block with an empty catch, so a missing or malformed field keeps its default and parsing carries
 * on. The Valid flags record which optional values were really present.
 */
using System;
using System.Globalization;
using PelnoTia.GPSToolKit.NMEA.Exceptions;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>
	/// Handles GPGGA Sentence Format
	/// </summary>
	internal class GPGGASentence:NMEASentence
	{
		public System.DateTime FixDateTime;
		public NMEAPosition NmeaPosition = new NMEAPosition();
		public bool FixGood;
		public ExtendedFixData.FixModeValue FixMode;
		public System.TimeSpan TimeSinceLastDGPSUpdate;
		public double HDOP;
		public int NumSatellites;
		public double GeoidHeightAboveWGS84;
		public int DGPSRefStation;
		
        public bool HDOP_Valid;
		public bool GeoidHeightAboveWGS84Valid;
		public bool DGPSRefStationValid;


		public GPGGASentence(string sentence)
		{
			//throws an InvalidSentenceException if not a valid sentence
			ValidateChecksum(ref sentence);

			char[] SplitChar = {','};
			// The limit of 50 keeps any extra commas inside the last part. Indexes up to 14 are
			// read, so on a short sentence the affected blocks throw and their exceptions are
			// caught.
			string[] SentenceParts = sentence.Split(SplitChar,50);

			try
			{
				//Fix Time
				string FixTimeStr = SentenceParts[1];
				// The time is read as hhmmss: "123519" gives h=12, m=35, s=19, and any fraction
				// after the sixth character is ignored. Strings of five characters or fewer give
				// midnight.
				int h = 0, m = 0, s = 0;
				if(FixTimeStr.Length>5)
				{
					h = Convert.ToInt32(FixTimeStr.Substring(0, 2));
					m = Convert.ToInt32(FixTimeStr.Substring(2, 2));
					s = Convert.ToInt32(FixTimeStr.Substring(4, 2));
				}
				FixDateTime = new DateTime(1, 1, 1, h, m, s);
			}
			catch{}
			
			// Takes latitude and its hemisphere, longitude and its hemisphere, then fields 9 and
			// 10, which in GGA are the antenna altitude and its unit.
			try
			{
				//NMEAPosition
				NmeaPosition = new NMEAPosition(
					SentenceParts[2],
					SentenceParts[3],
					SentenceParts[4],
					SentenceParts[5],
					SentenceParts[9],
					SentenceParts[10]);
			}
			catch{}

			try
			{
				//Fix Valid status
				string ValidFix = SentenceParts[6];
				// The fix quality field: 0 is no fix, any other value a fix. FixGood is set only
				// when that field is exactly one character long.
				if(ValidFix.Length==1)
				{
					if(ValidFix!="0")
					{
						FixGood = true;
					}
					else
					{
						FixGood = false;
					}
				}
			}
			catch{}

			try
			{
				//Fix Mode value
				string FixModeStr = SentenceParts[6];
				// Field 6 is read again to get the mode: 0 gives Fix_Invalid, 1 gives Fix_2D, 2
				// gives Fix_2D_diff, and any other number, such as 6, gives Fix_Unusable. A
				// non-numeric value throws and leaves FixMode unchanged.
				if(FixModeStr!=String.Empty)
				{
					switch (Convert.ToInt16(FixModeStr))
					{
						case 0:
							FixMode = ExtendedFixData.FixModeValue.Fix_Invalid;
							break;
						case 1:
							FixMode = ExtendedFixData.FixModeValue.Fix_2D;
							break;
						case 2:
							FixMode = ExtendedFixData.FixModeValue.Fix_2D_diff;
							break;
						default:
							FixMode = ExtendedFixData.FixModeValue.Fix_Unusable;
							break;
					}
				}
			}
			catch{}

			try
			{	//Number of satellites in view
				string NumSatellitesStr = SentenceParts[7];
				if (NumSatellitesStr!=String.Empty)
				{
					NumSatellites = Convert.ToInt16(NumSatellitesStr);
				}
			}
			catch{}

			try
			{	//HDOP
				string HDOPStr = SentenceParts[8];
				if (HDOPStr!=String.Empty)
				{
					// The invariant culture makes '.' the decimal separator whatever the machine's
					// locale.
					HDOP = Convert.ToDouble(HDOPStr, CultureInfo.InvariantCulture);
					HDOP_Valid = true;
				}
			}
			catch{}

			try
			{	//Geoid height of AltMSL
				string GeoidStr = SentenceParts[11];
				string GeoidUnits = SentenceParts[12];
				if(GeoidStr!=String.Empty)
				{
					// Any unit other than metres throws inside this try block. The exception is
					// caught at once, so GeoidHeightAboveWGS84Valid stays false.
					if((GeoidUnits!="M")&&(GeoidUnits!="m"))
					{
						throw new InvalidNMEASentenceException();
					}
					GeoidHeightAboveWGS84 = Convert.ToDouble(GeoidStr, CultureInfo.InvariantCulture);
					GeoidHeightAboveWGS84Valid = true;
				}
			}
			catch{}

			try
			{	//Time since last DGPS update
				string TimeSinceLastDGPSStr = SentenceParts[13];
				if(TimeSinceLastDGPSStr!=String.Empty)
				{
					// The field is taken as whole seconds; a value such as "3.2" fails to convert
					// and leaves the span at zero.
					TimeSinceLastDGPSUpdate = new TimeSpan(0, 0, 0, Convert.ToInt32(TimeSinceLastDGPSStr));
				}
			}
			catch{}

			try
			{	//DGPS Reference Station ID
				string DGPSRefStationStr = SentenceParts[14];
				if(DGPSRefStationStr!=String.Empty)
				{
					DGPSRefStation = Convert.ToInt16(DGPSRefStationStr);
					DGPSRefStationValid = true;
				}
			}
			catch{}
		}
	}
}
