// Stands in for the framework's picture buttons.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDScan.CE.Windows.Controls
{
    /// <summary>
    /// A button with a picture and its text; DisableImage shows while it is disabled.
    /// </summary>
    public class ImageTextButton : Button
    {
        private Image _image;
        private Image _disableImage;
        private bool _isTextUnderImage;

        public ImageTextButton()
        {
            IsTextUnderImage = true;
        }

        public new Image Image
        {
            get { return _image; }
            set { _image = value; ShowImage(); }
        }

        public Image DisableImage
        {
            get { return _disableImage; }
            set { _disableImage = value; ShowImage(); }
        }

        public bool IsTextUnderImage
        {
            get { return _isTextUnderImage; }
            set
            {
                _isTextUnderImage = value;
                TextImageRelation = value ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ShowImage();
        }

        private void ShowImage()
        {
            base.Image = !Enabled && _disableImage != null ? _disableImage : _image;
        }
    }

    /// <summary>
    /// A button that shows only a picture.
    /// </summary>
    public class ImageButton : Button
    {
        public int BorderWidth
        {
            get { return FlatAppearance.BorderSize; }
            set
            {
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = value;
            }
        }
    }
}
