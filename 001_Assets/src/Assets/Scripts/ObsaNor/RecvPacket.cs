/*
 * Buffers for socket traffic: the receive side reads its fixed 1600-byte array through a UTF-8
 * BinaryReader, and the send side holds an array with offset and size.
 */
using System.Net.Sockets;
using System.IO;

public class RecvPacket
{
	public Socket					m_kSocket;
	public int						m_iRecvBytes;
	public byte[]					m_pbyData;
	public short					m_nPacketSize;
	public BinaryReader				m_kReader;

	public RecvPacket()
	{
		m_pbyData = new byte[1600];
		m_nPacketSize = 0;
		// The MemoryStream shares m_pbyData without copying it, so bytes placed in the array are
		// what the reader sees, and it cannot grow past 1600 bytes.
		m_kReader = new BinaryReader(new MemoryStream(m_pbyData), System.Text.Encoding.UTF8);
	}
}

public class SendPacket
{
	public int						m_iOffset;
	public int						m_iSize;
	public byte[]					m_pbyData;

	public SendPacket()
	{
	}
}
