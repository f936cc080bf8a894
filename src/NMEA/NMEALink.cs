using System;
using System.Text;
using System.Threading;
using System.Collections;




namespace PelnoTia.GPSToolKit.NMEA
{
	/// <summary>
	/// Assembles NMEA sentences from a serial port or a file.
	/// </summary>
	internal class NMEALink
	{
		/// <summary>
		/// This makes serial callbacks take turns, so bytes from overlapping DataReceived events
		/// are not interleaved in one sentence.
		/// </summary>
		private Mutex DataReceivedMutex = new Mutex();
		private Encoding encoder = Encoding.Default;
		/// <summary>
		/// The initial capacity is 100, and the queue grows if a line is longer.
		/// </summary>
		private Queue m_sentence = new Queue(100);
		internal SerialPort SerialPort;
		internal NMEAFile m_File;



		public class OnSentenceReceivedEventArgs
		{
			public string Sentence;
			public byte[] SentenceBytes;

			public OnSentenceReceivedEventArgs(string Sentence, byte[] SentenceBytes)
			{
				this.Sentence = Sentence;
				this.SentenceBytes = SentenceBytes;
			}
		}
    
		public delegate void OnSentenceReceivedHandler(object sender, OnSentenceReceivedEventArgs e);
		public event OnSentenceReceivedHandler OnSentenceReceived;



		/// <summary>
		/// The baud rate is set before the port is opened.
		/// </summary>
		public NMEALink(string PortName, int BaudRate)
		{
			SerialPort = new SerialPort();
			SerialPort.BaudRate = BaudRate;
			SerialPort.Open(PortName);

			SerialPort.DataReceived += new System.EventHandler(this.OnDataReceived);
		}		


		/// <summary>
		/// The file is read only when ReadFile is called, not when the link is constructed.
		/// </summary>
		public NMEALink(System.IO.FileStream fs, GPSToolKit.FileCompleteHandler FileComplete)
		{
			m_File = new NMEAFile(fs, FileComplete);
			m_File.DataReceived += new NMEAFile.DataReceivedEventHandler(OnFileDataReceived);
		}


		public void ReadFile()
		{
			m_File.ReadFile();
		}

      
		private void OnFileDataReceived(object sender, NMEAFile.OnDataReceivedEventArgs e)
		{
			try
			{  
				// Exceptions from sentence handlers are swallowed here so one bad line does not
				// stop the file read.
				AddByteToSentence(e.ReadByte);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// This function is called when data is available from the serial port.
		/// </summary>
		/// <param name="sender">The serial port object.</param>
		/// <param name="e">The event arguments.</param>
		private void OnDataReceived(object sender, System.EventArgs e)
		{
			try
			{
				DataReceivedMutex.WaitOne();

				byte[] Data = null;

				// Bytes are read one at a time until the receive queue is empty, each with a 500
				// ms wait.
				while(SerialPort.BytesUsedRQ() > 0)
				{
					Data = SerialPort.ReadBinary(1, 500);
					// A short read aborts the loop, and the catch below discards the error. Bytes
					// already queued stay for the next line.
					if(Data.Length != 1)
					{
						throw new Exceptions.InvalidNMEASentenceException();
					}
					AddByteToSentence(Data[0]);
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				// The mutex is released in every case, including after an exception.
				DataReceivedMutex.ReleaseMutex();
			}
		}


		public void Close()
		{
			if(SerialPort != null)
			{
				SerialPort.Close();
			}
			if(m_File != null)
			{
				m_File.Dispose(true);
			}
		}

      
		/// <summary>
		/// A line feed ends a sentence and a carriage return is dropped, so both LF and CRLF line
		/// endings work.
		/// </summary>
		private void AddByteToSentence(byte ReadByte)
		{
			//if the received byte is a line feed character
			if(ReadByte == 10)
			{
				//the line feed ends the sentence and is not
				//stored itself
				
				//read all of the contents of the queue for the sentence
				// The queued bytes are copied before the queue is cleared, so the event
				// arguments keep their own array. The queue is cleared before any handler
				// runs, and whether or not one is subscribed.
				byte[] buffer = new byte[m_sentence.Count];
				m_sentence.CopyTo(buffer, 0);

				//clear the queue
				m_sentence.Clear();

				if(OnSentenceReceived != null)
				{
					string s; 
					
					//decode the message
					s = encoder.GetString(buffer);
					
					//raise the event that we got a sentence.
					OnSentenceReceived(this, new OnSentenceReceivedEventArgs(s, buffer));
				}
			}
			//else if the received character is a carriage return
			//just throw it out
			else if(ReadByte == 13)
			{
			}
			else
			{
				m_sentence.Enqueue(ReadByte);
			}
		}
	}
}
