// Stand-in for the MFToolkit NTP client: a small SNTP client (RFC 4330) asking the server named in NTP_SERVER.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MFToolkit.Net.Ntp
{
	public class NtpClient
	{
		private const int TimeoutMilliseconds = 2000;
		private const ulong TicksPerSecond = 10000000UL;

		// The server's time as local time; new DateTime(0) when NTP_SERVER is unset or no valid answer comes in time.
		public static DateTime GetNetworkTime()
		{
			string server = Environment.GetEnvironmentVariable("NTP_SERVER");
			Uri uri;
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate("ntp://" + server.Trim(), UriKind.Absolute, out uri))
			{
				return new DateTime(0);
			}
			try
			{
				DateTime deadline = DateTime.UtcNow.AddMilliseconds(TimeoutMilliseconds);
				Task<IPAddress[]> lookup = Dns.GetHostAddressesAsync(uri.DnsSafeHost);
				if (!lookup.Wait(TimeoutMilliseconds) || lookup.Result.Length == 0)
				{
					return new DateTime(0);
				}
				IPAddress address = Array.Find(lookup.Result, a => a.AddressFamily == AddressFamily.InterNetwork) ?? lookup.Result[0];
				IPEndPoint endPoint = new IPEndPoint(address, uri.Port > 0 ? uri.Port : 123);
				using (Socket socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
				{
					socket.Connect(endPoint);
					byte[] request = new byte[48];
					request[0] = 0x1B;
					byte[] sent = ToTimestamp(DateTime.UtcNow);
					Array.Copy(sent, 0, request, 40, 8);
					socket.Send(request);
					byte[] answer = new byte[512];
					while (true)
					{
						int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
						if (left <= 0)
						{
							return new DateTime(0);
						}
						socket.ReceiveTimeout = left;
						int length = socket.Receive(answer);
						if (IsValidAnswer(answer, length, sent))
						{
							return FromTimestamp(answer, 40).ToLocalTime();
						}
					}
				}
			}
			catch (Exception)
			{
				return new DateTime(0);
			}
		}

		// Mode server, a synchronized stratum, our transmit time echoed as originate time, a transmit time set.
		private static bool IsValidAnswer(byte[] answer, int length, byte[] sent)
		{
			if (length < 48 || (answer[0] & 0x07) != 4 || (answer[0] >> 6) == 3 || answer[1] == 0 || answer[1] > 15)
			{
				return false;
			}
			for (int i = 0; i < 8; i++)
			{
				if (answer[24 + i] != sent[i])
				{
					return false;
				}
			}
			return BitConverter.ToUInt64(answer, 40) != 0;
		}

		// NTP era 0 starts 1900-01-01; timestamps with the top bit clear are era 1, from 2036-02-07 06:28:16.
		private static DateTime FromTimestamp(byte[] data, int offset)
		{
			ulong seconds = ReadUInt32(data, offset);
			ulong fraction = ReadUInt32(data, offset + 4);
			DateTime epoch = (seconds & 0x80000000UL) != 0 ? new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc) : new DateTime(2036, 2, 7, 6, 28, 16, DateTimeKind.Utc);
			return epoch.AddTicks((long)(seconds * TicksPerSecond + (fraction * TicksPerSecond >> 32)));
		}

		private static byte[] ToTimestamp(DateTime utc)
		{
			ulong ticks = (ulong)(utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
			ulong seconds = ticks / TicksPerSecond & 0xFFFFFFFFUL;
			ulong fraction = (ticks % TicksPerSecond << 32) / TicksPerSecond;
			byte[] data = new byte[8];
			WriteUInt32(data, 0, seconds);
			WriteUInt32(data, 4, fraction);
			return data;
		}

		private static ulong ReadUInt32(byte[] data, int offset)
		{
			return (ulong)data[offset] << 24 | (ulong)data[offset + 1] << 16 | (ulong)data[offset + 2] << 8 | data[offset + 3];
		}

		private static void WriteUInt32(byte[] data, int offset, ulong value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}
	}
}
