/*
 * Carries one file-transfer request for a device. It holds connection settings (address, port,
 * credentials, protocol), the device's identity and NC card controller number, and a list of
 * per-file entries. Every string starts empty and the list starts as an empty instance, so a newly
 * built request holds no nulls until a caller assigns one.
 */
using BriveVel;
namespace BriveVel.DNC
{
	public class DNCRequestData
	{
		public string IPAddress { get; set; } = $"";
		private int _port = 0;
		public int Port { get => _port; set => _port = value; }
		public string UserName { get; set; } = $"";
		public string Password { get; set; } = $"";
		public string ProtocolType { get; set; } = $"";
		public string FilePath { get; set; } = $"";
		public string DeviceCode { get; set; } = $"";
		public string DeviceType { get; set; } = $"";
		private int _ncCardNumber = 0;
		/// <summary>
		/// NC卡控制器号
		/// </summary>
		public int NCCardNumber { get => _ncCardNumber; set => _ncCardNumber = value; }
		public List<DNCRequestDataDetails> Details { get; set; } = new List<DNCRequestDataDetails>();
	}
	public class DNCRequestDataDetails
	{
		public string RecordId { get; set; } = $"";
		public string LocalPath { get; set; } = $"";
		public string NCFileName { get; set; } = $"";
		/// <summary>
		/// Defaults to true, so a detail that never sets it is treated as overwriting.
		/// </summary>
		public bool Overwrite { get; set; } = true;
		public string TimeStamp { get; set; } = $"";
	}
}
