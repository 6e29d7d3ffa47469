namespace TsaClientApplication
{
    partial class Form1
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTsaServer = new System.Windows.Forms.Label();
            this.comboBoxTsaServer = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelTsaServer
            // 
            this.labelTsaServer.AutoSize = true;
            this.labelTsaServer.Location = new System.Drawing.Point(12, 15);
            this.labelTsaServer.Name = "labelTsaServer";
            this.labelTsaServer.Size = new System.Drawing.Size(68, 13);
            this.labelTsaServer.TabIndex = 0;
            this.labelTsaServer.Text = "TSA server:";
            // 
            // comboBoxTsaServer
            // 
            this.comboBoxTsaServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTsaServer.Location = new System.Drawing.Point(130, 12);
            this.comboBoxTsaServer.Name = "comboBoxTsaServer";
            this.comboBoxTsaServer.Size = new System.Drawing.Size(526, 21);
            this.comboBoxTsaServer.TabIndex = 1;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 48);
            this.Controls.Add(this.comboBoxTsaServer);
            this.Controls.Add(this.labelTsaServer);
            this.Name = "Form1";
            this.Text = "Time-Stamp klijent";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTsaServer;
        private System.Windows.Forms.ComboBox comboBoxTsaServer;
        private System.ComponentModel.IContainer components = null;
    }
}
