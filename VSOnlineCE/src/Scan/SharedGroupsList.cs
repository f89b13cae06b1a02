using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace VSOnlineCE.Scan
{
    public partial class SharedGroupsList : Form
    {
        public SharedGroupsList(string GroupList)
        {
            InitializeComponent();
            this.pictureBox1.Image = Properties.Resources.Info_32x32_72;

            // The form spans the full working-area width, so the message can use the whole screen
            // width.
            Rectangle usable = Screen.PrimaryScreen.WorkingArea;
            this.Width = usable.Width;
            // At its location, as the Compact Framework shows forms; Mono would move it aside.
            this.StartPosition = FormStartPosition.Manual;
            
            // A null or empty list keeps the default text and size.
            if (!string.IsNullOrEmpty(GroupList))
            {
                //add new groups to list
                this.labelMessage.Text += GroupList;

                // size label
                this.labelMessage.AutoSize();

                // resize form if needed
                if (this.labelMessage.Height > this.Height - 76)
                {
                    // The form grows to stay 76 pixels taller than the label, but never past the
                    // working-area height.
                    this.Height = this.labelMessage.Height + 76;
                    this.Height = Math.Min(this.Height, Screen.PrimaryScreen.WorkingArea.Height);
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
