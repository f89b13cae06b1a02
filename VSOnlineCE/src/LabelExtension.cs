// The Compact Framework's Label cannot size itself: this fits its height to its text.
using System.Drawing;
using System.Windows.Forms;

namespace VSOnlineCE
{
    internal static class LabelExtension
    {
        /// <summary>
        /// Keeps the width and makes the label as tall as its wrapped text.
        /// </summary>
        public static void AutoSize(this Label label)
        {
            using (Graphics graphics = label.CreateGraphics())
            {
                SizeF size = graphics.MeasureString(label.Text, label.Font, label.Width);
                label.Height = (int)size.Height + label.Padding.Vertical + 2;
            }
        }
    }
}
