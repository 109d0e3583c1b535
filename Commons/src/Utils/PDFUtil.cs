/*
 * Turns an in-memory image into a one-page PDF with PdfSharp. The image is re-encoded as PNG into
 * memory, loaded as an XImage, drawn at the page's top-left corner and saved to pdfSavePath.
 * Errors are logged and reported through a false return and message rather than thrown.
 */
using NLog;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Drawing;
using System.Drawing.Imaging;

namespace Commons.Utils
{
    public class PDFUtil
    {
        public static bool SaveAsPDF(Image image, string pdfSavePath, Logger logger, out string message)
        {
            bool isSuccess = false;
            message = string.Empty;
            try
            {
                using PdfDocument document = new PdfDocument();
                using XGraphics gfx = XGraphics.FromPdfPage(document.AddPage());
                using MemoryStream ms = new MemoryStream();
                image.Save(ms, ImageFormat.Png); // 将图片保存到内存中
                // Save leaves the stream at its end; without rewinding, FromStream would find
                // nothing to read.
                ms.Position = 0; // 重置内存流的位置

                using XImage img = XImage.FromStream(ms); // 从内存中载入图像
                gfx.DrawImage(img, 0, 0); // 将图片绘制到 PDF 页面上

                document.Save(pdfSavePath);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "保存PNG文件到" + pdfSavePath + "失败，清排查文件路径与权限是否正常");
                message = ex.Message;
            }
            return isSuccess;
        }
    }
}
