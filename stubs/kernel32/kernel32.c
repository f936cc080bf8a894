/*
 * Stand-in for the part of the Win32 kernel32 library that src/SerialPort.cs calls, written over
 * POSIX for Linux, where Mono loads it as libkernel32.so from the directory of the calling
 * assembly. Each function takes the arguments as SerialPort.cs declares them: handles are
 * pointer-sized file descriptors, and each BOOL result is a 32-bit int.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

#define RXCLEAR 0x0008
#define SETRTS 3
#define CLRRTS 4
#define SETDTR 5
#define CLRDTR 6
#define SETBREAK 8
#define CLRBREAK 9

/* The head of the DCB structure as SerialPort.cs lays it out: BaudRate is the uint at offset 4. */
typedef struct { int32_t DCBlength; uint32_t BaudRate; } DCB;

/* The COMSTAT structure: cbInQue is the uint at offset 4. */
typedef struct { uint32_t Flags; uint32_t cbInQue; uint32_t cbOutQue; } COMSTAT;

static const struct { uint32_t baud; speed_t speed; } speeds[] = {
	{ 1200, B1200 }, { 2400, B2400 }, { 4800, B4800 }, { 9600, B9600 }, { 19200, B19200 },
	{ 38400, B38400 }, { 57600, B57600 }, { 115200, B115200 }
};
#define NSPEEDS (sizeof(speeds) / sizeof(speeds[0]))

/* Opens the path after the \\.\ prefix that SerialPort puts before the port name. */
intptr_t CreateFile(const char *FileName, uint32_t DesiredAccess, uint32_t ShareMode,
	uint32_t SecurityAttributes, uint32_t CreationDisposition, uint32_t FlagsAndAttributes,
	int32_t hTemplateFile)
{
	if (strncmp(FileName, "\\\\.\\", 4) == 0)
		FileName += 4;
	int fd = open(FileName, O_RDWR | O_NOCTTY);
	if (fd == 0) {
		/* SerialPort takes handle 0 for a closed port. */
		fd = dup(0);
		close(0);
	}
	return fd < 0 ? -1 : fd;
}

/* Blocks until the count asked for has been read, as all-zero COMMTIMEOUTS ask. */
int ReadFile(intptr_t hFile, void *pBuffer, int NumberOfBytesToRead, int *pNumberOfBytesRead,
	int Overlapped)
{
	int done = 0;
	while (done < NumberOfBytesToRead) {
		ssize_t n = read((int)hFile, (char *)pBuffer + done, NumberOfBytesToRead - done);
		if (n < 0 && errno == EINTR)
			continue;
		if (n <= 0)
			break;
		done += n;
	}
	if (pNumberOfBytesRead)
		*pNumberOfBytesRead = done;
	return done == NumberOfBytesToRead;
}

int WriteFile(intptr_t hFile, const void *lpBuffer, int nBytesToWrite, int *nBytesWritten,
	int overlapped)
{
	int done = 0;
	while (done < nBytesToWrite) {
		ssize_t n = write((int)hFile, (const char *)lpBuffer + done, nBytesToWrite - done);
		if (n < 0 && errno == EINTR)
			continue;
		if (n <= 0)
			break;
		done += n;
	}
	*nBytesWritten = done;
	return done == nBytesToWrite;
}

int CloseHandle(intptr_t hObject)
{
	return close((int)hObject) == 0;
}

/* Read timeouts: read blocks until the count asked for is there, as all-zero timeouts mean. */
int SetCommTimeouts(intptr_t hFile, void *lpCommTimeouts)
{
	return 1;
}

/* The kernel sizes the queues of a tty itself. */
int SetupComm(intptr_t hFile, uint32_t dwInQueue, uint32_t dwOutQueue)
{
	return 1;
}

int GetCommState(intptr_t hFile, DCB *lpDCB)
{
	struct termios tio;
	if (tcgetattr((int)hFile, &tio) != 0)
		return 0;
	speed_t speed = cfgetospeed(&tio);
	lpDCB->BaudRate = 0;
	for (unsigned i = 0; i < NSPEEDS; i++)
		if (speeds[i].speed == speed)
			lpDCB->BaudRate = speeds[i].baud;
	return 1;
}

/* Puts the line in raw 8N1 at DCB.BaudRate. */
int SetCommState(intptr_t hFile, const DCB *lpDCB)
{
	struct termios tio;
	unsigned i;
	for (i = 0; i < NSPEEDS && speeds[i].baud != lpDCB->BaudRate; i++)
		;
	if (i == NSPEEDS || tcgetattr((int)hFile, &tio) != 0)
		return 0;
	cfmakeraw(&tio);
	tio.c_cflag &= ~(CSTOPB | PARENB);
	tio.c_cflag |= CS8 | CLOCAL | CREAD;
	tio.c_cc[VMIN] = 1;
	tio.c_cc[VTIME] = 0;
	cfsetispeed(&tio, speeds[i].speed);
	cfsetospeed(&tio, speeds[i].speed);
	return tcsetattr((int)hFile, TCSANOW, &tio) == 0;
}

/* Sets or clears DTR, RTS and break; a pty has no modem lines, so those report failure there. */
int EscapeCommFunction(intptr_t hFile, uint32_t dwFunc)
{
	int fd = (int)hFile;
	int bits = (dwFunc == SETRTS || dwFunc == CLRRTS) ? TIOCM_RTS : TIOCM_DTR;
	switch (dwFunc) {
	case SETRTS:
	case SETDTR:
		return ioctl(fd, TIOCMBIS, &bits) == 0;
	case CLRRTS:
	case CLRDTR:
		return ioctl(fd, TIOCMBIC, &bits) == 0;
	case SETBREAK:
		return ioctl(fd, TIOCSBRK) == 0;
	case CLRBREAK:
		return ioctl(fd, TIOCCBRK) == 0;
	}
	return 0;
}

/* Reports the bytes waiting in the input queue, and no errors. */
int ClearCommError(intptr_t hFile, uint32_t *lpErrors, COMSTAT *lpStat)
{
	int waiting = 0;
	if (ioctl((int)hFile, FIONREAD, &waiting) != 0)
		return 0;
	*lpErrors = 0;
	lpStat->Flags = 0;
	lpStat->cbInQue = (uint32_t)waiting;
	lpStat->cbOutQue = 0;
	return 1;
}

int PurgeComm(intptr_t hFile, uint32_t dwFlags)
{
	if (dwFlags & RXCLEAR)
		return tcflush((int)hFile, TCIFLUSH) == 0;
	return 1;
}
