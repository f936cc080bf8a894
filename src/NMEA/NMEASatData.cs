using System.Collections;

using PelnoTia.GPSToolKit.NMEA.Sentences;

namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>Class for taking NMEA Satelite Data and pass it to the Satelite list</summary>
	internal class NMEASatData
	{
		///<summary>The data structure used to track satellites.</summary>
		private static SortedList newSatellites = new SortedList();
		///<summary>The current GPS sentece (GGA, GSV, or GSA).</summary>
		private NMEASentence m_sentence;
		
		///<summary> Constructor.</summary>
		///<param name="sentence">The GPS sentence.</param>
		public NMEASatData(NMEASentence sentence)
		{
			// The sentence is stored here and only processed when MergeSatData is called.
			m_sentence = sentence;
		}
		///<summary>Merges the previous satellite data with that most recently received.</summary>
		///<param name="CurrentSatellites">The last satellites used.</param>
		///<returns>The new satellite data.</returns>
		public SortedList MergeSatData(SortedList CurrentSatellites)
		{
			// A null input is replaced so that callers always get a list back.
			if (CurrentSatellites == null)
			{
				CurrentSatellites = new SortedList();
			}
			GPGSASentence GSASentence;
			// The type is compared exactly, so subclasses of GPGSASentence are not merged.
			if (m_sentence.GetType() == typeof(GPGSASentence))
			{
				GSASentence = (GPGSASentence)m_sentence;
				// GSA lists the satellites used in the fix. The flag is recorded now so that a
				// later GSV entry for the same PRN can keep it.
				foreach (short PRN in GSASentence.SatPRNArray)
				{
					if (newSatellites.ContainsKey(PRN))
					{
						((Satellite)(newSatellites[PRN])).UsedInFix = true;
					}
					else
					{
						newSatellites.Add(PRN, new Satellite(PRN, true));
					}
				}
			}
			GPGSVSentence GSVSentence;
			if (m_sentence.GetType() == typeof(GPGSVSentence))
			{
				GSVSentence = (GPGSVSentence)m_sentence;
				foreach (Satellite sat in GSVSentence.SatelliteArray)
				{
					bool used = false;
					// A GSV entry replaces the stored satellite, but the UsedInFix flag set
					// earlier by GSA is copied onto the new object.
					if (newSatellites.ContainsKey(sat.PRN))
					{
						used = ((Satellite)(newSatellites[sat.PRN])).UsedInFix;
						newSatellites[sat.PRN] = sat;
						((Satellite)(newSatellites[sat.PRN])).UsedInFix = used;
					}
					else
					{
						newSatellites.Add(sat.PRN, sat);
					}
				}
				// Satellites build up in the static list across calls until the last GSV sentence
				// of a set arrives. The list is then handed out and emptied for the next cycle.
				if (GSVSentence.LastSentenceInSet)
				{
					SortedList returnList = (SortedList)newSatellites.Clone();
					newSatellites.Clear();
					return(returnList);
				}
			}
			// Until a set is complete, the caller's previous list is returned unchanged.
			return(CurrentSatellites);
		}
	}
}
