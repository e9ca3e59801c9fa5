/*
 * Dialog that lists, in two read-only text boxes, the fields on which two versions of a record
 * differ, with one button per side whose DialogResult tells the caller which side to keep.
 * setComparaisonData fills both boxes and must be called before the dialog is shown. The two
 * checkboxes copy their state into _choiceGlobal and _choiceCurrent whenever they are toggled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace WelroTro.view
{
    /// <summary>
    /// A conflict dialog that shows differing fields side by side. Soraya returns DialogResult.Yes
    /// and DalroVio returns DialogResult.No.
    /// </summary>
    public class UserAsk : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button buttonSoraya;
        private Button buttonDalroVio;
        private CheckBox choiceGlobal;
        private CheckBox choiceCurrent;
        private Label labelSoraya;
        private Label labelDalroVio;
        private Label labelSelectData;
        private TextBox dataDalroVio;
        private TextBox dataSoraya;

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
            this.buttonSoraya = new System.Windows.Forms.Button();
            this.buttonDalroVio = new System.Windows.Forms.Button();
            this.choiceGlobal = new System.Windows.Forms.CheckBox();
            this.choiceCurrent = new System.Windows.Forms.CheckBox();
            this.labelSoraya = new System.Windows.Forms.Label();
            this.labelDalroVio = new System.Windows.Forms.Label();
            this.labelSelectData = new System.Windows.Forms.Label();
            this.dataDalroVio = new System.Windows.Forms.TextBox();
            this.dataSoraya = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonSoraya
            // 
            this.buttonSoraya.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.buttonSoraya.Location = new System.Drawing.Point(178, 283);
            this.buttonSoraya.Name = "buttonSoraya";
            this.buttonSoraya.Size = new System.Drawing.Size(125, 25);
            this.buttonSoraya.TabIndex = 3;
            this.buttonSoraya.Text = "Soraya";
            this.buttonSoraya.UseVisualStyleBackColor = true;
            // 
            // buttonDalroVio
            // 
            this.buttonDalroVio.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonDalroVio.Location = new System.Drawing.Point(309, 283);
            this.buttonDalroVio.Name = "buttonDalroVio";
            this.buttonDalroVio.Size = new System.Drawing.Size(125, 25);
            this.buttonDalroVio.TabIndex = 4;
            this.buttonDalroVio.Text = "DalroVio";
            this.buttonDalroVio.UseVisualStyleBackColor = true;
            // 
            // choiceGlobal
            // 
            this.choiceGlobal.AutoSize = true;
            this.choiceGlobal.Location = new System.Drawing.Point(158, 232);
            this.choiceGlobal.Name = "choiceGlobal";
            this.choiceGlobal.Size = new System.Drawing.Size(110, 17);
            this.choiceGlobal.TabIndex = 1;
            this.choiceGlobal.Text = "Toujours ce choix";
            this.choiceGlobal.UseVisualStyleBackColor = true;
            this.choiceGlobal.CheckedChanged += new System.EventHandler(this.choiceGlobal_CheckedChanged);
            // 
            // choiceCurrent
            // 
            this.choiceCurrent.AutoSize = true;
            this.choiceCurrent.Location = new System.Drawing.Point(274, 232);
            this.choiceCurrent.Name = "choiceCurrent";
            this.choiceCurrent.Size = new System.Drawing.Size(214, 17);
            this.choiceCurrent.TabIndex = 2;
            this.choiceCurrent.Text = "Toujours ce choix pour les Prescripteurs";
            this.choiceCurrent.UseVisualStyleBackColor = true;
            this.choiceCurrent.CheckedChanged += new System.EventHandler(this.choiceCurrent_CheckedChanged);
            // 
            // labelSoraya
            // 
            this.labelSoraya.AutoSize = true;
            this.labelSoraya.Location = new System.Drawing.Point(12, 9);
            this.labelSoraya.Name = "labelSoraya";
            this.labelSoraya.Size = new System.Drawing.Size(86, 13);
            this.labelSoraya.TabIndex = 6;
            this.labelSoraya.Text = "Données Soraya";
            // 
            // labelDalroVio
            // 
            this.labelDalroVio.AutoSize = true;
            this.labelDalroVio.Location = new System.Drawing.Point(493, 9);
            this.labelDalroVio.Name = "labelDalroVio";
            this.labelDalroVio.Size = new System.Drawing.Size(106, 13);
            this.labelDalroVio.TabIndex = 7;
            this.labelDalroVio.Text = "Données DalroVio";
            // 
            // labelSelectData
            // 
            this.labelSelectData.AutoSize = true;
            this.labelSelectData.Location = new System.Drawing.Point(206, 267);
            this.labelSelectData.Name = "labelSelectData";
            this.labelSelectData.Size = new System.Drawing.Size(193, 13);
            this.labelSelectData.TabIndex = 9;
            this.labelSelectData.Text = "Séléctionnez les données à conserver :";
            // 
            // dataDalroVio
            // 
            this.dataDalroVio.Location = new System.Drawing.Point(310, 29);
            this.dataDalroVio.Multiline = true;
            this.dataDalroVio.Name = "dataDalroVio";
            this.dataDalroVio.ReadOnly = true;
            this.dataDalroVio.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.dataDalroVio.Size = new System.Drawing.Size(289, 197);
            this.dataDalroVio.TabIndex = 10;
            this.dataDalroVio.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // dataSoraya
            // 
            this.dataSoraya.Location = new System.Drawing.Point(14, 29);
            this.dataSoraya.Multiline = true;
            this.dataSoraya.Name = "dataSoraya";
            this.dataSoraya.ReadOnly = true;
            this.dataSoraya.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.dataSoraya.Size = new System.Drawing.Size(289, 197);
            this.dataSoraya.TabIndex = 11;
            this.dataSoraya.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // UserAsk
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 320);
            this.Controls.Add(this.dataSoraya);
            this.Controls.Add(this.dataDalroVio);
            this.Controls.Add(this.labelSelectData);
            this.Controls.Add(this.labelDalroVio);
            this.Controls.Add(this.labelSoraya);
            this.Controls.Add(this.choiceCurrent);
            this.Controls.Add(this.choiceGlobal);
            this.Controls.Add(this.buttonDalroVio);
            this.Controls.Add(this.buttonSoraya);
            this.Name = "UserAsk";
            this.Text = "Conflit de Données";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Kept in sync with the checkboxes by their CheckedChanged handlers. Nothing stops both
        /// from being true at once.
        /// </summary>
        public bool _choiceGlobal { get; set; }
        public bool _choiceCurrent { get; set; }

        public UserAsk()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overwrites any earlier text, so the dialog can be refilled. Nothing changes if either
        /// side is null or the Soraya root has an empty name.
        /// </summary>
        public void setComparaisonData(XElement sorayaData, XElement dalroVioData)
        {
            if (sorayaData == null || dalroVioData == null) return;

            String type = sorayaData.Name.ToString();
            if (type == "") return;

            dataSoraya.Text = type.Replace('_', ' ') + Environment.NewLine;
            dataDalroVio.Text = type.Replace('_', ' ') + Environment.NewLine;
            // Uses the raw element name plus "s", while the headers above replace underscores with
            // spaces.
            choiceCurrent.Text = "Toujours ce choix pour les " + type + "s";

            // Only fields present on the DalroVio side are compared, so a field that exists only
            // in sorayaData is never listed.
            foreach (XElement el in dalroVioData.Elements())
            {
                XElement el2 = Controller.Tools.findElementByName(sorayaData, el.Name.ToString());
                if (el2 == null)
                {
                    // A field missing on the Soraya side is listed with an empty Soraya value.
                    AddElementToCompare(el2, el); continue;
                }
                try
                {
                    // The two sides write dates in different formats: DalroVio uses dd/MM/yyyy and
                    // Soraya uses yyyy-MM-dd. For example, "05/03/2001" equals "2001-03-05", so
                    // that field is not listed.
                    DateTime dalroVioDate = DateTime.ParseExact(el.Value, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime sorayaDate = DateTime.ParseExact(el2.Value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    if (!dalroVioDate.Equals(sorayaDate))
                    {
                        AddElementToCompare(el2, el); continue;
                    }
                }
                catch (Exception){
                    // Reached when either value is not a date in its expected format. The
                    // comparison ignores case, so "dupont" and "DUPONT" are not listed.
                    if (el.Value.ToUpper() != el2.Value.ToUpper())
                    {
                        AddElementToCompare(el2, el);
                    }
                }
            }
        }

        private void AddElementToCompare(XElement sorayaElement, XElement dalroVioElement)
        {
            // The field name comes from whichever side is present, with the Soraya side tried
            // first.
            string name = sorayaElement != null ? sorayaElement.Name.ToString() : dalroVioElement != null ? dalroVioElement.Name.ToString() : "";
            dataSoraya.Text += name + " - " + (sorayaElement != null ? sorayaElement.Value : "") + Environment.NewLine;
            dataDalroVio.Text += name + " - " + (dalroVioElement != null ? dalroVioElement.Value : "") + Environment.NewLine;
        }

        private void choiceGlobal_CheckedChanged(object sender, EventArgs e)
        {
            _choiceGlobal = choiceGlobal.Checked;
        }

        private void choiceCurrent_CheckedChanged(object sender, EventArgs e)
        {
            _choiceCurrent = choiceCurrent.Checked;
        }
    }
}
