using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>Represents a GPS Satelite in View or SVV-sentence</summary>
	internal class GPGSVSentence : NMEASentence 
	{
		public ArrayList SatelliteArray = new ArrayList();
		public bool LastSentenceInSet;

		public GPGSVSentence(string sentence) : base() 
		{
			ValidateChecksum(ref sentence);
			char[] seps = {','};
			string[] x = sentence.Split(seps, 50);
			//Create a satelite from the nmea sentence
			// Each satellite takes four fields starting at 4: PRN, elevation, azimuth and SNR.
			for(int idx = 4; idx < x.Length - 1; idx += 4)
			{
				//start by trying to get all the satellites.  For those that we can't, we just set them as
				//invalid.  Which is fine, though, because we check that before using them later in this class.
				short prn = GPSToolKit.DATA_NOT_VALID;
				Angle elevation = null;
				Angle azimuth = null;
				short snr = GPSToolKit.DATA_NOT_VALID;
				try
				{
					prn = Convert.ToInt16(x[idx]);
				}
				catch {}
				try
				{
					elevation = new Angle(Convert.ToInt16(x[idx + 1]));
				}
				catch {}
				try
				{
					azimuth = new Angle(Convert.ToInt16(x[idx + 2]));
				}
				catch {}
				try
				{
					snr = Convert.ToInt16(x[(idx + 3)]);
				}
				catch {}
				//Create satellite and add it to the current set
				SatelliteArray.Add(new Satellite(prn,elevation,azimuth,snr));
			}
			//Check if last sentence in set
			if(Convert.ToInt16(x[1]) == Convert.ToInt16(x[2]))
			{
				LastSentenceInSet=true;
			}
		}
	}
}
