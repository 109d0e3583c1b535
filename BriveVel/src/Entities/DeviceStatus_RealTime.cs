using SqlSugar;
using System;

namespace BriveVel.Entities
{
    /// <summary>
    /// Latest live readings for one device. Status 0 is stopped, 1 running, 2 fault, 3 network
    /// interrupted and 4 system not started, and it is kept as a short, so new codes must fit that
    /// type. Every reading except Status, ProductCount and the three timestamps is nullable,
    /// because a controller may not report a given value; treat null as not reported, not as zero.
    /// Each cumulative duration is split into hour, minute and second fields, with hours in an int
    /// and minutes and seconds in shorts. To get total seconds, use hours times 3600 plus minutes
    /// times 60 plus seconds; for example, 12 h 5 min 30 s gives 43530 s. Do this sum in a wide
    /// type, because a large hour count times 3600 overflows an int. The Minite spelling is part of
    /// the column names, so renaming these properties changes the mapping. ProductCount here is the
    /// count for the current day, unlike the cumulative count in DeviceStatus.
    /// </summary>
    public  class DeviceStatus_RealTime
    {
        /// <summary>
        /// An identity key set by the database; leave it unset on insert.
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Desc:机床ID
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int DeviceId { get; set; }

        /// <summary>
        /// Desc:机床当前状态：0-停止 1-运行 2-故障 3-网络中断  4-系统未启动
        /// Default:
        /// Nullable:False
        /// </summary>           
        public short Status { get; set; }

        /// <summary>
        /// Desc:当日零件件数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int ProductCount { get; set; }

        /// <summary>
        /// Desc:当前正在执行的加工NC文件名
        /// Default:
        /// Nullable:False
        /// </summary>           
        public string? CurrentNCFile { get; set; }

        /// <summary>
        /// Desc:机床当前X轴相对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? RelativeCoordinate_X { get; set; }

        /// <summary>
        /// Desc:机床当前Y轴相对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? RelativeCoordinate_Y { get; set; }

        /// <summary>
        /// Desc:机床当前Z轴相对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? RelativeCoordinate_Z { get; set; }

        /// <summary>
        /// Desc:机床当前X轴绝对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? AbsoluteCoordinate_X { get; set; }

        /// <summary>
        /// Desc:机床当前Y轴绝对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? AbsoluteCoordinate_Y { get; set; }

        /// <summary>
        /// Desc:机床当前Z轴绝对位置坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? AbsoluteCoordinate_Z { get; set; }

        /// <summary>
        /// Desc:机床当前X轴机械坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? MachineCoordinate_X { get; set; }

        /// <summary>
        /// Desc:机床当前Y轴机械坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? MachineCoordinate_Y { get; set; }

        /// <summary>
        /// Desc:机床当前Z轴机械坐标
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? MachineCoordinate_Z { get; set; }

        /// <summary>
        /// Desc:机床累计上电时间-小时部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public int? PowerOnDuration_Hour { get; set; }

        /// <summary>
        /// Desc:机床累计上电时间-分钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? PowerOnDuration_Minite { get; set; }

        /// <summary>
        /// Desc:机床累计上电时间-秒钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? PowerOnDuration_Second { get; set; }

        /// <summary>
        /// Desc:机床累计切削时间-小时部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public int? CuttingDuration_Hour { get; set; }

        /// <summary>
        /// Desc:机床累计切削时间-分钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? CuttingDuration_Minite { get; set; }

        /// <summary>
        /// Desc:机床累计切削时间-秒钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? CuttingDuration_Second { get; set; }

        /// <summary>
        /// Desc:机床累计运行时间-小时部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public int? RunDuration_Hour { get; set; }

        /// <summary>
        /// Desc:机床累计运行时间-分钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? RunDuration_Minite { get; set; }

        /// <summary>
        /// Desc:机床累计运行时间-秒钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? RunDuration_Second { get; set; }

        /// <summary>
        /// Desc:上一产品生产周期-小时部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public int? CycleDuration_Hour { get; set; }

        /// <summary>
        /// Desc:上一产品生产周期-分钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? CycleDuration_Minite { get; set; }

        /// <summary>
        /// Desc:上一产品生产周期-秒钟部分
        /// Default:
        /// Nullable:True
        /// </summary>           
        public short? CycleDuration_Second { get; set; }

        /// <summary>
        /// Desc:主轴负载
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? Load_S1 { get; set; }

        /// <summary>
        /// Desc:X轴负载
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? Load_X { get; set; }

        /// <summary>
        /// Desc:Y轴负载
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? Load_Y { get; set; }

        /// <summary>
        /// Desc:Z轴负载
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? Load_Z { get; set; }

        /// <summary>
        /// Desc:主轴转速
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? SpindleSpeed { get; set; }

        /// <summary>
        /// Desc:主轴倍率
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? SpindleOverride { get; set; }

        /// <summary>
        /// Desc:主轴进给速度
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? Feed { get; set; }

        /// <summary>
        /// Desc:快速进给速度
        /// Default:
        /// Nullable:True
        /// </summary>           
        public double? RapidFeed { get; set; }

        /// <summary>
        /// Desc:采集时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime Ac_Time { get; set; }

        /// <summary>
        /// Desc:记录创建时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Desc:数据修改时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime UpdateTime { get; set; }
    }
}
