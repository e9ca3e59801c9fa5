/*
 * The main window for one database path. The constructor fills the fields with the login and
 * password stored by ConfXML. A click saves them and hands the form to Manager.DoSynchronisation,
 * which can then report back through the public setters for the progress bar, the state label and
 * the button.
 */
using System;
using System.Windows.Forms;
using WelroTro.Controller;

namespace WelroTro
{
    /// <summary>
    /// The main window: the login and password of the database, the button that saves them and
    /// starts the synchronisation, and its progress.
    /// </summary>
    public class Demar : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelLogin;
        private Label labelMdp;
        private TextBox textBoxLogin;
        private TextBox textBoxMdp;
        private Button buttonSynchro;
        private ProgressBar progressBar;
        private Label labelEtat;

        private string m_basePath;
        private ConfXML m_conf;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.labelLogin = new System.Windows.Forms.Label();
            this.labelMdp = new System.Windows.Forms.Label();
            this.textBoxLogin = new System.Windows.Forms.TextBox();
            this.textBoxMdp = new System.Windows.Forms.TextBox();
            this.buttonSynchro = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelEtat = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelLogin
            // 
            this.labelLogin.AutoSize = true;
            this.labelLogin.Location = new System.Drawing.Point(12, 15);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Text = "Identifiant :";
            // 
            // labelMdp
            // 
            this.labelMdp.AutoSize = true;
            this.labelMdp.Location = new System.Drawing.Point(12, 44);
            this.labelMdp.Name = "labelMdp";
            this.labelMdp.Text = "Mot de passe :";
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Location = new System.Drawing.Point(110, 12);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new System.Drawing.Size(250, 20);
            this.textBoxLogin.TabIndex = 0;
            // 
            // textBoxMdp
            // 
            this.textBoxMdp.Location = new System.Drawing.Point(110, 41);
            this.textBoxMdp.Name = "textBoxMdp";
            this.textBoxMdp.PasswordChar = '*';
            this.textBoxMdp.Size = new System.Drawing.Size(250, 20);
            this.textBoxMdp.TabIndex = 1;
            // 
            // buttonSynchro
            // 
            this.buttonSynchro.Location = new System.Drawing.Point(110, 70);
            this.buttonSynchro.Name = "buttonSynchro";
            this.buttonSynchro.Size = new System.Drawing.Size(250, 25);
            this.buttonSynchro.TabIndex = 2;
            this.buttonSynchro.Text = "Synchroniser";
            this.buttonSynchro.UseVisualStyleBackColor = true;
            this.buttonSynchro.Click += new System.EventHandler(this.buttonSynchro_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 106);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(348, 20);
            // 
            // labelEtat
            // 
            this.labelEtat.AutoSize = true;
            this.labelEtat.Location = new System.Drawing.Point(12, 134);
            this.labelEtat.Name = "labelEtat";
            // 
            // Demar
            // 
            this.AcceptButton = this.buttonSynchro;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 160);
            this.Controls.Add(this.labelLogin);
            this.Controls.Add(this.labelMdp);
            this.Controls.Add(this.textBoxLogin);
            this.Controls.Add(this.textBoxMdp);
            this.Controls.Add(this.buttonSynchro);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelEtat);
            this.Name = "Demar";
            this.Text = "WelroTro";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public Demar(string basePath)
        {
            InitializeComponent();
            m_basePath = basePath;
            m_conf = new ConfXML(basePath);
            textBoxLogin.Text = m_conf.Getlogin();
            textBoxMdp.Text = m_conf.GetMdp();
        }

        private void buttonSynchro_Click(object sender, EventArgs e)
        {
            // Saved before the run starts, so the typed values stay stored even if the
            // synchronisation throws.
            m_conf.SetConf(textBoxLogin.Text, textBoxMdp.Text);
            // Blocks a second click from starting another run. Only SetButtonEnabled turns the
            // button back on.
            SetButtonEnabled(false);
            new Manager().DoSynchronisation(this, m_basePath, m_conf);
        }

        /// <summary>
        /// InitializeComponent sets no range, so the bar keeps 0..100. A value outside that range
        /// makes ProgressBar throw ArgumentOutOfRangeException.
        /// </summary>
        public void setProgressBarValue(int value)
        {
            progressBar.Value = value;
        }

        public void setLabelText(string text)
        {
            labelEtat.Text = text;
        }

        public void SetButtonEnabled(bool enabled)
        {
            buttonSynchro.Enabled = enabled;
        }
    }
}
