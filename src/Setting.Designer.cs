namespace DrasaDex
{
    partial class Setting
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Setting));
            this.txtProxyAddr = new System.Windows.Forms.TextBox();
            this.chkProxies = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.closebtn = new System.Windows.Forms.Button();
            this.lblproxy = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // txtProxyAddr
            // 
            this.txtProxyAddr.Location = new System.Drawing.Point(10, 39);
            this.txtProxyAddr.Margin = new System.Windows.Forms.Padding(2);
            this.txtProxyAddr.Multiline = true;
            this.txtProxyAddr.Name = "txtProxyAddr";
            this.txtProxyAddr.Size = new System.Drawing.Size(431, 128);
            this.txtProxyAddr.TabIndex = 0;
            // 
            // chkProxies
            // 
            this.chkProxies.AutoSize = true;
            this.chkProxies.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkProxies.Location = new System.Drawing.Point(10, 171);
            this.chkProxies.Margin = new System.Windows.Forms.Padding(2);
            this.chkProxies.Name = "chkProxies";
            this.chkProxies.Size = new System.Drawing.Size(100, 21);
            this.chkProxies.TabIndex = 1;
            this.chkProxies.Text = "Use Proxy";
            this.chkProxies.UseVisualStyleBackColor = true;
            this.chkProxies.CheckedChanged += new System.EventHandler(this.chkProxies_IsChecked);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(250, 242);
            this.button1.Margin = new System.Windows.Forms.Padding(2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 27);
            this.button1.TabIndex = 4;
            this.button1.Text = "Save";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // closebtn
            // 
            this.closebtn.Location = new System.Drawing.Point(347, 243);
            this.closebtn.Margin = new System.Windows.Forms.Padding(2);
            this.closebtn.Name = "closebtn";
            this.closebtn.Size = new System.Drawing.Size(94, 27);
            this.closebtn.TabIndex = 5;
            this.closebtn.Text = "Close";
            this.closebtn.UseVisualStyleBackColor = true;
            this.closebtn.Click += new System.EventHandler(this.closebtn_Click);
            // 
            // lblproxy
            // 
            this.lblproxy.AutoSize = true;
            this.lblproxy.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblproxy.Location = new System.Drawing.Point(8, 15);
            this.lblproxy.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblproxy.Name = "lblproxy";
            this.lblproxy.Size = new System.Drawing.Size(129, 17);
            this.lblproxy.TabIndex = 6;
            this.lblproxy.Text = "Proxy Addresses";
            this.lblproxy.UseMnemonic = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox1.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.richTextBox1.Location = new System.Drawing.Point(19, 204);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(227, 66);
            this.richTextBox1.TabIndex = 9;
            this.richTextBox1.Text = "Examples: \n203.0.113.22 \n203.0.113.22:8444 [with port] \n203.0.113.23:8444(user|pass123)\n [with port and login, password]";
            // 
            // Setting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 280);
            this.Controls.Add(this.closebtn);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.lblproxy);
            this.Controls.Add(this.chkProxies);
            this.Controls.Add(this.txtProxyAddr);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "Setting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setting";
            this.Load += new System.EventHandler(this.Setting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtProxyAddr;
        private System.Windows.Forms.CheckBox chkProxies;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button closebtn;
        private System.Windows.Forms.Label lblproxy;
        private System.Windows.Forms.RichTextBox richTextBox1;
    }
}
