using System;
using PelnoTia.GPSToolKit.NMEA.Exceptions;

namespace PelnoTia.GPSToolKit.NMEA.Sentences
{
	/// <summary>
	/// Base of the NMEA 0183 sentences.
	/// </summary>
	internal abstract class NMEASentence
	{
		/// <summary>
		/// Where the sentence ends in *hh, hh must be the XOR of the characters between '$' and
		/// '*', else InvalidNMEASentenceException is thrown; the *hh is then taken off, so the last
		/// field splits clean. A sentence without *hh is left as it is.
		/// </summary>
		protected void ValidateChecksum(ref string sentence)
		{
			int star = sentence.Length - 3;
			if (star < 0 || sentence[star] != '*')
			{
				return;
			}
			byte checksum = 0;
			for (int i = sentence.StartsWith("$") ? 1 : 0; i < star; i++)
			{
				checksum ^= (byte)sentence[i];
			}
			try
			{
				if (Convert.ToByte(sentence.Substring(star + 1), 16) != checksum)
				{
					throw new InvalidNMEASentenceException();
				}
			}
			catch (FormatException)
			{
				throw new InvalidNMEASentenceException();
			}
			sentence = sentence.Substring(0, star);
		}
	}
}
