using SqlSugar;
using System;

namespace BriveVel.Entities
{
	/// <summary>
	/// 授权记录表
	/// </summary>
	public class TP_DevAuthorization
	{
		/// <summary>
		/// 自增Id
		/// </summary>
		[SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
		public int Id { get; set; }

		/// <summary>
		/// 设备Id
		/// </summary>
		public string DeviceId { get; set; } = null!;

		/// <summary>
		/// 产品编号
		/// </summary>
		public string? ProductNo { get; set; } = null!;

		/// <summary>
		/// 产品类型(1:基础版本 2:基础+扩展)
		/// </summary>
		public int ProductType { get; set; }

		/// <summary>
		/// 产品名称
		/// </summary>
		public string ProductName { get; set; } = null!;

		/// <summary>
		/// 购买点数
		/// </summary>
		public int? PurchasePoints { get; set; }

		/// <summary>
		/// 调整点数
		/// </summary>
		public int? AdjustPoints { get; set; }

		/// <summary>
		/// 授权点数(sum(消耗点数))
		/// </summary>
		public int? AuthPoints { get; set; }

		/// <summary>
		/// 授权有效期开始时间(消耗点数的进行中的订单开始之间)
		/// </summary>
		public DateTime? AuthorizationValidityBeginTime { get; set; }

		/// <summary>
		/// 授权有效期截至时间(消耗点数的进行中的订单截至时间)
		/// </summary>
		public DateTime? AuthorizationValidityEndTime { get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>
		public int? IsEnabled { get; set; }

		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime CreateTime { get; set; }

		/// <summary>
		/// 更新日期
		/// </summary>
		public DateTime? UpdateTime { get; set; }
	}
}
