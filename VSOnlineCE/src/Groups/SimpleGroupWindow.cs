// Tags a card with one of the service's groups, with group comments; the member's own comments
// are edited in MemberEditForm.
using System;
using System.Windows.Forms;
using IDScan.CE;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Controls;
using IDScan.CE.Windows.IoC;
using VSOnlineCE.Core;

namespace VSOnlineCE.Groups
{
    public class SimpleGroupWindow : LayoutWindow
    {
        private readonly string _fullName;
        private readonly string _id;
        private readonly int _cardDbId;
        private readonly string _email;
        private readonly string _phone;
        /// <summary>
        /// The only card field the window changes: the member comments edited through
        /// MemberEditForm and written with the tag.
        /// </summary>
        private string _comments;
        private readonly ListBox listGroups = new ListBox();
        private readonly TextBox textGroupComments = new TextBox();
        private readonly ImageTextButton buttonOK = new ImageTextButton();
        private readonly ImageTextButton buttonMember = new ImageTextButton();
        private readonly ImageTextButton buttonCancel = new ImageTextButton();

        public SimpleGroupWindow(IServiceLocator serviceLocator, Window next, string fullName, string id, string groupName,
            string groupComments, int cardDbId, string email, string phone, string comments)
            : base(serviceLocator, next)
        {
            _fullName = fullName;
            _id = id;
            _cardDbId = cardDbId;
            _email = email;
            _phone = phone;
            _comments = comments;
            Text = "Tag";
            var holder = new Label();
            // The header shows the holder's name above the ID.
            holder.Text = fullName + Environment.NewLine + id;
            holder.Dock = DockStyle.Fill;
            panelHeader.Height = 34;
            panelHeader.Controls.Add(holder);
            textGroupComments.Text = groupComments;
            textGroupComments.Dock = DockStyle.Bottom;
            listGroups.Dock = DockStyle.Fill;
            // The list holds Group objects and shows each one's Name.
            listGroups.DisplayMember = "Name";
            panelContent.Controls.Add(listGroups);
            panelContent.Controls.Add(textGroupComments);
            panelControl.Height = 50;
            // Cancel closes without writing anything, which also drops comments edited through
            // Member.
            AddButton(buttonCancel, "Cancel", delegate { Close(); });
            AddButton(buttonMember, "Member", ButtonMemberClick);
            AddButton(buttonOK, "OK", ButtonOkClick);
            buttonOK.Image = Properties.Resources.apply_32;
            buttonCancel.Image = Properties.Resources.close_32;

            // Groups come from the repository's list from the service's last state update. The one
            // whose name equals groupName is preselected: the last one if several share it, and
            // none if no name matches.
            IGroupRepository repository = serviceLocator.Resolve<IGroupRepository>();
            foreach (Group group in repository.GetGroups())
            {
                listGroups.Items.Add(group);
                if (group.Name == groupName)
                {
                    listGroups.SelectedItem = group;
                }
            }
        }

        private void AddButton(ImageTextButton button, string text, EventHandler click)
        {
            button.Text = text;
            button.Dock = DockStyle.Left;
            // Each button is 78 pixels wide and docked left, with its text beside its image.
            button.Width = 78;
            button.IsTextUnderImage = false;
            button.Click += click;
            panelControl.Controls.Add(button);
        }

        private void ButtonMemberClick(object sender, EventArgs e)
        {
            using (var form = new MemberEditForm())
            {
                form.MemberName = _fullName;
                form.DLID = _id;
                form.Comments = _comments;
                // Comments change only when the dialog closes with OK, and they stay in memory
                // until OK on this window stores them.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    _comments = form.Comments;
                }
            }
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // Nothing is written until a group is selected, and the window stays open after the
            // message.
            var group = listGroups.SelectedItem as Group;
            if (group == null)
            {
                MessageBox.Show("Please select a group.", ProductInfo.ProductName);
                return;
            }
            try
            {
                // One update carries the selected group's id, the group comments, and the card's
                // email, phone and possibly edited comments.
                ServiceLocator.Resolve<IGroupRepository>().AttachCardToGroup(_cardDbId, _email, _phone, _comments, group, textGroupComments.Text);
                Close();
            }
            catch (Exception ex)
            {
                // On failure the window stays open with its input, so the user can retry or
                // cancel; the error is also logged.
                MessageBox.Show("Cannot tag the card." + Environment.NewLine + ">> " + ex.Message, ProductInfo.ProductName);
                Log.Error("Tagging failed.", ex);
            }
        }
    }
}
