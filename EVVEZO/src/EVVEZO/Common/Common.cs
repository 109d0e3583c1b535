/*
 * Holds shared helpers with no common state except a cached channel number. They render text as a
 * QR bitmap, draw an image file letterboxed into a PictureBox, and work out the current time from
 * stored sync and offline values. That time decides whether any authorization record is in force.
 * They also compare two dash-separated authorization numbers, allowing one differing part.
 */
using System.Drawing.Imaging;
using QRCoder;
using BriveVel.Entities;

namespace EVVEZO.Common;

public class Common
{
    public static Bitmap GenQRCode(string t)
    {
        using QRCodeGenerator gen = new QRCodeGenerator();
        using QRCodeData qrCodeData = gen.CreateQrCode(t, QRCodeGenerator.ECCLevel.Q);
        using QRCode qr = new QRCode(qrCodeData);
        // Error correction level Q is used, and each QR module is drawn 20 pixels wide, so the
        // bitmap grows with the length of the text.
        return qr.GetGraphic(20);
    }

    /// <summary>
    /// 图片资源加载到图片控件,从新绘制图片,始终等比例缩放显示图片，等比例显示的图片完整全部显示在图片控件上
    /// </summary>
    /// <param name="pb">图片控件</param>
    /// <param name="imagePath">图片路径</param>
    public static void LoadImage(PictureBox pb, string imagePath)
    {
        if (!String.IsNullOrEmpty(imagePath))
        {
            // 如果是以\开头，就是相对路径
            string filePath = imagePath;
            // A path that begins with the directory separator is resolved against the current
            // directory, after the leading separators are stripped. Any other path is used as
            // given.
            if (imagePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                filePath = Path.Combine(Environment.CurrentDirectory, imagePath.TrimStart(Path.DirectorySeparatorChar));
            }
            if (File.Exists(filePath))
            {
                // 释放掉原来的图片，不然文件一直被锁住，无法删除
                Image originalImage = pb.Image;
                // The previous image is disposed before loading so that its file is no longer
                // locked and can be deleted. The PictureBox owns each bitmap it is given here, and
                // lets go of it at once, so a file that fails to load leaves no disposed image to paint.
                originalImage?.Dispose();
                pb.Image = null;
                using Image image = Image.FromFile(filePath);
                if (image != null)
                {
                    #region

                    int w = image.Width;
                    int h = image.Height;

                    #endregion

                    #region

                    int width = pb.Width;
                    int height = pb.Height;

                    float widthSize = width / (float)w;
                    float heightSize = height / (float)h;

                    // The smaller ratio is used so the whole image fits. For a 400x300 control and
                    // an 800x400 image, the ratios are 0.5 and 0.75, so the image is drawn at
                    // 400x200.
                    float sizeMin = Math.Min(widthSize, heightSize);

                    int newWidth = (int)(w * sizeMin);
                    int newHeight = (int)(h * sizeMin);

                    int newx = 0;
                    int newy = 0;

                    // Only the axis with spare room gets an offset. In the 400x300 example, the
                    // width ratio is the smaller one, so newy = (300 - 200) / 2 = 50 and the image
                    // is centered vertically.
                    if (widthSize != heightSize)
                    {
                        if (sizeMin == widthSize)
                        {
                            newy = (height - newHeight) / 2;
                        }
                        else
                        {
                            newx = (width - newWidth) / 2;
                        }
                    }

                    // The scaled copy is drawn into a new bitmap the size of the control. The
                    // source image can then be disposed when the method leaves, which frees its
                    // file.
                    Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                    using Graphics g = Graphics.FromImage(bmp);

                    //清空画布并以白色填充  
                    g.Clear(Color.White);
                    g.DrawImage(image, new Rectangle(newx, newy, newWidth, newHeight));
                    //赋值给 PictureBox 控件  
                    pb.Image = bmp;
                    #endregion
                }
            }
        }
    }
    /// <summary>
    /// 获取当天时间
    /// </summary>
    public static DateTime GetNowTime(DateTime? lastSynchronizeTime, DateTime extLastExecClientTime, double extOfflineTotalDays)
    {
        // The base time is the last sync time, or the last client run time if there has been no
        // sync. Offline days are added, then the minutes since the last client run. Example: base
        // 10:00, 0.5 offline days, last run 11:00, clock 11:30 gives 22:00 plus 30 minutes, which
        // is 22:30.
        DateTime now = lastSynchronizeTime.HasValue ? lastSynchronizeTime.Value : extLastExecClientTime;
        now = now.AddDays(extOfflineTotalDays);
        // 计算相差分钟数
        double minutes = (DateTime.Now - extLastExecClientTime).TotalMinutes;
        if (minutes > 0)
        {
            now = now.AddMinutes(minutes);
        }
        return now;
    }

    /// <summary>
    /// 检测授权是否有效
    /// </summary>
    public static bool CheckIsValidity(TP_DevInfo devInfo, List<TP_DevAuthorization> devAuthorizationList)
    {
        // The result is true only if some record with ProductType 2 began at or before the
        // computed time and ends within the last day or later. Because the end is compared with
        // now minus one day, a record that ended up to 24 hours ago still counts.
        var now = GetNowTime(devInfo.LastSynchronizeTime, devInfo.ExtLastExecClientTime, devInfo.ExtOfflineTotalDays);
        bool isValidity = false;
        // 计算有效的永久
        if (devAuthorizationList.Count(a => a.ProductType == 2 && a.AuthorizationValidityBeginTime <= now &&
                                            a.AuthorizationValidityEndTime > now.AddDays(-1)) > 0)
        {
            return true;
        }
        return isValidity;
    }

    public static bool CheckAuthorizationNumber(string authorizationNumber_1, string authorizationNumber_2)
    {
        string[] parts_1 = authorizationNumber_1.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        string[] parts_2 = authorizationNumber_2.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        // Empty pieces are dropped before counting, so "A--B-C" has three parts, while input with
        // two or four parts fails.
        if (parts_1.Length != 3 || parts_2.Length != 3)
        {
            return false;
        }
        int differencesCount = 0;
        for (int i = 0; i < 3; i++)
        {
            if (parts_1[i] != parts_2[i])
            {
                differencesCount++;
            }
        }
        // At most one of the three parts may differ. "A-B-C" against "A-X-C" passes, but against
        // "A-X-Y" it fails.
        if (differencesCount > 1)
        {
            return false;
        }
        return true;
    }

    static string _channelNo;
    // 获取通道号
    public static string GetChannelNo()
    {
        if (_channelNo == null)
        {
            // The field is set to empty before the file is checked, so a missing file is
            // remembered as empty. The file is read once per process, and later edits to it are
            // not picked up.
            _channelNo = String.Empty;
            string ChannelNoPath = Path.Combine(Environment.CurrentDirectory, "channelNo.txt");
            if (File.Exists(ChannelNoPath))
            {
                _channelNo = (File.ReadAllText(ChannelNoPath)).Trim();
            }
        }
        return _channelNo;
    }

}
