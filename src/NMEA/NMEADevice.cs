using System;
using System.Collections;

using PelnoTia.GPSToolKit.NMEA.Sentences;

namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// An NMEA 0183 GPS, on a serial port or in a log file: each sentence NMEALink assembles is
	/// merged into the position, satellite and navigation data.
	/// </summary>
	internal class NMEADevice : GPSDevice
	{
		private NMEALink m_Link;
		private NewSatelliteFixHandler m_NewSatelliteFixHandler;
		/// <summary>
		/// The last completed set of satellites; NMEASatData hands back a new list when a set
		/// completes.
		/// </summary>
		private SortedList m_Satellites = new SortedList();
		private NavData m_NavData = new NavData();

		/// <summary>
		/// Takes the sentences of the link, made on a port or on a file.
		/// </summary>
		public NMEADevice(NMEALink Link,
			GPSConnectedHandler GPSConnected,
			PositionUpdateHandler PositionUpdate,
			RawDataReceivedHandler RawDataReceived,
			NewSatelliteFixHandler NewSatelliteFix)
		{
			m_GPSConnectedHandler = GPSConnected;
			m_PositionUpdateHandler = PositionUpdate;
			m_RawDataReceivedHandler = RawDataReceived;
			m_NewSatelliteFixHandler = NewSatelliteFix;
			m_Link = Link;
			m_Link.OnSentenceReceived += new NMEALink.OnSentenceReceivedHandler(OnSentenceReceived);
		}

		/// <summary>
		/// Starts reading the file of a link made on a file.
		/// </summary>
		public void ReadFile()
		{
			m_Link.ReadFile();
		}

		private void OnSentenceReceived(object sender, NMEALink.OnSentenceReceivedEventArgs e)
		{
			OnRawDataReceived(e.SentenceBytes);

			if (!m_GPSConnected)
			{
				m_GPSConnected = true;
				OnGPSConnected();
			}

			NMEASentence sentence = CreateSentence(e.Sentence);
			// Sentences of other kinds, and those whose checksum or fields fail, are skipped.
			if (sentence == null)
			{
				return;
			}

			m_PVT = new NMEAPVTData(sentence).MergePVTData(m_PVT);

			SortedList satellites = new NMEASatData(sentence).MergeSatData(m_Satellites);
			if (satellites != m_Satellites)
			{
				m_Satellites = satellites;
				RaiseEvent(m_NewSatelliteFixHandler, new SatelliteUpdateEventArgs(satellites));
			}

			m_NavData = new NMEANavData(sentence).MergeNavData(m_NavData);

			if (sentence is GPGGASentence || sentence is GPGLLSentence || sentence is GPRMCSentence)
			{
				OnPositionUpdate(new PositionUpdateEventArgs(m_PVT));
			}
		}

		/// <summary>
		/// Makes the sentence into the class of its ID; null for other IDs and for a sentence that
		/// does not parse.
		/// </summary>
		private NMEASentence CreateSentence(string Sentence)
		{
			try
			{
				switch (Sentence.Split(',')[0])
				{
					case "$GPGGA":
						return new GPGGASentence(Sentence);
					case "$GPGLL":
						return new GPGLLSentence(Sentence);
					case "$GPRMC":
						return new GPRMCSentence(Sentence);
					case "$GPGSA":
						return new GPGSASentence(Sentence);
					case "$GPGSV":
						return new GPGSVSentence(Sentence);
					case "$GPRMB":
						return new GPRMBSentence(Sentence);
					case "$GPBOD":
						return new GPBODSentence(Sentence);
					case "$GPRTE":
						return new GPRTESentence(Sentence);
					case "$GPWPL":
						return new GPWPLSentence(Sentence);
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		public override NavData NavData
		{
			get
			{
				return m_NavData;
			}
		}

		/// <summary>
		/// Writes to the port; a log file takes no writes.
		/// </summary>
		public override int WriteRawBinaryToGPS(byte[] WriteBuffer)
		{
			if (m_Link.SerialPort == null)
			{
				throw new NotSupportedException();
			}
			return m_Link.SerialPort.WriteBinary(WriteBuffer);
		}

		protected override void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				m_Link.Close();
			}
			m_disposed = true;
		}

		public override bool IsPortOpen
		{
			get
			{
				return (m_Link.SerialPort != null && m_Link.SerialPort.m_hCom != IntPtr.Zero);
			}
		}

		public override string PortName
		{
			get
			{
				if (m_Link.SerialPort == null)
				{
					return m_Link.m_File.m_FileStream.Name;
				}
				return m_Link.SerialPort.m_strPortName;
			}
		}

		public override bool IsGPSConnected
		{
			get
			{
				return m_GPSConnected;
			}
		}
	}
}
