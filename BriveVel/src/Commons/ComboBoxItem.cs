/*
 * Holds one drop-down choice: Value is what gets stored and Text is what is shown. The constructor
 * takes the value first.
 */
namespace BriveVel.Commons
{
    public class ComboBoxItem //文本值
    {
        public ComboBoxItem(string value, string text)
        {
            this.Value = value;
            this.Text = text;
        }
        public string Value { get; set; }

        public string Text { get; set; }
    }
}
