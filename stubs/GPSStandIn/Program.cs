// Stand-in for a GPS receiver on the other end of a serial line (here the second end of a socat pty
// pair), so that the library can be run where no receiver is plugged in. It is not a receiver model:
//   garmin PORT LAT LON ALT EAST NORTH [PROTOCOLS]
//     the receiver side of the Garmin serial link protocol: product data and protocol array
//     (PROTOCOLS, comma-separated, e.g. P000,L001,A010,A100,D108; the default in m_Protocols),
//     downloads of what was uploaded (kept as received, never decoded), D800 PVT records moving
//     from LAT, LON (degrees) and ALT (metres) at EAST, NORTH (m/s), and power off.
//   nmea PORT FILE
//     writes the lines of FILE to the line, one every 100 ms, then keeps the line open.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace PelnoTia.GPSToolKit.Stubs
{
	/// <summary>A GPS receiver stand-in on a serial line.</summary>
	class GPSStandIn
	{
		const byte DLE = 0x10;
		const byte ETX = 0x03;
		const byte ACK = 0x06;
		const byte TRANSFER_COMPLETE = 0x0C;
		const byte RECORDS = 0x1B;
		const double EARTH_RADIUS = 6371000;
		/// <summary>GPS time runs this many seconds ahead of UTC.</summary>
		const short LEAP_SECONDS = 18;
		static DateTime GarminEpoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);

		private FileStream m_In;
		private FileStream m_Out;
		private object m_Lock = new object();
		private Queue m_SendQueue = new Queue();
		private int m_AckedID = -1;
		private bool m_PVTOn = false;
		private bool m_PoweredOff = false;
		/// <summary>The packets held for each download, by its command number: 7 waypoints, 4 routes, 6 tracks.</summary>
		private ArrayList[] m_Held = new ArrayList[9];
		private ArrayList m_Upload = new ArrayList();
		private double m_Lat, m_Lon, m_Alt, m_East, m_North;
		private string m_Protocols = "P000 L001 A010 A100 D108 A201 D202 D108 D210 A301 D310 D301 A800 D800";
		private DateTime m_Start = DateTime.UtcNow;

		static int Main(string[] args)
		{
			if (args.Length == 3 && args[0] == "nmea")
			{
				FileStream port = new FileStream(args[1], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
				foreach (string line in File.ReadAllLines(args[2]))
				{
					byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
					port.Write(bytes, 0, bytes.Length);
					port.Flush();
					Thread.Sleep(100);
				}
				Thread.Sleep(Timeout.Infinite);
			}
			if ((args.Length == 7 || args.Length == 8) && args[0] == "garmin")
			{
				new GPSStandIn(args).Run();
				return 0;
			}
			Console.Error.WriteLine("usage: GPSStandIn.exe garmin PORT LAT LON ALT EAST NORTH [PROTOCOLS] | nmea PORT FILE");
			return 2;
		}

		GPSStandIn(string[] args)
		{
			m_In = new FileStream(args[1], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
			m_Out = new FileStream(args[1], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
			m_Lat = Convert.ToDouble(args[2], CultureInfo.InvariantCulture);
			m_Lon = Convert.ToDouble(args[3], CultureInfo.InvariantCulture);
			m_Alt = Convert.ToDouble(args[4], CultureInfo.InvariantCulture);
			m_East = Convert.ToDouble(args[5], CultureInfo.InvariantCulture);
			m_North = Convert.ToDouble(args[6], CultureInfo.InvariantCulture);
			if (args.Length == 8)
			{
				m_Protocols = args[7].Replace(',', ' ');
			}
			for (int i = 0; i < m_Held.Length; i++)
			{
				m_Held[i] = new ArrayList();
			}
		}

		/// <summary>Reads packets until the line closes; sends from one thread and PVT from another.</summary>
		void Run()
		{
			Thread sender = new Thread(new ThreadStart(SendLoop));
			sender.IsBackground = true;
			sender.Start();
			Thread pvt = new Thread(new ThreadStart(PVTLoop));
			pvt.IsBackground = true;
			pvt.Start();
			byte[] packet;
			while ((packet = ReadPacket()) != null)
			{
				if (packet.Length == 0)
				{
					continue;
				}
				if (packet[0] == ACK)
				{
					lock (m_Lock)
					{
						m_AckedID = packet[2];
						Monitor.PulseAll(m_Lock);
					}
					continue;
				}
				if (m_PoweredOff)
				{
					continue;
				}
				Write(ACK, new byte[] { packet[0], 0 });
				Receive(packet[0], Data(packet));
			}
		}

		/// <summary>Acts on a packet from the host.</summary>
		void Receive(byte ID, byte[] Data)
		{
			lock (m_Lock)
			{
				if (ID == 0xFE)
				{
					byte[] description = Encoding.ASCII.GetBytes("GPS receiver stand-in\0");
					byte[] product = new byte[4 + description.Length];
					BitConverter.GetBytes((ushort)1).CopyTo(product, 0);
					BitConverter.GetBytes((short)100).CopyTo(product, 2);
					description.CopyTo(product, 4);
					Enqueue(0xFF, product);
					Enqueue(0xFD, ProtocolArray(m_Protocols));
				}
				else if (ID == 0x0A)
				{
					Command(BitConverter.ToUInt16(Data, 0));
				}
				else if (ID == RECORDS)
				{
					m_Upload = new ArrayList();
				}
				else if (ID == TRANSFER_COMPLETE)
				{
					// An upload ends: keep its records for the next download of that kind.
					m_Held[BitConverter.ToUInt16(Data, 0)].AddRange(m_Upload);
					m_Upload = new ArrayList();
				}
				else
				{
					m_Upload.Add(Packet(ID, Data));
				}
			}
		}

		/// <summary>Carries out an A010 device command.</summary>
		void Command(ushort Number)
		{
			if (Number == 7 || Number == 4 || Number == 6)
			{
				Enqueue(RECORDS, BitConverter.GetBytes((ushort)m_Held[Number].Count));
				foreach (byte[] packet in m_Held[Number])
				{
					Enqueue(packet[0], Data(packet));
				}
				Enqueue(TRANSFER_COMPLETE, BitConverter.GetBytes(Number));
			}
			else if (Number == 49 || Number == 50)
			{
				m_PVTOn = (Number == 49);
			}
			else if (Number == 8)
			{
				m_PoweredOff = true;
				m_SendQueue.Clear();
			}
		}

		/// <summary>Queues a D800 record once a second while PVT is on.</summary>
		void PVTLoop()
		{
			while (true)
			{
				Thread.Sleep(1000);
				lock (m_Lock)
				{
					if (m_PVTOn && !m_PoweredOff)
					{
						Enqueue(0x33, PVTRecord(DateTime.UtcNow));
					}
				}
			}
		}

		/// <summary>The D800 record of the position reached at the given time.</summary>
		byte[] PVTRecord(DateTime Now)
		{
			double seconds = (Now - m_Start).TotalSeconds;
			double lat = m_Lat * Math.PI / 180 + m_North * seconds / EARTH_RADIUS;
			double lon = m_Lon * Math.PI / 180 + m_East * seconds / (EARTH_RADIUS * Math.Cos(lat));
			TimeSpan gpsTime = Now.AddSeconds(LEAP_SECONDS) - GarminEpoch;
			// Weeks start on Sundays, as the epoch does.
			uint weekDays = (uint)gpsTime.Days / 7 * 7;
			byte[] record = new byte[64];
			BitConverter.GetBytes((float)m_Alt).CopyTo(record, 0);
			BitConverter.GetBytes(5f).CopyTo(record, 4);
			BitConverter.GetBytes(3f).CopyTo(record, 8);
			BitConverter.GetBytes(4f).CopyTo(record, 12);
			BitConverter.GetBytes((ushort)3).CopyTo(record, 16);
			BitConverter.GetBytes(gpsTime.TotalSeconds - weekDays * 86400.0).CopyTo(record, 18);
			BitConverter.GetBytes(lat).CopyTo(record, 26);
			BitConverter.GetBytes(lon).CopyTo(record, 34);
			BitConverter.GetBytes((float)m_East).CopyTo(record, 42);
			BitConverter.GetBytes((float)m_North).CopyTo(record, 46);
			BitConverter.GetBytes(LEAP_SECONDS).CopyTo(record, 58);
			BitConverter.GetBytes(weekDays).CopyTo(record, 60);
			return record;
		}

		void Enqueue(byte ID, byte[] Data)
		{
			m_SendQueue.Enqueue(Packet(ID, Data));
			Monitor.PulseAll(m_Lock);
		}

		/// <summary>Sends each queued packet until the host ACKs it, three times at most, a second apart.</summary>
		void SendLoop()
		{
			while (true)
			{
				byte[] packet;
				lock (m_Lock)
				{
					while (m_SendQueue.Count == 0)
					{
						Monitor.Wait(m_Lock);
					}
					packet = (byte[])m_SendQueue.Dequeue();
				}
				for (int attempt = 0; attempt < 3; attempt++)
				{
					lock (m_Lock)
					{
						if (m_PoweredOff)
						{
							break;
						}
						m_AckedID = -1;
					}
					Write(packet[0], Data(packet));
					lock (m_Lock)
					{
						DateTime deadline = DateTime.UtcNow.AddSeconds(1);
						while (m_AckedID != packet[0] && DateTime.UtcNow < deadline)
						{
							Monitor.Wait(m_Lock, deadline - DateTime.UtcNow);
						}
						if (m_AckedID == packet[0])
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>Writes one frame: DLE, ID, size, data, checksum, DLE, ETX, with each DLE in size, data and checksum sent twice.</summary>
		void Write(byte ID, byte[] Data)
		{
			MemoryStream frame = new MemoryStream();
			frame.WriteByte(DLE);
			frame.WriteByte(ID);
			byte checksum = (byte)(ID + Data.Length);
			WriteStuffed(frame, (byte)Data.Length);
			foreach (byte b in Data)
			{
				checksum += b;
				WriteStuffed(frame, b);
			}
			WriteStuffed(frame, (byte)(256 - checksum));
			frame.WriteByte(DLE);
			frame.WriteByte(ETX);
			lock (m_Out)
			{
				m_Out.Write(frame.ToArray(), 0, (int)frame.Length);
				m_Out.Flush();
			}
		}

		static void WriteStuffed(MemoryStream Frame, byte b)
		{
			Frame.WriteByte(b);
			if (b == DLE)
			{
				Frame.WriteByte(DLE);
			}
		}

		/// <summary>
		/// Reads the next frame as ID, size and data; an empty array for a frame that is broken or
		/// whose checksum fails, and null once the line has closed.
		/// </summary>
		byte[] ReadPacket()
		{
			int b;
			while ((b = m_In.ReadByte()) != DLE)
			{
				if (b < 0)
				{
					return null;
				}
			}
			int id = m_In.ReadByte();
			int size = ReadStuffed();
			if (id < 0 || size < 0)
			{
				return null;
			}
			byte[] packet = new byte[size + 2];
			packet[0] = (byte)id;
			packet[1] = (byte)size;
			byte sum = (byte)(id + size);
			for (int i = 2; i < packet.Length; i++)
			{
				b = ReadStuffed();
				if (b < 0)
				{
					return null;
				}
				packet[i] = (byte)b;
				sum += packet[i];
			}
			sum += (byte)ReadStuffed();
			if (m_In.ReadByte() != DLE || m_In.ReadByte() != ETX || sum != 0)
			{
				return new byte[0];
			}
			return packet;
		}

		int ReadStuffed()
		{
			int b = m_In.ReadByte();
			if (b == DLE)
			{
				m_In.ReadByte();
			}
			return b;
		}

		/// <summary>A packet as ID, size and data.</summary>
		static byte[] Packet(byte ID, byte[] Data)
		{
			byte[] packet = new byte[Data.Length + 2];
			packet[0] = ID;
			packet[1] = (byte)Data.Length;
			Data.CopyTo(packet, 2);
			return packet;
		}

		static byte[] Data(byte[] Packet)
		{
			byte[] data = new byte[Packet.Length - 2];
			Array.Copy(Packet, 2, data, 0, data.Length);
			return data;
		}

		/// <summary>The protocol array: a tag byte and a little-endian number for each entry.</summary>
		static byte[] ProtocolArray(string Entries)
		{
			string[] names = Entries.Split(' ');
			byte[] data = new byte[names.Length * 3];
			for (int i = 0; i < names.Length; i++)
			{
				data[i * 3] = (byte)names[i][0];
				BitConverter.GetBytes(Convert.ToUInt16(names[i].Substring(1))).CopyTo(data, i * 3 + 1);
			}
			return data;
		}
	}
}
