using System;
using System.Net;
using System.Net.Sockets;

public class NetworkTime
{
  const string ntpServer = "time.windows.com";

  public static DateTime GetTime()
  {
    // NTP message size - 48 bytes (RFC 2030)
    byte[] ntpData = new byte[48];

    //Setting the Leap Indicator, Version Number and Mode values
    ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

    // Only the first resolved address is used; the socket takes its address family.
    IPAddress[] addresses = Dns.GetHostEntry(ntpServer).AddressList;

    //The UDP port number assigned to NTP is 123
    IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
    //NTP uses UDP

    Socket socket = new Socket(ipEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
    socket.Connect(ipEndPoint);

    //Stops code hang if NTP is blocked
    socket.ReceiveTimeout = 3000;

    socket.Send(ntpData);
    // Overwrites ntpData in place with the reply. It throws if nothing arrives within 3 seconds; the
    // socket is closed either way.
    try
    {
      socket.Receive(ntpData);
    }
    finally
    {
      socket.Close();
    }

    //Offset to get to the "Transmit Timestamp" field (time at which the reply 
    //departed the server for the client, in 64-bit timestamp format."
    const byte serverReplyTime = 40;

    // BitConverter reads host order; the swap below turns NTP's big-endian fields into values on a
    // little-endian host.
    ulong integerParts = BitConverter.ToUInt32(ntpData, serverReplyTime);
    ulong fractionParts = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

    //Get the seconds part
    integerParts = SwapEndianness(integerParts);

    //Get the seconds fraction
    fractionParts = SwapEndianness(fractionParts);


    //Do the converted
    var milliseconds = integerParts*1000 + (fractionParts*1000)/0x100000000L;

    //**UTC** time
    var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

    // Returned in device local time, not UTC.
    return networkDateTime.ToLocalTime();
  }

  /// <summary>
  /// Reverses the four low bytes, so 0x11223344 becomes 0x44332211.
  /// </summary>
  static uint SwapEndianness(ulong x)
  {
    return (uint) (((x & 0x000000ff) << 24) +
      ((x & 0x0000ff00) << 8) +
      ((x & 0x00ff0000) >> 8) +
      ((x & 0xff000000) >> 24));
  }
}
