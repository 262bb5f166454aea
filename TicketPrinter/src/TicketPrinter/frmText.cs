using System;
using System.Windows.Forms;

namespace TicketPrinter
{
    public partial class FrmText : Form
    {
        private PrinterSettings m_parent;

        public FrmText(PrinterSettings frm1)
        {
            InitializeComponent();
            this.m_parent = frm1;
        }

        private void CmdOk_Click(object sender, EventArgs e)
        {
            string text = TxtText.Text;
            this.Close();
            m_parent.Transmit(text, false);
            m_parent.Display_Text("Sent text " + text + " to the printer.");
        }

        private void CmdCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
