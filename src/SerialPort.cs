/*
 * Wraps a Win32 serial port through kernel32 calls. Open opens the device, sets 8 data bits, no
 * parity and one stop bit at m_BaudRate with flow control off, raises DTR and starts a background
 * monitor thread. Every 100 ms the monitor moves the bytes waiting in the driver into
 * m_internalBuffer under m_BufferMutex, then sets m_NewDataReceivedEvent and raises DataReceived
 * asynchronously. ReadBinary waits on that event until enough bytes are queued and then dequeues
 * them under the same mutex, while WriteBinary writes straight to the handle. Close or Dispose
 * signals m_EndEventHandler, after which the monitor closes the handle itself.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;//DLLImport directive
using System.Collections;
using System.Threading;
using PelnoTia.GPSToolKit.Exceptions;

namespace PelnoTia.GPSToolKit
{
    class SerialPort
    {
        /// <summary>
        /// Set only at the end of a successful Open.
        /// </summary>
        public string m_strPortName;

        #region Variables
        /// <summary>
        /// Guards m_internalBuffer between the monitor thread that fills it and ReadBinary and
        /// ClearRQ, which empty it.
        /// </summary>
        Mutex m_BufferMutex;
        /// <summary>
        /// Manual-reset and created signaled; the monitor sets it after queuing bytes and
        /// ReadBinary resets it before each wait.
        /// </summary>
        ManualResetEvent m_NewDataReceivedEvent;
        /// <summary>
        /// Holds each received byte as a separate boxed object, which ReadBinary turns back into a
        /// byte; 64 * 1024 is only the initial capacity in entries and the Queue grows past it.
        /// </summary>
        Queue m_internalBuffer;  //This queue holds data received by the ReadFrom...
        //this queue builds up so we can call ReadFrom...
        #endregion

        #region EventMonitor Variables
        public IntPtr m_hCom;
        Thread m_EventMonitorThread;
        /// <summary>
        /// Signaled by Close or Dispose to stop the monitor loop; Open replaces it with a fresh
        /// unsignaled event.
        /// </summary>
        ManualResetEvent m_EndEventHandler = new ManualResetEvent(false);

        #endregion

        #region Serial Port Settings Variables

        /// <summary>
        /// Applied by Open; setting BaudRate while the port is open also sends the new rate to the
        /// port at once.
        /// </summary>
        uint m_BaudRate = 9600;

        #endregion

        #region Constructors
        public SerialPort()
        {
            m_BufferMutex = new Mutex();
            m_NewDataReceivedEvent = new ManualResetEvent(true);
            m_internalBuffer = new Queue(64 * 1024); //initialize the queue size to 64K
        }
        #endregion
        #region DataReceivedEvents/Delegates
        public event System.EventHandler DataReceived;
        /// <summary>
        /// Called by the monitor thread after each poll that queued bytes; the event carries no
        /// data, and the bytes wait in m_internalBuffer.
        /// </summary>
        public void OnDataReceived()
        {
            if (DataReceived != null)
            {
                // BeginInvoke raises the event on a thread-pool thread, so the monitor thread does
                // not wait for handlers. It takes one handler at a time.
                foreach (System.EventHandler Handler in DataReceived.GetInvocationList())
                    Handler.BeginInvoke(this, new EventArgs(), null, null);
            }
        }

        #endregion
        #region Public Methods
        #region Open
        /// <summary>
        /// Opens the port for exclusive read and write (share mode 0), configures it and starts the
        /// monitor; when a later step fails, the handle is closed, m_hCom is reset to zero and an
        /// exception is thrown.
        /// </summary>
        public void Open(string strPortName)
        {
            try
            {
                const uint GENERIC_READ = 0x80000000;
                const uint GENERIC_WRITE = 0x40000000;
                const uint OPEN_EXISTING = 3;

                // The \\.\ device prefix lets CreateFile open any port name, including ports
                // numbered above 9.
                string strFullPortName = @"\\.\" + strPortName;
                m_hCom = CreateFile(
                    strFullPortName,
                    GENERIC_READ | GENERIC_WRITE,
                    0,
                    0,
                    OPEN_EXISTING,
                    0,
                    0);
                // CreateFile signals failure with INVALID_HANDLE_VALUE (-1), not zero.
                if (m_hCom == (IntPtr)INVALID_HANDLE_VALUE)
                {
                    m_hCom = IntPtr.Zero;
                    throw new PortOpenException();
                }

                bool Success = true;

                // All-zero timeouts put no time limit on ReadFile; ReadUARTToInternalBuffer only
                // asks for bytes already counted in the driver queue, so its reads do not wait.
                COMMTIMEOUTS TimeOuts;
                TimeOuts.ReadIntervalTimeout = 0;
                TimeOuts.ReadTotalTimeoutMultiplier = 0;
                TimeOuts.ReadTotalTimeoutConstant = 0;
                TimeOuts.WriteTotalTimeoutMultiplier = 0;
                TimeOuts.WriteTotalTimeoutConstant = 0;

                Success = SetCommTimeouts(m_hCom, ref TimeOuts);
                DCB dcb = new DCB();
                SetupComm(m_hCom, 8092, 8092);

                // The current state is read first, so fields not set below keep the port's own
                // values.
                Success = GetCommState(m_hCom, ref dcb);
                if (!Success)
                {
                    CloseHandle(m_hCom);
                    m_hCom = IntPtr.Zero;
                    throw new GetCommStateException();
                }

                dcb.BaudRate = m_BaudRate;

                // 8 data bits, no parity, one stop bit.
                dcb.ByteSize = 8;
                dcb.Parity = 0;//NOPARITY;
                dcb.StopBits = 0;// ONESTOPBIT;

                // DCB packs these flags as bitfields in Flags; these separate uint fields follow
                // the native structure, so they are packed into Flags below.
                dcb.fDtrControl = 0;
                dcb.fOutxDsrFlow = 0;
                dcb.fRtsControl = 0;
                dcb.fOutxCtsFlow = 0;
                dcb.fOutX = 0;
                dcb.fInX = 0;
                dcb.fTXContinueOnXoff = 1;

                dcb.EvtChar = 13;
                dcb.fNull = 0;

                // XoffLim and XonLim only take effect with XON/XOFF flow control, which fOutX and
                // fInX turn off here.
                const int RX_BUF_SIZE = 4096;
                const int TX_BUF_SIZE = 4096;
                dcb.XoffLim = RX_BUF_SIZE;
                dcb.XonLim = TX_BUF_SIZE;

                const int XonChar = 17;   // DC1
                const int XoffChar = 19;   // DC3
                dcb.XonChar = (sbyte)XonChar;
                dcb.XoffChar = (sbyte)XoffChar; 

                dcb.fParity = 1;
                dcb.fAbortOnError = 0;

                // The bits of the flags set above are replaced; fBinary, fDsrSensitivity and
                // fErrorChar keep the port's values.
                dcb.Flags = (dcb.Flags & ~0x7BBEu) | (dcb.fParity << 1) | (dcb.fOutxCtsFlow << 2)
                    | (dcb.fOutxDsrFlow << 3) | (dcb.fDtrControl << 4) | (dcb.fTXContinueOnXoff << 7)
                    | (dcb.fOutX << 8) | (dcb.fInX << 9) | (dcb.fNull << 11) | (dcb.fRtsControl << 12)
                    | (dcb.fAbortOnError << 14);


                // After packing, the replaced bits that end up set are fParity (bit 1, 0x2) and
                // fTXContinueOnXoff (bit 7, 0x80); all the others written are zero.
                Success = SetCommState(m_hCom, ref dcb);
                if (!Success)
                {
                    CloseHandle(m_hCom);
                    m_hCom = IntPtr.Zero;
                    throw new SetCommStateException();
                }

                const uint CLRRTS = 4;
                const uint SETDTR = 5;
                const uint CLRBREAK = 9;
                // Run after SetCommState, which with fDtrControl 0 would otherwise leave DTR
                // lowered.
                EscapeCommFunction(m_hCom, SETDTR);
                EscapeCommFunction(m_hCom, CLRRTS);
                EscapeCommFunction(m_hCom, CLRBREAK);



                // A fresh end event on each Open lets a port closed earlier be reopened without
                // the new monitor stopping at once.
                m_EndEventHandler = new ManualResetEvent(false);
                m_EventMonitorThread = new Thread(new ThreadStart(EventMonitor));
                // Background, so a monitor still running does not keep the process alive.
                m_EventMonitorThread.IsBackground = true;
                m_EventMonitorThread.Start();


                // Set last, so the name is recorded only once the monitor is running.
                m_strPortName = strPortName;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region WriteBinary
        /// <summary>
        /// Writes the whole array.
        /// </summary>
        public int WriteBinary(byte[] WriteBuffer)
        {
            return WriteBinary(WriteBuffer, WriteBuffer.Length);
        }

        /// <summary>
        /// Writes the first NumBytesToWrite bytes synchronously and returns the count WriteFile
        /// reports, for example 0 when nothing was written.
        /// </summary>
        public int WriteBinary(byte[] WriteBuffer, int NumBytesToWrite)
        {
            if (m_hCom == IntPtr.Zero)
                throw new PortClosedException();
            if (NumBytesToWrite < 0)
                throw new ArgumentException("NumBytesToWrite must be greater than or equal to 0.");
            try
            {
                int BytesWritten = 0;

                unsafe
                {
                    // fixed pins the array so the garbage collector cannot move it while WriteFile
                    // reads through the pointer.
                    fixed (void* p = WriteBuffer)
                    {
                        WriteFile(m_hCom, p, NumBytesToWrite, out BytesWritten, 0);
                    }
                }
                return BytesWritten;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
        #region ReadBinary
        /// <summary>
        /// Timeout 0 waits with no limit; a read that times out returns an empty array and leaves
        /// the queued bytes in place for a later call.
        /// </summary>
        public byte[] ReadBinary(int NumBytesToRead, int Timeout)
        {
            //returns either 'NumBytesToRead', if the data is already in 'm_internalBuffer'
            //or it returns 'm_internalBuffer' when the data is available.

            if (m_hCom == IntPtr.Zero)
                throw new PortClosedException();
            if (Timeout < 0 || NumBytesToRead < 0)
                throw new ArgumentException("Timeout and NumBytesToRead must be greater than or equal to 0.");

            if (NumBytesToRead == 0) //we wan to read whatever is there...
                NumBytesToRead = m_internalBuffer.Count;

            // With nothing queued, a read of 0 returns at once instead of waiting.
            if (NumBytesToRead == 0 && m_internalBuffer.Count == 0)
            {
                return new byte[0];
            }

            // Tick is taken once, so the timeout covers the whole wait rather than each wake-up;
            // for example, Timeout 1000 with a first wake at 600 ms leaves 400 ms.
            int Tick = Environment.TickCount;
            while (m_internalBuffer.Count < NumBytesToRead)
            {
                // The count is checked again after the Reset, so bytes queued between the check
                // above and the Reset are not waited for.
                m_NewDataReceivedEvent.Reset();
                if (m_internalBuffer.Count >= NumBytesToRead)
                    break;
                if (Timeout > 0)
                {
                    int msecsLeft = Timeout - (Environment.TickCount - Tick);
                    // msecsLeft below zero means the time ran out between two wake-ups.
                    if (msecsLeft < 0 || !m_NewDataReceivedEvent.WaitOne(msecsLeft, true))
                    {
                        return new byte[0];
                    }
                }
                else
                {
                    m_NewDataReceivedEvent.WaitOne();
                }
            }

            // Bytes come out in arrival order, and any beyond NumBytesToRead stay queued for the
            // next read.
            byte[] returnBuffer = new byte[NumBytesToRead];
            try
            {
                m_BufferMutex.WaitOne();
                for (int i = 0; i < returnBuffer.Length; i++)
                    returnBuffer[i] = Convert.ToByte(m_internalBuffer.Dequeue());
                return returnBuffer;
            }
            finally
            {
                m_BufferMutex.ReleaseMutex();

            }
        }
        #endregion
        #region ReadUARTToInternalBuffer
        /// <summary>
        /// Run by the monitor thread: asks the driver how many bytes are waiting, reads that many,
        /// queues those read and returns the buffer. The mutex is held throughout, so ReadBinary's
        /// dequeue and ClearRQ do not run while bytes are being added.
        /// </summary>
        byte[] ReadUARTToInternalBuffer()
        {
            try
            {
                m_BufferMutex.WaitOne();
                int NumUARTBytes = BytesUsedUARTRQ();
                // An empty array tells EventMonitor not to signal or raise DataReceived.
                if (NumUARTBytes == 0)
                    return new byte[0];

                byte[] Buffer = new byte[NumUARTBytes];

                int NumBytes = 0;

                unsafe
                {
                    fixed (byte* p = Buffer)
                    {
                        ReadFile(m_hCom, p, NumUARTBytes, &NumBytes, 0);
                        // Only the bytes ReadFile read are queued.
                        for (int i = 0; i < NumBytes; i++)
                            m_internalBuffer.Enqueue(Buffer[i]);
                        return Buffer;
                    }
                }
            }
            finally
            {
                m_BufferMutex.ReleaseMutex();
            }
        }
        #endregion
        #region BytesUsedRQ
        /// <summary>
        /// Adds bytes still in the driver queue to those already moved into m_internalBuffer, so 5
        /// waiting in the driver and 12 queued gives 17.
        /// </summary>
        public int BytesUsedRQ()
        {
            if (m_hCom == IntPtr.Zero)
                return 0;

            return BytesUsedUARTRQ() + m_internalBuffer.Count;
        }
        #endregion
        #region Private Methods
        #region BytesUsedUARTRQ
        /// <summary>
        /// ClearCommError both clears any pending line error and reports cbInQue, the number of
        /// bytes waiting in the driver's receive queue.
        /// </summary>
        int BytesUsedUARTRQ()
        {
            if (m_hCom == IntPtr.Zero)
                return 0;

            uint lpErrors;
            COMSTAT comStat;
            bool Success = ClearCommError(m_hCom, out lpErrors, out comStat);
            if (!Success)
            {
                throw new ClearCommErrorException();
            }
            return (int)comStat.cbInQue;

        }
        #endregion
        #region ClearRQ
        /// <summary>
        /// Drops received data at both levels, the bytes already queued and those still in the
        /// driver, and RXABORT also ends any read in progress.
        /// </summary>
        public void ClearRQ()
        {
            if (m_hCom == IntPtr.Zero)
                throw new PortClosedException();
            try
            {
                // Holds the buffer mutex, as the monitor thread does while it fills the queue.
                m_BufferMutex.WaitOne();
                m_internalBuffer.Clear(); //this is just to keep it cleared up...
                bool Success = PurgeComm(m_hCom, ((uint)(PURGEMASK.RXABORT | PURGEMASK.RXCLEAR)));
                if (!Success)
                {
                    throw new PurgeCommException();
                }
            }
            finally
            {
                m_BufferMutex.ReleaseMutex();
            }
        }
        #endregion

        #endregion
        #region Close
        public void Close()
        {
            // A port whose Open failed has no monitor thread and nothing to close.
            if (m_EventMonitorThread == null)
                return;
            //cleanup the EventMonitor Thread:
            m_EndEventHandler.Set();
            // Join is skipped when Close runs on the monitor thread itself, since a thread cannot
            // wait for its own end.
            if (Thread.CurrentThread != m_EventMonitorThread)
            {
                // Waits up to 2000 ms for the monitor, which checks the end event every 100 ms and
                // closes the handle itself on exit.
                bool success = m_EventMonitorThread.Join(2000);
                if (!success)
                {
                    // Only a monitor that did not stop in time is aborted, and the handle is then
                    // closed here instead.
                    m_EventMonitorThread.Abort();
                    CloseHandle(m_hCom);
                    m_hCom = IntPtr.Zero;
                }
            }
        }
        #endregion
        #region EventMonitor
        /// <summary>
        /// Polls rather than waiting for comm events: every 100 ms it checks the end event and
        /// moves waiting bytes into m_internalBuffer, and it closes the handle when the loop ends.
        /// </summary>
        private void EventMonitor()
        {
            if (m_hCom == IntPtr.Zero)
                return;
            // WaitOne returns true once m_EndEventHandler is set, which ends the loop; otherwise
            // it times out after 100 ms and polls again.
            while (!m_EndEventHandler.WaitOne(100, true))
            {

                byte[] bytes;
                try
                {
                    bytes = ReadUARTToInternalBuffer();
                }
                catch (ClearCommErrorException)
                {
                    // The device is gone: the monitor ends and closes the handle below.
                    break;
                }
                if (bytes.Length > 0)
                {
                    // The event is set before the handlers are started, so a ReadBinary waiting
                    // for these bytes wakes regardless of them.
                    m_NewDataReceivedEvent.Set();
                    OnDataReceived();
                }
            }
            CloseHandle(m_hCom);
            m_hCom = IntPtr.Zero;

        }
        #endregion
        #region BaudRate
        /// <summary>
        /// While the port is open, the new rate goes to it at once, and a GetCommState or
        /// SetCommState failure closes the port and throws before the value is stored. While it is
        /// closed, the value is only kept for the next Open.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return (int)m_BaudRate;
            }
            set
            {
                if (m_hCom != IntPtr.Zero)
                {
                    DCB dcb = new DCB();
                    bool Success = GetCommState(m_hCom, ref dcb);
                    if (!Success)
                    {
                        CloseHandle(m_hCom);
                        m_hCom = IntPtr.Zero;
                        throw new GetCommStateException();
                    }

                    dcb.BaudRate = (uint)value;

                    Success = SetCommState(m_hCom, ref dcb);
                    if (!Success)
                    {
                        CloseHandle(m_hCom);
                        m_hCom = IntPtr.Zero;
                        throw new SetCommStateException();
                    }
                }
                m_BaudRate = (uint)value;
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Only signals the monitor to stop; the monitor then closes the handle, and nothing here
        /// waits for it.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_EndEventHandler.Set();
            }
        }
        #endregion

        #endregion
        #region Internal Structures
        /// <summary>
        /// Only the two receive-side purge flags that ClearRQ uses.
        /// </summary>
        [Flags]
        private enum PURGEMASK : uint
        {
            RXABORT = 0x0002,
            RXCLEAR = 0x0008
        }

        private struct OVERLAPPED
        {
            public int Internal;
            public int InternalHigh;
            public int Offset;
            public int OffsetHigh;
            public IntPtr hEvent;
        }

        /// <summary>
        /// Field order follows the Win32 COMMTIMEOUTS structure, since a C# struct is laid out
        /// sequentially for P/Invoke.
        /// </summary>
        private struct COMMTIMEOUTS
        {
            public int ReadIntervalTimeout;
            public int ReadTotalTimeoutMultiplier;
            public int ReadTotalTimeoutConstant;
            public int WriteTotalTimeoutMultiplier;
            public int WriteTotalTimeoutConstant;
        }

        /// <summary>
        /// Matches the native layout: a flags word whose bits the constants name, then the input
        /// and output queue byte counts.
        /// </summary>
        private struct COMSTAT
        {
            public const uint fCtsHold = 0x1;
            public const uint fDsrHold = 0x2;
            public const uint fRlsdHold = 0x4;
            public const uint fXoffHold = 0x8;
            public const uint fXoffSent = 0x10;
            public const uint fEof = 0x20;
            public const uint fTxim = 0x40;

            public uint Flags;
            /// <summary>
            /// The value BytesUsedUARTRQ reports as bytes waiting in the driver.
            /// </summary>
            public uint cbInQue;
            public uint cbOutQue;
        }

        /// <summary>
        /// Fields up to wReserved1 mirror the native DCB passed to GetCommState and SetCommState;
        /// the uint fields after it are extra members in which Open gathers flag values before
        /// packing them into Flags.
        /// </summary>
        private struct DCB
        {
            public int DCBlength;
            public uint BaudRate;
            /// <summary>
            /// Bit 0 fBinary, 1 fParity, 2 fOutxCtsFlow, 3 fOutxDsrFlow, 4 to 5 fDtrControl, 6
            /// fDsrSensitivity, 7 fTXContinueOnXoff, 8 fOutX, 9 fInX, 10 fErrorChar, 11 fNull, 12
            /// to 13 fRtsControl and 14 fAbortOnError, following the packing in Open.
            /// </summary>
            public uint Flags;
            public UInt16 wReserved;
            public UInt16 XonLim;
            public UInt16 XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public sbyte XonChar;
            public sbyte XoffChar;
            public sbyte ErrorChar;
            public sbyte EofChar;
            public sbyte EvtChar;
            public UInt16 wReserved1;
            public uint fBinary;
            public uint fParity;
            public uint fOutxCtsFlow;
            public uint fOutxDsrFlow;
            public uint fDtrControl;
            public uint fDsrSensitivity;
            public uint fTXContinueOnXoff;
            public uint fOutX;
            public uint fInX;
            public uint fErrorChar;
            public uint fNull;
            public uint fRtsControl;
            public uint fAbortOnError;
        }

        #endregion
        #region DLL Functions
        [DllImport("kernel32", SetLastError = true)]
        unsafe static extern
            IntPtr CreateFile(
            string FileName,
            uint DesiredAccess,
            uint ShareMode,
            uint SecurityAttributes,
            uint CreationDisposition,
            uint FlagsAndAttributes,
            int hTemplateFile
            );

        /// <summary>
        /// Overlapped is passed as 0, so each call is synchronous.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        unsafe static extern
            bool ReadFile(
            IntPtr hFile,
            void* pBuffer,
            int NumberOfBytesToRead,
            int* pNumberOfBytesRead,
            int Overlapped
            );

        [DllImport("kernel32", SetLastError = true)]
        unsafe static extern
            int WriteFile(
            IntPtr hFile,
            void* lpBuffer,
            int nBytesToWrite,
            out int nBytesWritten,
            int overlapped
            );

        [DllImport("kernel32", SetLastError = true)]
        static extern bool CloseHandle(
            IntPtr hObject
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommTimeouts(
            IntPtr hFile,
            ref COMMTIMEOUTS lpCommTimeouts
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetupComm(
            IntPtr hFile,
            uint dwInQueue,
            uint dwOutQueue
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetCommState(
            IntPtr hFile,
            ref DCB lpDCB
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommState(
            IntPtr hFile,
            [In] ref DCB lpDCB
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool EscapeCommFunction(
            IntPtr hFile,
            uint dwFunc
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateEvent(
            IntPtr eventAttributes,
            bool manualReset,
            bool initialState,
            string name);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool ClearCommError(
            IntPtr hFile,
            out uint lpErrors,
            out COMSTAT lpStat
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool SetCommMask(
            IntPtr hFile,
            uint dwEvtMask
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool WaitCommEvent(
            IntPtr hFile,
            out uint lpEvtMask,
            IntPtr lpOverlapped
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool PurgeComm(
            IntPtr hFile,
            uint dwFlags
            );

        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint OPEN_EXISTING = 3;
        const uint FILE_FLAG_OVERLAPPED = 0x40000000;

        const uint SETRTS = 3;
        const uint CLRRTS = 4;
        const uint SETDTR = 5;
        const uint CLRDTR = 6;
        const uint CLRBREAK = 9;

        /// <summary>
        /// Cast to IntPtr before the comparison in Open, giving the all-ones handle value that
        /// CreateFile returns on failure.
        /// </summary>
        const int INVALID_HANDLE_VALUE = -1;

        #endregion
    }
}
