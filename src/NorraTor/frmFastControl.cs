/*
 * The main form lives hidden behind a tray icon: it cannot become visible until ShowAfterhide is
 * called, and a user close only hides it. Its menus forward to ProgramCore for exit, update and
 * PNG printing. The first Shown event hands the form to ProgramCore.StartForm.
 */
using System;
using System.Windows.Forms;

namespace LordeRix
{
    public partial class frmFastControl : Form
    {
        bool allowshowdisplay;
        public frmFastControl()
        {
            InitializeComponent();
            Tray.Text = $"NorraTor {ProgramCore.GetApplicationExeDateStamp()}";
        }

        private void frmFastControl_Load(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.Exit();
        }

        private void menuUpdate_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.Update();
        }

        private void menuTrayExit_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.Exit();
        }

        private void menuTrayUpdate_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.Update();
        }

        private void menuTrayStatus_Click(object sender, EventArgs e)
        {
            ShowAfterhide();
        }

        private void Tray_Click(object sender, EventArgs e)
        {

        }

        private void frmFastControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is cancelled; Application.Exit and system shutdown still close the
            // form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Hide();
                e.Cancel = true;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // Until allowshowdisplay is set, every request to show is turned into a hide, so
            // Application.Run does not display the form at start.
            base.SetVisibleCore(allowshowdisplay ? value : allowshowdisplay);
        }

        public void ShowAfterhide()
        {
            allowshowdisplay = true;
            // This toggles visibility, so the same tray click or menu item both shows and hides
            // the form.
            this.Visible = !this.Visible;
        }

        private void menuTray_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void menuTrayRoot_Click(object sender, EventArgs e)
        {

        }

        private void Tray_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ShowAfterhide();
            }
        }

        private void frmFastControl_Shown(object sender, EventArgs e)
        {
            // StartForm fills the labels and log and runs SelfTest, so all of that waits until the
            // form is first shown.
            ProgramCore.Instance.StartForm(this);
        }

        private void mnuPrintPng_Click(object sender, EventArgs e)
        {
            ProgramCore.Instance.PrintPngFromFile();
        }

        private void lblProductName_Click(object sender, EventArgs e)
        {

        }
    }
}
