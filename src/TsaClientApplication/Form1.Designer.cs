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
            this.labelDokument = new System.Windows.Forms.Label();
            this.textBoxDokument = new System.Windows.Forms.TextBox();
            this.buttonDokument = new System.Windows.Forms.Button();
            this.labelHashAlgoritam = new System.Windows.Forms.Label();
            this.comboBoxHashAlgoritam = new System.Windows.Forms.ComboBox();
            this.labelHash = new System.Windows.Forms.Label();
            this.textBoxHash = new System.Windows.Forms.TextBox();
            this.labelNonce = new System.Windows.Forms.Label();
            this.textBoxNonce = new System.Windows.Forms.TextBox();
            this.labelPolicy = new System.Windows.Forms.Label();
            this.textBoxPolicy = new System.Windows.Forms.TextBox();
            this.checkBoxCertReq = new System.Windows.Forms.CheckBox();
            this.labelAutorizacija = new System.Windows.Forms.Label();
            this.comboBoxAutorizacija = new System.Windows.Forms.ComboBox();
            this.labelKorisnik = new System.Windows.Forms.Label();
            this.textBoxKorisnik = new System.Windows.Forms.TextBox();
            this.labelLozinka = new System.Windows.Forms.Label();
            this.textBoxLozinka = new System.Windows.Forms.TextBox();
            this.buttonPosalji = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.buttonOtvori = new System.Windows.Forms.Button();
            this.buttonLanac = new System.Windows.Forms.Button();
            this.textBoxRezultat = new System.Windows.Forms.TextBox();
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
            // labelDokument
            // 
            this.labelDokument.AutoSize = true;
            this.labelDokument.Location = new System.Drawing.Point(12, 42);
            this.labelDokument.Name = "labelDokument";
            this.labelDokument.Size = new System.Drawing.Size(59, 13);
            this.labelDokument.TabIndex = 2;
            this.labelDokument.Text = "Dokument:";
            // 
            // textBoxDokument
            // 
            this.textBoxDokument.Location = new System.Drawing.Point(130, 39);
            this.textBoxDokument.Name = "textBoxDokument";
            this.textBoxDokument.ReadOnly = true;
            this.textBoxDokument.Size = new System.Drawing.Size(400, 20);
            this.textBoxDokument.TabIndex = 3;
            // 
            // buttonDokument
            // 
            this.buttonDokument.Location = new System.Drawing.Point(536, 37);
            this.buttonDokument.Name = "buttonDokument";
            this.buttonDokument.Size = new System.Drawing.Size(120, 23);
            this.buttonDokument.TabIndex = 4;
            this.buttonDokument.Text = "Izaberi dokument...";
            this.buttonDokument.UseVisualStyleBackColor = true;
            this.buttonDokument.Click += new System.EventHandler(this.buttonDokument_Click);
            // 
            // labelHashAlgoritam
            // 
            this.labelHashAlgoritam.AutoSize = true;
            this.labelHashAlgoritam.Location = new System.Drawing.Point(12, 69);
            this.labelHashAlgoritam.Name = "labelHashAlgoritam";
            this.labelHashAlgoritam.Size = new System.Drawing.Size(84, 13);
            this.labelHashAlgoritam.TabIndex = 5;
            this.labelHashAlgoritam.Text = "Hash algoritam:";
            // 
            // comboBoxHashAlgoritam
            // 
            this.comboBoxHashAlgoritam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHashAlgoritam.Items.AddRange(new object[] {
            "SHA1",
            "SHA224",
            "SHA256",
            "SHA384",
            "SHA512",
            "MD5",
            "RIPEMD128",
            "RIPEMD160",
            "RIPEMD256",
            "GOST R 34.11-94"});
            this.comboBoxHashAlgoritam.Location = new System.Drawing.Point(130, 66);
            this.comboBoxHashAlgoritam.Name = "comboBoxHashAlgoritam";
            this.comboBoxHashAlgoritam.Size = new System.Drawing.Size(160, 21);
            this.comboBoxHashAlgoritam.TabIndex = 6;
            this.comboBoxHashAlgoritam.SelectedIndexChanged += new System.EventHandler(this.comboBoxHashAlgoritam_SelectedIndexChanged);
            // 
            // labelHash
            // 
            this.labelHash.AutoSize = true;
            this.labelHash.Location = new System.Drawing.Point(12, 96);
            this.labelHash.Name = "labelHash";
            this.labelHash.Size = new System.Drawing.Size(80, 13);
            this.labelHash.TabIndex = 7;
            this.labelHash.Text = "Hash (Base64):";
            // 
            // textBoxHash
            // 
            this.textBoxHash.Location = new System.Drawing.Point(130, 93);
            this.textBoxHash.Name = "textBoxHash";
            this.textBoxHash.Size = new System.Drawing.Size(526, 20);
            this.textBoxHash.TabIndex = 8;
            // 
            // labelNonce
            // 
            this.labelNonce.AutoSize = true;
            this.labelNonce.Location = new System.Drawing.Point(12, 123);
            this.labelNonce.Name = "labelNonce";
            this.labelNonce.Size = new System.Drawing.Size(42, 13);
            this.labelNonce.TabIndex = 9;
            this.labelNonce.Text = "Nonce:";
            // 
            // textBoxNonce
            // 
            this.textBoxNonce.Location = new System.Drawing.Point(130, 120);
            this.textBoxNonce.Name = "textBoxNonce";
            this.textBoxNonce.Size = new System.Drawing.Size(160, 20);
            this.textBoxNonce.TabIndex = 10;
            // 
            // labelPolicy
            // 
            this.labelPolicy.AutoSize = true;
            this.labelPolicy.Location = new System.Drawing.Point(300, 123);
            this.labelPolicy.Name = "labelPolicy";
            this.labelPolicy.Size = new System.Drawing.Size(90, 13);
            this.labelPolicy.TabIndex = 11;
            this.labelPolicy.Text = "TSA Policy OID:";
            // 
            // textBoxPolicy
            // 
            this.textBoxPolicy.Location = new System.Drawing.Point(400, 120);
            this.textBoxPolicy.Name = "textBoxPolicy";
            this.textBoxPolicy.Size = new System.Drawing.Size(256, 20);
            this.textBoxPolicy.TabIndex = 12;
            // 
            // checkBoxCertReq
            // 
            this.checkBoxCertReq.AutoSize = true;
            this.checkBoxCertReq.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCertReq.Checked = true;
            this.checkBoxCertReq.Location = new System.Drawing.Point(130, 146);
            this.checkBoxCertReq.Name = "checkBoxCertReq";
            this.checkBoxCertReq.Size = new System.Drawing.Size(300, 17);
            this.checkBoxCertReq.TabIndex = 13;
            this.checkBoxCertReq.Text = "Zahtevaj sertifikate TSA (certReq)";
            this.checkBoxCertReq.UseVisualStyleBackColor = true;
            // 
            // labelAutorizacija
            // 
            this.labelAutorizacija.AutoSize = true;
            this.labelAutorizacija.Location = new System.Drawing.Point(12, 172);
            this.labelAutorizacija.Name = "labelAutorizacija";
            this.labelAutorizacija.Size = new System.Drawing.Size(70, 13);
            this.labelAutorizacija.TabIndex = 14;
            this.labelAutorizacija.Text = "Autorizacija:";
            // 
            // comboBoxAutorizacija
            // 
            this.comboBoxAutorizacija.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAutorizacija.Location = new System.Drawing.Point(130, 169);
            this.comboBoxAutorizacija.Name = "comboBoxAutorizacija";
            this.comboBoxAutorizacija.Size = new System.Drawing.Size(160, 21);
            this.comboBoxAutorizacija.TabIndex = 15;
            // 
            // labelKorisnik
            // 
            this.labelKorisnik.AutoSize = true;
            this.labelKorisnik.Location = new System.Drawing.Point(12, 199);
            this.labelKorisnik.Name = "labelKorisnik";
            this.labelKorisnik.Size = new System.Drawing.Size(83, 13);
            this.labelKorisnik.TabIndex = 16;
            this.labelKorisnik.Text = "Korisničko ime:";
            // 
            // textBoxKorisnik
            // 
            this.textBoxKorisnik.Location = new System.Drawing.Point(130, 196);
            this.textBoxKorisnik.Name = "textBoxKorisnik";
            this.textBoxKorisnik.Size = new System.Drawing.Size(160, 20);
            this.textBoxKorisnik.TabIndex = 17;
            // 
            // labelLozinka
            // 
            this.labelLozinka.AutoSize = true;
            this.labelLozinka.Location = new System.Drawing.Point(300, 199);
            this.labelLozinka.Name = "labelLozinka";
            this.labelLozinka.Size = new System.Drawing.Size(47, 13);
            this.labelLozinka.TabIndex = 18;
            this.labelLozinka.Text = "Lozinka:";
            // 
            // textBoxLozinka
            // 
            this.textBoxLozinka.Location = new System.Drawing.Point(400, 196);
            this.textBoxLozinka.Name = "textBoxLozinka";
            this.textBoxLozinka.PasswordChar = '*';
            this.textBoxLozinka.Size = new System.Drawing.Size(256, 20);
            this.textBoxLozinka.TabIndex = 19;
            // 
            // buttonPosalji
            // 
            this.buttonPosalji.Location = new System.Drawing.Point(130, 226);
            this.buttonPosalji.Name = "buttonPosalji";
            this.buttonPosalji.Size = new System.Drawing.Size(120, 23);
            this.buttonPosalji.TabIndex = 20;
            this.buttonPosalji.Text = "Pošalji zahtev";
            this.buttonPosalji.UseVisualStyleBackColor = true;
            this.buttonPosalji.Click += new System.EventHandler(this.buttonPosalji_Click);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(256, 226);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(120, 23);
            this.buttonTest.TabIndex = 21;
            this.buttonTest.Text = "Test servera";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // buttonOtvori
            // 
            this.buttonOtvori.Location = new System.Drawing.Point(382, 226);
            this.buttonOtvori.Name = "buttonOtvori";
            this.buttonOtvori.Size = new System.Drawing.Size(120, 23);
            this.buttonOtvori.TabIndex = 22;
            this.buttonOtvori.Text = "Otvori fajl...";
            this.buttonOtvori.UseVisualStyleBackColor = true;
            this.buttonOtvori.Click += new System.EventHandler(this.buttonOtvori_Click);
            // 
            // buttonLanac
            // 
            this.buttonLanac.Location = new System.Drawing.Point(508, 226);
            this.buttonLanac.Name = "buttonLanac";
            this.buttonLanac.Size = new System.Drawing.Size(148, 23);
            this.buttonLanac.TabIndex = 23;
            this.buttonLanac.Text = "Lanac sertifikata";
            this.buttonLanac.UseVisualStyleBackColor = true;
            this.buttonLanac.Click += new System.EventHandler(this.buttonLanac_Click);
            // 
            // textBoxRezultat
            // 
            this.textBoxRezultat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRezultat.Location = new System.Drawing.Point(12, 262);
            this.textBoxRezultat.Multiline = true;
            this.textBoxRezultat.Name = "textBoxRezultat";
            this.textBoxRezultat.ReadOnly = true;
            this.textBoxRezultat.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxRezultat.Size = new System.Drawing.Size(644, 330);
            this.textBoxRezultat.TabIndex = 24;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 604);
            this.Controls.Add(this.textBoxRezultat);
            this.Controls.Add(this.buttonLanac);
            this.Controls.Add(this.buttonOtvori);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonPosalji);
            this.Controls.Add(this.textBoxLozinka);
            this.Controls.Add(this.labelLozinka);
            this.Controls.Add(this.textBoxKorisnik);
            this.Controls.Add(this.labelKorisnik);
            this.Controls.Add(this.comboBoxAutorizacija);
            this.Controls.Add(this.labelAutorizacija);
            this.Controls.Add(this.checkBoxCertReq);
            this.Controls.Add(this.textBoxPolicy);
            this.Controls.Add(this.labelPolicy);
            this.Controls.Add(this.textBoxNonce);
            this.Controls.Add(this.labelNonce);
            this.Controls.Add(this.textBoxHash);
            this.Controls.Add(this.labelHash);
            this.Controls.Add(this.comboBoxHashAlgoritam);
            this.Controls.Add(this.labelHashAlgoritam);
            this.Controls.Add(this.buttonDokument);
            this.Controls.Add(this.textBoxDokument);
            this.Controls.Add(this.labelDokument);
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
        private System.Windows.Forms.Label labelDokument;
        private System.Windows.Forms.TextBox textBoxDokument;
        private System.Windows.Forms.Button buttonDokument;
        private System.Windows.Forms.Label labelHashAlgoritam;
        private System.Windows.Forms.ComboBox comboBoxHashAlgoritam;
        private System.Windows.Forms.Label labelHash;
        private System.Windows.Forms.TextBox textBoxHash;
        private System.Windows.Forms.Label labelNonce;
        private System.Windows.Forms.TextBox textBoxNonce;
        private System.Windows.Forms.Label labelPolicy;
        private System.Windows.Forms.TextBox textBoxPolicy;
        private System.Windows.Forms.CheckBox checkBoxCertReq;
        private System.Windows.Forms.Label labelAutorizacija;
        private System.Windows.Forms.ComboBox comboBoxAutorizacija;
        private System.Windows.Forms.Label labelKorisnik;
        private System.Windows.Forms.TextBox textBoxKorisnik;
        private System.Windows.Forms.Label labelLozinka;
        private System.Windows.Forms.TextBox textBoxLozinka;
        private System.Windows.Forms.Button buttonPosalji;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.Button buttonOtvori;
        private System.Windows.Forms.Button buttonLanac;
        private System.Windows.Forms.TextBox textBoxRezultat;
        private System.ComponentModel.IContainer components = null;
    }
}
