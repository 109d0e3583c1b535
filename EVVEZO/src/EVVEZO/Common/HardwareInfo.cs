/*
 * Reads CPU, disk and baseboard identifiers by running a Python script and parsing its output.
 * From these it builds a three-part authorization number out of the last six characters of each.
 * Any failure is logged, and the fields are left empty. Empty fields make each part read 00NONE,
 * which matches NotFoundAuthorizationNumber.
 */
using NLog;
using System.Diagnostics;

namespace EVVEZO.Common;

public class HardwareInfo
{
    private const string NONE = "NONE";
    public const string NotFoundAuthorizationNumber = "00NONE-00NONE-00NONE";//找不到授权码时的值

    public HardwareInfo()
    {
        Logger logger = NLog.LogManager.GetCurrentClassLogger();
        try
        {
            // 指定Python解释器的路径
            string pythonFilePath = Environment.ExpandEnvironmentVariables("%USERPROFILE%\\AppData\\Local\\Programs\\Python\\Python312\\python.exe");

            ProcessStartInfo pStart = new ProcessStartInfo
            {
                FileName = pythonFilePath,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (Process process = new Process { StartInfo = pStart })
            {
                // The script path is relative, so it resolves against the working directory that
                // the child process inherits.
                process.StartInfo.Arguments = @"Run\Machine_CustomID_Test.py";
                //启动新流程  
                process.Start();
                //读取其标准输出  
                string result = process.StandardOutput.ReadToEnd();
                // Output is split on CRLF. The first two characters of each line pick the field,
                // and lines shorter than two characters are skipped. The baseboard value is
                // trimmed and has every 'o' and 'l' removed before it is stored.
                if (!string.IsNullOrEmpty(result))
                {
                    string[] all = result.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    for (int i = 0; i < all.Length; i++)
                    {

                        if (all[i].Length < 2) continue;
                        var k = all[i].Substring(0, 2);
                        if (k == "CN")
                        {
                            cpu_id = all[i].Substring(2);
                            continue;
                        }
                        if (k == "BN")
                        {
                            baseboard = all[i].Substring(2).Trim().Replace("o", "").Replace("l", "");
                            continue;
                        }
                        if (k == "SN")
                        {
                            diskSN = all[i].Substring(2).Trim();
                            continue;
                        }
                    }
                    logger.Info("硬件信息：" + result + "cpu_id:" + cpu_id + "; system_id:" + baseboard + ";diskSN:" + diskSN);
                }
                else
                {
                    // All output is read to the end before WaitForExit, so the child can never
                    // block on a full output pipe while this side waits.
                    logger.Error("查询硬件信息结果异常：" + result);
                }
                //进程将等待命令行程序执行完毕  
                process.WaitForExit();

            }
        }
        catch (Exception ex)
        {
            logger.Error(ex, "获取硬件信息异常");
        }
    }

    /// <summary>
    /// 授权码
    /// </summary>
    public string GetAuthorizationNumber => GetLastSixDigits(cpu_id) + "-" + GetLastSixDigits(diskSN) + "-" + GetLastSixDigits(baseboard);

    /// <summary>
    /// CPU ID
    /// </summary>
    private readonly string cpu_id = string.Empty;

    /// <summary>
    /// 硬盘ID
    /// </summary>
    private readonly string diskSN = string.Empty;

    /// <summary>
    /// 主板ID
    /// </summary>
    private readonly string baseboard = string.Empty;

    /// <summary>
    /// 硬件字符串 取后面几位
    /// </summary>
    public static string GetLastSixDigits(string input)
    {
        try
        {
            // Blank input becomes "NONE", which pads to "00NONE". Inputs longer than six keep
            // their last six characters with case unchanged, so "1234567890" gives "567890".
            // Shorter inputs are left-padded with '0' and uppercased, so "abc" gives "000ABC".
            if (string.IsNullOrWhiteSpace(input))
            {
                input = "NONE";
            }
            if (input.Length > 6)
            {
                return input.Substring(input.Length - 6);
            }
            else
            {
                return input.PadLeft(6, '0').ToUpper();
            }
        }
        catch (Exception ex)
        {
            LogManager.GetCurrentClassLogger().Error(ex, "生成序列号失败");
            return "N_O_N_E_";
        }
    }
}
