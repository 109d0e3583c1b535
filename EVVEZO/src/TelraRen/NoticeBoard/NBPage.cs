/*
 * Builds a dashboard page that shows device statistics in a gauge, a pie chart, a bar chart and
 * two line charts, all drawn from one list of DeviceStatusModel records. Init loads the list once
 * through IDeviceStatusService and then subscribes FreshStatistics to
 * AcquisitionDataUtil.FreshEvent, so each later event reloads the list and redraws the five
 * controls; Final removes that subscription. FreshStatistics moves itself onto the UI thread when
 * needed, stores the records in statisticsLists, and only then calls the chart builders, which all
 * read that shared field. GetDateOEE and GetDateProductCount reduce one calendar day of records to
 * a percentage or a total for the gauge and the line charts.
 */
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using EVVEZO.Common;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using BriveVel.Device;

namespace TelraRen.NoticeBoard
{
    public partial class NBPage : UIPage
    {
        #region 民用
        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared input of every chart builder; it stays null until the first FreshStatistics
        /// assigns it, so the builders must only run after that assignment.
        /// </summary>
        private List<DeviceStatusModel> statisticsLists;
        #endregion 民用

        #region 依赖注入
        private readonly IDeviceStatusService _iDeviceStatusService;
        private readonly IDeviceService _deviceService;
        #endregion 依赖注入

        #region 构造
        /// <summary>
        /// Only the controls and services are set up here; no data is loaded until Init runs.
        /// </summary>
        public NBPage(IDeviceStatusService deviceStatusService, IDeviceService deviceService)
        {
            InitializeComponent();
            _iDeviceStatusService = deviceStatusService;
            _deviceService = deviceService;
        }
        #endregion 构造

        #region 页面及页面初始化方法区

        #region 页面事件区
        /// <summary>
        /// Because this is async void, an exception escaping it could not be observed by the
        /// caller, which is why the whole body sits in a try that logs instead.
        /// </summary>
        public override async void Init()
        {
            try
            {
                base.Init();
                // The first load is awaited before subscribing, so an event cannot trigger a
                // second refresh while the initial one is still running. FreshStatistics catches
                // its own errors, so the subscription still happens if that load fails.
                await FreshStatistics();
                // 添加订阅事件
                AcquisitionDataUtil.FreshEvent += new AcquisitionDataUtil.FreshHandler(FreshStatistics);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "NBPage页面加载失败");
            }
        }

        /// <summary>
        /// 刷新方法
        /// </summary>
        /// <returns></returns>
        private async Task FreshStatistics()
        {
            try
            {
                // FreshEvent may be raised from any thread, while the controls may only be touched
                // from the thread that created them.
                if (uiAnalogMeter.InvokeRequired)
                {
                    // Re-enters this method on the UI thread and returns at once; the Task
                    // produced by that queued call is discarded, so this call completes before the
                    // redraw actually happens.
                    uiAnalogMeter.BeginInvoke(new Func<Task>(FreshStatistics));
                }
                else
                {
                    // The list must be replaced before the builders below run, since each of them
                    // reads statisticsLists. The await begins on the UI thread, so the WinForms
                    // synchronization context resumes it there before any control is changed.
                    statisticsLists = await _iDeviceStatusService.GetServenDayData();
                    InitAnalogMeter();
                    UpdatePieChart();
                    InitBarChart();
                    InitLineChartCurrentOEE();
                    InitLineChartCurrentProductCount();
                }


            }
            catch (Exception ex)
            {
                // Any failure in loading or in one builder stops the remaining builders for this
                // refresh; the charts keep whatever they showed before.
                _logger.Error(ex, "页面刷新失败");
            }

        }

        #endregion 页面事件区

        #region 方法区
        /// <summary>
        /// Undoes the subscription made in Init so the event no longer holds this page and calls
        /// FreshStatistics after it is closed.
        /// </summary>
        public override void Final()
        {
            // 移除订阅事件
            AcquisitionDataUtil.FreshEvent -= FreshStatistics;
            base.Final();
        }
        /// <summary>
        /// 初始化上半部分
        /// </summary>
        void InitAnalogMeter()
        {
            // Midnight of today is used because GetDateOEE compares it with Ac_Date.Date, which
            // also has no time part.
            DateTime date = DateTime.Now.Date;
            //获取当前数据
            uiAnalogMeter.Value = GetDateOEE(date);

        }
        


        /// <summary>
        /// 获得某日的开机率
        /// </summary>
        /// <param name="date"></param>
        /// <returns>返回当日平均OEE的百分数</returns>
        double GetDateOEE(DateTime date)
        {
            // Stays 0 when there are no records at all or none for that day, so empty days plot as
            // 0 rather than being skipped.
            double oee = 0;
            if (statisticsLists.Count > 0)
            {
                // Matching is by calendar day only; a date argument carrying a time of day would
                // match nothing.
                List<DeviceStatusModel> currDates = statisticsLists.Where(x => x.Ac_Date.Date == date).ToList();
                if (currDates.Count > 0)
                {
                    //20240711 通过计算平均OEE与全部开机设备的OEE比较得出开机率
                    oee = Math.Round(currDates.Sum(p => p.CurrentOEE) / currDates.Count, 4, MidpointRounding.AwayFromZero) * 100;
                }
            }
            return oee;
        }

        /// <summary>
        /// 获得某日的开机产量
        /// </summary>
        /// <param name="date"></param>
        /// <returns>返回当日产量合计</returns>
        int GetDateProductCount(DateTime date)
        {
            int productCount = 0;
            if (statisticsLists.Count > 0)
            {
                List<DeviceStatusModel> currDates = statisticsLists.Where(x => x.Ac_Date.Date == date).ToList();
                if (currDates.Count > 0)
                {
                    // Unlike the OEE, the day's counts are added rather than averaged: records
                    // with 120 and 80 give 200.
                    productCount = currDates.Sum(p => p.CurrentProductCount);
                }
            }
            return productCount;
        }



        void UpdatePieChart()
        {
            // All four counts stay 0 when the list is empty, which still draws a pie with four
            // zero slices.
            int runningCount = 0;
            int stoppedCount = 0;
            int warningCount = 0;
            int disconnectedCount = 0;
            if (statisticsLists.Count > 0)
            {
                // Max would throw on an empty sequence, which the Count check above prevents.
                DateTime maxDate = statisticsLists.Max(x => x.Ac_Date);

                // Only records with exactly the latest timestamp are counted, not the whole latest
                // day, so the pie shows the most recent snapshot of device states.
                var lastData = statisticsLists.Where(x => x.Ac_Date == maxDate);

                //整体统计行
                runningCount = lastData.Count(d => d.Status == DeviceStatus_RealTimeStatus.运行.GetValue());
                // Records whose Status matches none of the four values are counted in no slice.
                stoppedCount = lastData.Count(d => d.Status == DeviceStatus_RealTimeStatus.停机.GetValue());
                warningCount = lastData.Count(d => d.Status == DeviceStatus_RealTimeStatus.报警.GetValue());
                disconnectedCount = lastData.Count(d => d.Status == DeviceStatus_RealTimeStatus.离线.GetValue());

            }
            UIPieOption uIPieOption = new UIPieOption
            {
                Title = null,
                ToolTip = { Visible = true },
                Legend = new UILegend
                {
                    Orient = UIOrient.Vertical,//方向
                    Top = UITopAlignment.Top,//顶部
                    Left = UILeftAlignment.Right,//右侧
                }
            };

            // The legend entries use the same labels, order and colors as the slice data added
            // below, so each legend item lines up with its slice.
            uIPieOption.Legend.AddData(Lang2.IDS_STR_NORMAL_ST, Color.Green);
            uIPieOption.Legend.AddData(Lang2.IDS_STR_STOPPED_ST, Color.Gold);
            uIPieOption.Legend.AddData(Lang2.IDS_STR_ALARM_ST, Color.Red);
            uIPieOption.Legend.AddData(Lang2.IDS_STR_DEVICE_DISCONNECTED_ST, Color.Gray);

            //添加图表数据
            var uIPieSeries = new UIPieSeries
            {
                Name = Lang2.IDS_STR_DEVICES_RUNNING_STATUS_ST,
                Center = new UICenter(36, 50),
                Radius = 90,
                Label = { Show = false }
            };
            uIPieSeries.AddData(Lang2.IDS_STR_NORMAL_ST, runningCount, Color.Green);
            uIPieSeries.AddData(Lang2.IDS_STR_STOPPED_ST, stoppedCount, Color.Gold);
            uIPieSeries.AddData(Lang2.IDS_STR_ALARM_ST, warningCount, Color.Red);
            uIPieSeries.AddData(Lang2.IDS_STR_DEVICE_DISCONNECTED_ST, disconnectedCount, Color.Gray);


            // The option is newly built on each refresh, so clearing leaves exactly one series in
            // it.
            uIPieOption.Series.Clear();
            uIPieOption.Series.Add(uIPieSeries);
            uIPieOption.DecimalPlaces = 0;
            //绘制到列表
            pieChart.SetOption(uIPieOption);
            // These appearance settings are applied after SetOption on each refresh.
            pieChart.ChartStyleType = UIChartStyleType.Custom;
            pieChart.RectColor = Color.Transparent;
            pieChart.FillColor = Color.Transparent;
        }

        void InitBarChart()
        {
            //柱状图
            var uIBarOption = new UIBarOption();
            //设置标题
            uIBarOption.Grid.Left = 55; //左侧距离
            uIBarOption.Grid.Right = 10; //右侧距离
            uIBarOption.Grid.Top = 40; //顶部距离
            uIBarOption.Grid.Bottom = 50; //底部距离
            uIBarOption.Title = new UITitle()
            {
                Text = Lang2.IDS_STR_ACTIVE_DEVICE_AVERAGE_RATE_ST,
            };
            var uIBarSeries = new UIBarSeries(2);
            uIBarSeries.Name = Lang2.IDS_STR_OEE_ST;
            var date = System.DateTime.Now.Date;
            // Today's records with the highest CurrentOEE come first, and at most eight bars are
            // drawn.
            List<DeviceStatusModel> currDates = statisticsLists.Where(x => x.Ac_Date.Date == date).OrderByDescending(x=>x.CurrentOEE).Take(8).ToList();
            //20240716 查询并处理显示的设备数量为当日OEE前8个设备的数据
            List<int>  deviceIds = currDates.Select(p => p.DeviceId).ToList();

            // ToDictionary throws when two devices share an Id, which would abort this and the
            // later builders for the refresh.
            var deviceData = AcquisitionDataUtil.DeviceDataList
                            .OrderBy(p => p.Id)
                            .ToDictionary(p => p.Id, p => p.DeviceName);
            if (currDates.Count > 0)
            {
                
                //要添加的数据
                foreach (var item in currDates)
                {

                    // Scaled to percent like the gauge, but without the four-place rounding of
                    // GetDateOEE.
                    uIBarSeries.AddData(item.CurrentOEE * 100);
                    // When a DeviceId has no entry in DeviceDataList, name stays null and the bar
                    // gets an empty label.
                    deviceData.TryGetValue(item.DeviceId, out string name);
                    uIBarOption.XAxis.Data.Add(name);
                }
            }
            //20240716 如果没有数据给个空的数据
            else if(deviceData.Count>0)
            {
                // With no data today, up to eight devices from the lookup are still shown as zero
                // bars so the axis keeps its labels.
                foreach (var label in deviceData.Take(8))
                {
                    uIBarSeries.AddData(0);
                    uIBarOption.XAxis.Data.Add(label.Value);
                }
            }
            else
            {
                // With neither data nor devices, one zero bar with a placeholder label keeps the
                // chart from being empty.
                uIBarSeries.AddData(0);
                uIBarOption.XAxis.Data.Add(Lang2.IDS_STR_NONEDATA_ST);
            }

            uIBarOption.Series.Add(uIBarSeries);

            //是否展示悬浮提示
            uIBarOption.ToolTip.Visible = true;
            //Y轴不固定-随数据大小浮动
            uIBarOption.YAxis.Scale = true;
            //x轴文字旋转20度
            uIBarOption.XAxis.AxisLabel.Angle = 20;
            uIBarOption.XAxis.Scale = true;
            uIBarOption.YAxis.AxisLabel.DecimalPlaces = 0;
            uIBarOption.YAxis.Name = Lang2.IDS_STR_OEE_ST;
            //展示悬浮提示
            uIBarOption.ToolTip.AxisPointer.Type = UIAxisPointerType.Shadow;
            //是否展示数据
            uIBarOption.ShowValue = true;


            this.barChart.SetOption(uIBarOption);
            barChart.RectColor = Color.Transparent;
            barChart.FillColor = Color.Transparent;




        }

        void InitLineChartCurrentOEE()
        {
            var lineOption = new UILineOption();

            lineOption.Grid.Left = 55;
            lineOption.Grid.Right = 50;
            lineOption.Grid.Top = 40;
            lineOption.Grid.Bottom = 35;
            //悬浮提示
            lineOption.ToolTip.Visible = true;
            lineOption.Title = new UITitle() { Text = Lang2.IDS_STR_WEEKLY_DEVICE_AVERAGE_RATE_ST };
            //设置横纵坐标轴类型
            lineOption.XAxisType = UIAxisType.Time;

            var s1 = lineOption.AddSeries(new UILineSeries(Lang2.IDS_STR_OEE_ST, false));
            var datetime = System.DateTime.Now.Date;
            // Eight points run from seven days before today up to today, one per day; a day with
            // no records plots as 0.
            s1.Add(datetime.AddDays(-7), GetDateOEE(datetime.AddDays(-7)));
            s1.Add(datetime.AddDays(-6), GetDateOEE(datetime.AddDays(-6)));
            s1.Add(datetime.AddDays(-5), GetDateOEE(datetime.AddDays(-5)));
            s1.Add(datetime.AddDays(-4), GetDateOEE(datetime.AddDays(-4)));
            s1.Add(datetime.AddDays(-3), GetDateOEE(datetime.AddDays(-3)));
            s1.Add(datetime.AddDays(-2), GetDateOEE(datetime.AddDays(-2)));
            s1.Add(datetime.AddDays(-1), GetDateOEE(datetime.AddDays(-1)));
            s1.Add(datetime, GetDateOEE(datetime));

            s1.Symbol = UILinePointSymbol.RectRound;
            s1.SymbolSize = 3;
            s1.SymbolColor = Color.Red;

            s1.ShowLine = true;
            s1.YAxisDecimalPlaces = 2;
            s1.XAxisDateTimeFormat = "yyyy/MM/dd";

            lineOption.XAxis.ShowGridLine = false;
            lineOption.XAxis.AxisLabel.DateTimeFormat = "dd(ddd)";
            lineOption.YAxis.Name = Lang2.IDS_STR_OEE_ST;
            lineOption.YAxis.AxisLabel.DecimalPlaces = 0;

            // This runs on every refresh, so the handler is taken off before it is attached again.
            lineChartCurrentOEE.PointFormat -= OnPointFormat_LineChart;
            lineChartCurrentOEE.PointFormat += new UILineChart.OnPointFormat(OnPointFormat_LineChart);

            // The axis is pinned to the same eight days so it does not shift to fit the data.
            lineOption.XAxis.SetRange(datetime.AddDays(-7), datetime);

            lineChartCurrentOEE.SetOption(lineOption);
            lineChartCurrentOEE.RectColor = Color.Transparent;
            lineChartCurrentOEE.FillColor = Color.Transparent;


        }
        /// <summary>
        /// 悬浮显示单位时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public string OnPointFormat_LineChart(object sender, UILineSelectPoint point)
        {
            // The OEE series is already in percent; product counts are plain numbers.
            return $"{point.Series.Name}\r\n{new DateTimeInt64(point.X).ToString("yyyy/MM/dd")}\r\n{point.Series.Name}：{point.Y}{(point.Series.Name == Lang2.IDS_STR_OEE_ST ? "%" : "")}";
        }


        void InitLineChartCurrentProductCount()
        {
            var lineOption = new UILineOption();

            lineOption.Grid.Left = 55;
            lineOption.Grid.Right = 50;
            lineOption.Grid.Top = 40;
            lineOption.Grid.Bottom = 35;
            //悬浮提示
            lineOption.ToolTip.Visible = true;
            lineOption.Title = new UITitle() { Text = Lang2.IDS_STR_WEEKLY_DEVICE_AVERAGE_PRODUCTION_ST };
            //设置横纵坐标轴类型
            lineOption.XAxisType = UIAxisType.Time;

            var s1 = lineOption.AddSeries(new UILineSeries(Lang2.IDS_STR_PRODUCT_COUNT_ST, false));
            var datetime = System.DateTime.Now.Date;
            // Same eight-day layout as the OEE chart, but each point is that day's summed product
            // count.
            s1.Add(datetime.AddDays(-7), GetDateProductCount(datetime.AddDays(-7)));
            s1.Add(datetime.AddDays(-6), GetDateProductCount(datetime.AddDays(-6)));
            s1.Add(datetime.AddDays(-5), GetDateProductCount(datetime.AddDays(-5)));
            s1.Add(datetime.AddDays(-4), GetDateProductCount(datetime.AddDays(-4)));
            s1.Add(datetime.AddDays(-3), GetDateProductCount(datetime.AddDays(-3)));
            s1.Add(datetime.AddDays(-2), GetDateProductCount(datetime.AddDays(-2)));
            s1.Add(datetime.AddDays(-1), GetDateProductCount(datetime.AddDays(-1)));
            s1.Add(datetime, GetDateProductCount(datetime));

            s1.Symbol = UILinePointSymbol.RectRound;
            s1.SymbolSize = 3;
            s1.SymbolColor = Color.Red;

            s1.ShowLine = true;
            s1.YAxisDecimalPlaces = 2;
            s1.XAxisDateTimeFormat = "yyyy/MM/dd";

            lineOption.XAxis.ShowGridLine = false;
            lineOption.XAxis.AxisLabel.DateTimeFormat = "dd(ddd)";
            lineOption.YAxis.Name = Lang2.IDS_STR_PRODUCT_COUNT_ST;
            lineOption.YAxis.AxisLabel.DecimalPlaces = 0;

            // This chart shares OnPointFormat_LineChart with the OEE chart; the formatter adds the
            // percent sign only when the series name is the OEE label, so these values show
            // without it.
            lineChartCurrentProductCount.PointFormat -= OnPointFormat_LineChart;
            lineChartCurrentProductCount.PointFormat += new UILineChart.OnPointFormat(OnPointFormat_LineChart);

            lineOption.XAxis.SetRange(datetime.AddDays(-7), datetime);

            lineChartCurrentProductCount.SetOption(lineOption);
            lineChartCurrentProductCount.RectColor = Color.Transparent;
            lineChartCurrentProductCount.FillColor = Color.Transparent;
        }

        #endregion 方法区
        #endregion 页面及页面初始化方法区
    }
}
