/*
 * Provides two WinForms dialogs. NSMessageBoxForm shows read-only scrolling text above a strip of
 * buttons that Design rebuilds for each message; each button carries a DialogResult, so a click
 * sets the form's DialogResult. fInputBox has a fixed layout of a prompt label, a text box and
 * OK/Cancel buttons, exposed as public fields for the caller to fill and read.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlbeDex
{
    /// <summary>
    /// Modeless message window: a click on one of its buttons sets the form's DialogResult, which
    /// the caller polls.
    /// </summary>
    public class NSMessageBoxForm : Form
    {
        private TextBox txtMessage;
        private FlowLayoutPanel pnlButtons;

        public NSMessageBoxForm()
        {
            txtMessage = new TextBox();
            txtMessage.Multiline = true;
            txtMessage.ReadOnly = true;
            txtMessage.ScrollBars = ScrollBars.Vertical;
            txtMessage.Dock = DockStyle.Fill;
            pnlButtons = new FlowLayoutPanel();
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            // The filled text box is added before the bottom panel. Docking is laid out from the
            // last-added control back, so the panel takes its 36 pixels first and the text box
            // fills the rest.
            Controls.Add(txtMessage);
            Controls.Add(pnlButtons);
            ClientSize = new Size(520, 260);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void Design(string text, string caption, MessageBoxButtons buttons)
        {
            Text = caption;
            txtMessage.Text = text;
            // Clearing first lets one form be designed again without the old buttons staying.
            pnlButtons.Controls.Clear();
            // Results are listed in reverse because the panel flows RightToLeft: for OKCancel,
            // Cancel sits at the far right with OK to its left.
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: AddButtons(DialogResult.Cancel, DialogResult.OK); break;
                case MessageBoxButtons.AbortRetryIgnore: AddButtons(DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort); break;
                case MessageBoxButtons.YesNoCancel: AddButtons(DialogResult.Cancel, DialogResult.No, DialogResult.Yes); break;
                case MessageBoxButtons.YesNo: AddButtons(DialogResult.No, DialogResult.Yes); break;
                case MessageBoxButtons.RetryCancel: AddButtons(DialogResult.Cancel, DialogResult.Retry); break;
                // OK and any other value get a single OK button.
                default: AddButtons(DialogResult.OK); break;
            }
        }

        private void AddButtons(params DialogResult[] results)
        {
            foreach (DialogResult result in results)
            {
                Button b = new Button();
                // Text and name come from the enum name, e.g. Retry gives the text Retry and the
                // name cmdRetry.
                b.Text = result.ToString();
                b.Name = "cmd" + result;
                // A click copies this value into the form's DialogResult.
                b.DialogResult = result;
                pnlButtons.Controls.Add(b);
            }
        }
    }

    /// <summary>
    /// The dialog behind NSCCommon.InputBox.
    /// </summary>
    public class fInputBox : Form
    {
        public Label label1;
        public TextBox textBox1;
        public Button cmdOK;
        public Button cmdCancel;

        public fInputBox()
        {
            label1 = new Label();
            label1.Location = new Point(12, 9);
            label1.Size = new Size(360, 40);
            textBox1 = new TextBox();
            textBox1.Location = new Point(12, 52);
            textBox1.Size = new Size(360, 20);
            cmdOK = new Button();
            cmdOK.Text = "OK";
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Location = new Point(216, 84);
            cmdCancel = new Button();
            cmdCancel.Text = "Cancel";
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new Point(297, 84);
            Controls.AddRange(new Control[] { label1, textBox1, cmdOK, cmdCancel });
            // Enter presses OK and Escape presses Cancel, each setting the matching DialogResult.
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(384, 118);
            // The dialog is centered on its owner when shown with one.
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
