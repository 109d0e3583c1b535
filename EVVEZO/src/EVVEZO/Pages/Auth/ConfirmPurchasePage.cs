/*
 * Modal confirmation dialog for an order. The caller fills it through ShowInfo before showing it
 * and reads the trimmed contact text back from ContactInfo after it closes.
 */
using Sunny.UI;

namespace EVVEZO.Pages.Auth
{
    /// <summary>
    /// 确认购买：显示订单内容，填写联系方式
    /// </summary>
    public class ConfirmPurchasePage : UIEditForm
    {
        private UILabel lblProduct;
        private UILabel lblDetailTag;
        private UILabel lblDetail;
        private UILabel lblPrice;
        private UILabel lblContactTag;
        private UITextBox txtContact;

        public ConfirmPurchasePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactInfo => txtContact.Text.Trim();

        /// <summary>
        /// 显示订单信息
        /// </summary>
        /// <param name="productType">产品类型 1点数、2时长、3一次性</param>
        /// <param name="durationEndTime">点数产品为合计点数，时长产品为授权期限</param>
        public void ShowInfo(int productType, string productName, string durationEndTime, string actualPayPrice, string contactInfo)
        {
            lblProduct.Text = "产品名称：" + productName;
            // Type 1 labels the detail as total points and type 2 as the authorization period; any
            // other value leaves the label empty.
            lblDetailTag.Text = productType == 1 ? "合计点数：" : productType == 2 ? "授权期限：" : string.Empty;
            // Only type 3 hides the detail text, so a code outside 1 to 3 shows the text with no
            // label.
            lblDetail.Text = productType == 3 ? string.Empty : durationEndTime;
            lblPrice.Text = "实付金额：" + actualPayPrice;
            txtContact.Text = contactInfo;
        }

        private void InitializeComponent()
        {
            lblProduct = new UILabel();
            lblDetailTag = new UILabel();
            lblDetail = new UILabel();
            lblPrice = new UILabel();
            lblContactTag = new UILabel();
            txtContact = new UITextBox();
            pnlBtm.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 265);
            pnlBtm.Size = new Size(498, 55);
            // 
            // btnOK
            // 
            btnOK.Location = new Point(270, 12);
            btnOK.Text = "确认购买";
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(383, 12);
            // 
            // lblProduct
            // 
            lblProduct.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProduct.Location = new Point(30, 55);
            lblProduct.Name = "lblProduct";
            lblProduct.Size = new Size(440, 30);
            // 
            // lblDetailTag
            // 
            lblDetailTag.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblDetailTag.Location = new Point(30, 95);
            lblDetailTag.Name = "lblDetailTag";
            lblDetailTag.Size = new Size(90, 30);
            // 
            // lblDetail
            // 
            lblDetail.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblDetail.Location = new Point(120, 95);
            lblDetail.Name = "lblDetail";
            lblDetail.Size = new Size(350, 30);
            // 
            // lblPrice
            // 
            lblPrice.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            lblPrice.ForeColor = Color.Red;
            lblPrice.Location = new Point(30, 135);
            lblPrice.Name = "lblPrice";
            lblPrice.Size = new Size(440, 30);
            // 
            // lblContactTag
            // 
            lblContactTag.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblContactTag.Location = new Point(30, 180);
            lblContactTag.Name = "lblContactTag";
            lblContactTag.Size = new Size(90, 30);
            lblContactTag.Text = "联系方式：";
            // 
            // txtContact
            // 
            txtContact.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txtContact.Location = new Point(120, 178);
            txtContact.MaxLength = 100;
            txtContact.Name = "txtContact";
            txtContact.Size = new Size(350, 32);
            txtContact.Watermark = "请输入联系人电话或邮箱";
            // 
            // ConfirmPurchasePage
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(500, 321);
            Controls.Add(lblProduct);
            Controls.Add(lblDetailTag);
            Controls.Add(lblDetail);
            Controls.Add(lblPrice);
            Controls.Add(lblContactTag);
            Controls.Add(txtContact);
            Name = "ConfirmPurchasePage";
            Text = "确认购买";
            Controls.SetChildIndex(pnlBtm, 0);
            pnlBtm.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
