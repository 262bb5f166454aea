/*
 * Lets the user choose an image format and asks the parent PrinterSettings to print or download a
 * file of that format, or to clear the printer's download space. The format is kept in file_type,
 * which is set to "pcx" on load and is then changed by the format radio buttons' CheckedChanged
 * handlers.
 */
using System;
using System.Windows.Forms;


namespace TicketPrinter
{
    public partial class FrmGraphics : Form
    {
        private PrinterSettings m_parent;
        public string file_type;

        public FrmGraphics(PrinterSettings frm1)
        {
            InitializeComponent();
            this.m_parent = frm1;
        }

        private void FrmGraphics_Load(object sender, EventArgs e)
        {
            file_type = "pcx";
        }

        private void OptPcx_CheckedChanged(object sender, EventArgs e)
        {
            file_type = "pcx";
        }

        private void OptJpg_CheckedChanged(object sender, EventArgs e)
        {
            file_type = "jpg";
        }

        private void OptBmp_CheckedChanged(object sender, EventArgs e)
        {
            file_type = "bmp";
        }

        private void CmdDown_Click(object sender, EventArgs e)
        {
            // Download and print share select_file with the current format; only the second
            // argument differs, 0 here and 1 for print.
            this.m_parent.select_file(this.file_type, 0);
        }

        private void CmdPrint_Click(object sender, EventArgs e)
        {
            this.m_parent.select_file(this.file_type, 1);
        }

        private void CmdClearDown_Click(object sender, EventArgs e)
        {
            this.m_parent.clear_download_space();
        }
    }
}
