/*
 * Result model for one device: its code, a file listing, and one outcome entry per file action
 * carrying a RecordId like the request details. Strings start empty, lists empty and Success
 * false.
 */
using BriveVel;
namespace BriveVel.DNC
{
	/// <summary>
	/// 二次开发需要实现的协议数据返回模型
	/// </summary>
	public class DNCResponseData
	{
		public string DeviceCode { get; set; } = $"";
		public List<DeviceFileInfo> FileListDetals { get; set; } = new List<DeviceFileInfo>();
		public List<DNCResponseDataDetail> FileActionDetails { get; set; } = new List<DNCResponseDataDetail>();
	}
	public class DNCResponseDataDetail
	{
		public string RecordId { get; set; } = $"";
		private bool _success = false;
		public bool Success { get => _success; set => _success = value; }
		public string Msg { get; set; } = $"";
		public string Timestamp { get; set; } = $"";
	}
}
