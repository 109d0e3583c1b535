namespace Commons.EZSocket.EZSocketdef
{
    public class EZSocketNcDef
    {
        #region 不需转换的byte[]指令
        /// <summary>
        /// 定义：IP TCP请求,向控制器0X101 TCP连接发送请求
        /// </summary>
        private const ulong TcpRequest = 0x101;

        /// <summary>
        /// 定义：没有返回,
        /// </summary>
        private const long NoReturn = 0x0;

        /// <summary>
        /// 定义：11001 获得请求指定的D区数据的内存长度(所有数据项的总长度)
        /// </summary>
        private const long ReqGetLen = 11001;

        /// <summary>
        /// 定义：11002 按请求长度读写数据
        /// </summary>
        private const long ReadWriteByLen = 11002;

        /// <summary>
        /// 定义：11003 获得PMC的地址
        /// </summary>
        private const long GetPMCAddr = 11003;

        /// <summary>
        /// 定义：11004 PMC应答
        /// </summary>
        private const long PMCReply = 11004;

        /// <summary>
        /// 定义：11005 写PMC_PMC中的数值或内存区内的数值
        /// </summary>
        private const long WritePMC = 11005;

        /// <summary>
        /// 定义：11006 值从指定的计数器开始读
        /// </summary>
        private const long ReadFromTimer = 11006;

        /// <summary>
        /// 定义：11007
        /// </summary>
        private const long Timer0X71007 = 11007;

        /// <summary>
        /// 定义：11008 多个指定计算器的值
        /// </summary>
        private const long SomeTimer0X11008 = 11008;

        /// <summary>
        /// 定义：11009 指定地址的值写入到指定的计算器中
        /// </summary>
        private const long NumToTimer0X11009 = 11009;

        /// <summary>
        /// 定义：11010 从指定地址开始写计算器中的值
        /// </summary>
        private const long WriteToTimer0X11010 = 11010;

        /// <summary>
        /// 定义：11011 通过内存ID读取数据
        /// </summary>
        private const long ReadByMemoryID = 11011;

        /// <summary>
        /// 定义：11012 通过内存ID和地址写内存区数据
        /// </summary>
        private const long WriteMemoryAddrData = 11012;

        /// <summary>
        /// 定义：11013 通过内存ID写内存区数据
        /// </summary>
        private const long WriteMemoryData = 11013;

        /// <summary>
        /// 定义：11014 访问自动化引擎
        /// </summary>
        private const long VisitAuto = 11014;

        /// <summary>
        /// 定义：11015 通过GTB获取C_PMC数据
        /// </summary>
        private const long GetPMCbyGTB = 11015;

        /// <summary>
        /// 定义：11016 通过NC内MarcoID 读取NC的R寄存器
        /// </summary>
        private const long ReadRbyMacro = 11016;

        /// <summary>
        /// 定义：11017 通过NC内MarcoID 写入NC的R寄存器
        /// </summary>
        private const long WriteRbyMacro = 11017;

        /// <summary>
        /// 定义：11018 使用TCP连接断开时清除控制器资源的功能
        /// </summary>
        private const long ClearByTcp = 11018;

        /// <summary>
        /// 定义：11032 请求得到 NC系统上时标识符
        /// </summary>
        private const long CurrTime = 11032;

        /// <summary>
        /// 定义：11050 检测控制器是否处于正在通电中的状态
        /// </summary>
        private const long CheckPower = 11050;
        #endregion
        #region 需转换的byte[]指令
        /// <summary>
        /// 定义：0X01 初始化处理
        /// </summary>
        private const long Request = 0x1;

        /// <summary>
        /// 定义：0X00 NC开始处理
        /// </summary>
        private const long NCStart = 0x0;


        /// <summary>
        /// 定义：0X00 初始化处理
        /// </summary>
        private const long InitialProcess = 0x0;

        /// <summary>
        /// 定义：处理步骤1
        /// </summary>
        private const long ProcessStep1 = 1;

        /// <summary>
        /// 定义：处理步骤2
        /// </summary>
        private const long ProcessStep2 = 2;

        /// <summary>
        /// 定义：处理步骤3
        /// </summary>
        private const long ProcessStep3 = 3;

        /// <summary>
        /// 定义：处理步骤4
        /// </summary>
        private const long ProcessStep4 = 4;

        /// <summary>
        /// 定义：处理步骤5
        /// </summary>
        private const long ProcessStep5 = 5;

        /// <summary>
        /// 定义：处理步骤6
        /// </summary>
        private const long ProcessStep6 = 6;

        /// <summary>
        /// 定义：处理步骤7
        /// </summary>
        private const long ProcessStep7 = 7;

        /// <summary>
        /// 定义：处理步骤8
        /// </summary>
        private const long ProcessStep8 = 8;

        /// <summary>
        /// 定义：处理步骤9
        /// </summary>
        private const long ProcessStep9 = 9;

        /// <summary>
        /// 定义：0XFF 处理结束
        /// </summary>
        private const long ProcessEnd = 0xFF;

        /// <summary>
        /// 定义：0X00主轴超调检测动作
        /// </summary>
        private const long SpindleOvershootDetection = 0x0;

        /// <summary>
        /// 定义：0X0A在循环启动时或者在主轴电机输出指令时,开始主轴超调检测用定时器
        /// </summary>
        private const long SpindleOvershootDetection0X0A = 0xA;

        /// <summary>
        /// 定义：0X14 时间窗打开/关闭时,复位主轴超调检测用定时器
        /// </summary>
        private const long SpindleOvershootDetection0X14 = 0x14;

        /// <summary>
        /// 定义：0X1E 停止定时器处理
        /// </summary>
        private const long SpindleOvershootDetection0X1E = 0x1E;

        /// <summary>
        /// 定义：0X01 表示超调检测用时间窗有效
        /// </summary>
        private const long OvershootEffective = 1;

        /// <summary>
        /// 定义：0x00 于循环启动/M指令结束/MQ指令结束时,处理都结束
        /// </summary>
        private const long W0X00 = 0x0;

        /// <summary>
        /// 定义：0X01于循环启动/M指令结束/MQ指令结束时,处理要进行
        /// </summary>
        private const long W0X01 = 0x1;

        /// <summary>
        /// 定义：0x02 于主轴电机输出指令中,处理要进行
        /// </summary>
        private const long W0X02 = 0x2;

        /// <summary>
        /// 定义：0X03 于主轴电机输出指令中,处理都结束
        /// </summary>
        private const long W0X03 = 0x3;

        /// <summary>
        /// 定义：高优先度起动检测
        /// </summary>
        private const long HighPriorityDetection = 0x4;
        #endregion

        /// <summary>
        /// 结果：无效
        /// </summary>
        private const long Invalidate = 0;
        /// <summary>
        /// 结果：有效
        /// </summary>
        private const long Effective = 1;

        /// <summary>
        /// 异常值代码：无异常
        /// </summary>
        private const long NoException = 0;
        /// <summary>
        /// 异常值代码：参数错误
        /// </summary>
        private const long ParamError = 1;
        /// <summary>
        /// 异常值代码：TCP/IP窗口上限
        /// </summary>
        private const long Tcpip = 2;
        /// <summary>
        /// 异常值代码：用户下限
        /// </summary>
        private const long UserLower = 3;

        #region 处理通知标识符
        /// <summary>
        /// 处理通知标识符：没有
        /// </summary>
        private const long NoneFlag = 0;

        /// <summary>
        /// 处理通知标识符：顺序号
        /// </summary>
        private const long SequenceNumberFlag = 1;

        /// <summary>
        /// 处理通知标识符：进给速度效果
        /// </summary>
        private const long FeedRateEffect = 2;

        /// <summary>
        /// 处理通知标识符：高速计时器首键
        /// </summary>
        private const long HighSpeedTimer = 4;

        /// <summary>
        /// 处理通知标识符：切屑
        /// </summary>
        private const long Chips = 8;
        #endregion
        #region 不需转换
        /// <summary>
        /// 铣床：系统1
        /// </summary>
        private const long System1 = 0;

        /// <summary>
        /// 铣床、车床、激光加工预备：系统2
        /// </summary>
        private const long System2 = 1;
        #endregion
        #region 定义类型
        /// <summary>
        /// 进给速度效果:移动指令
        /// </summary>
        private const long MoveCommandDef = 0;

        /// <summary>
        /// 进给速度效果:Z轴速度
        /// </summary>
        private const long ZAxisSpeed = 1;

        /// <summary>
        /// 进度速度效果:BLOCK开始
        /// </summary>
        private const long BlockStart = 2;

        /// <summary>
        /// 进度速度效果:BLOCK终了
        /// </summary>
        private const long BlockEndDef = 3;
        #endregion

        /// <summary>
        /// G00指令实绩
        /// </summary>
        private const long G00 = 1;

        /// <summary>
        /// 辅助功能M代码
        /// </summary>
        private const long M_M02 = 2;

        /// <summary>
        /// 辅助功能M代码
        /// </summary>
        private const long M_M30 = 3;
        #region 不需转换
        /// <summary>
        /// Unlike its neighbours this constant has no summary comment. It equals
        /// HighPriorityDetection and is one below the ProcessStep5 value, but nothing in this file
        /// ties those values to it. A caller that sizes an array with ArraySize has to cast the
        /// long to int.
        /// </summary>
        private const long ArraySize = 4;

        #endregion
        /// <summary>
        /// 变量：电源通电中
        /// </summary>
        private const long AvariablePower = 2;
        /// <summary>
        /// 未知
        /// </summary>
        private const long Unknown = 1;
        /// <summary>
        /// 定义：电源通电el中
        /// </summary>
        private const long ElPower = 0;

        /// <summary>
        /// 数据代码：17
        /// </summary>
        private const long DataCode17 = 17;

        /// <summary>
        /// 数据代码：2
        /// </summary>
        private const long DataCode2 = 2;

        /// <summary>
        /// 数据代码：3
        /// </summary>
        private const long DataCode3 = 3;

        /// <summary>
        /// 数据代码：5
        /// </summary>
        private const long DataCode5 = 5;

        /// <summary>
        /// 数据代码：8
        /// </summary>
        private const long DataCode8 = 8;

        /// <summary>
        /// 数据缓冲区大小
        /// </summary>
        internal const long DataBufferSize = 16384;
        #region 不需转换
        /// <summary>
        /// 定义：进度速度效果"Block处理数"
        /// </summary>
        private const long BlockProcessCount = 1;

        /// <summary>
        /// 定义：进度速度效果"Block终了"
        /// </summary>
        private const long BlockEnd = 2;
        #endregion
    }
}
