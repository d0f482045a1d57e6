namespace SecureMagDemo
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.btn_Clear = new System.Windows.Forms.Button();
            this.btn_Send = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtLoadSN = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnLoadSN = new System.Windows.Forms.Button();
            this.btn_UsbVCOM = new System.Windows.Forms.Button();
            this.btn_UsbKb = new System.Windows.Forms.Button();
            this.btn_UsbHid = new System.Windows.Forms.Button();
            this.btn_ReadFW = new System.Windows.Forms.Button();
            this.btn_OpenClose = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cbb_devlist = new System.Windows.Forms.ComboBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rbtnSI = new System.Windows.Forms.RadioButton();
            this.rbtnSTX = new System.Windows.Forms.RadioButton();
            this.checkBox_Output = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbb_CmdInput = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tx_ReceiveData = new System.Windows.Forms.TextBox();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_Clear
            // 
            this.btn_Clear.Location = new System.Drawing.Point(325, 105);
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Size = new System.Drawing.Size(85, 28);
            this.btn_Clear.TabIndex = 7;
            this.btn_Clear.Text = "Clear";
            this.btn_Clear.UseVisualStyleBackColor = true;
            this.btn_Clear.Click += new System.EventHandler(this.btn_Clear_Click);
            // 
            // btn_Send
            // 
            this.btn_Send.Location = new System.Drawing.Point(325, 71);
            this.btn_Send.Name = "btn_Send";
            this.btn_Send.Size = new System.Drawing.Size(85, 28);
            this.btn_Send.TabIndex = 5;
            this.btn_Send.Text = "Send";
            this.btn_Send.UseVisualStyleBackColor = true;
            this.btn_Send.Click += new System.EventHandler(this.btn_Send_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtLoadSN);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.btnLoadSN);
            this.groupBox2.Controls.Add(this.btn_UsbVCOM);
            this.groupBox2.Controls.Add(this.btn_UsbKb);
            this.groupBox2.Controls.Add(this.btn_UsbHid);
            this.groupBox2.Controls.Add(this.btn_ReadFW);
            this.groupBox2.Location = new System.Drawing.Point(15, 65);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(355, 94);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Function";
            // 
            // txtLoadSN
            // 
            this.txtLoadSN.Location = new System.Drawing.Point(12, 67);
            this.txtLoadSN.Name = "txtLoadSN";
            this.txtLoadSN.Size = new System.Drawing.Size(246, 20);
            this.txtLoadSN.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Load Serial Number";
            // 
            // btnLoadSN
            // 
            this.btnLoadSN.Location = new System.Drawing.Point(264, 65);
            this.btnLoadSN.Name = "btnLoadSN";
            this.btnLoadSN.Size = new System.Drawing.Size(75, 23);
            this.btnLoadSN.TabIndex = 6;
            this.btnLoadSN.Text = "Load";
            this.btnLoadSN.UseVisualStyleBackColor = true;
            this.btnLoadSN.Click += new System.EventHandler(this.btnLoadSN_Click);
            // 
            // btn_UsbVCOM
            // 
            this.btn_UsbVCOM.Location = new System.Drawing.Point(179, 21);
            this.btn_UsbVCOM.Name = "btn_UsbVCOM";
            this.btn_UsbVCOM.Size = new System.Drawing.Size(79, 25);
            this.btn_UsbVCOM.TabIndex = 5;
            this.btn_UsbVCOM.Text = "V-COM";
            this.btn_UsbVCOM.UseVisualStyleBackColor = true;
            this.btn_UsbVCOM.Click += new System.EventHandler(this.btn_UsbVCOM_Click);
            // 
            // btn_UsbKb
            // 
            this.btn_UsbKb.Location = new System.Drawing.Point(6, 21);
            this.btn_UsbKb.Name = "btn_UsbKb";
            this.btn_UsbKb.Size = new System.Drawing.Size(79, 25);
            this.btn_UsbKb.TabIndex = 4;
            this.btn_UsbKb.Text = "HID KB";
            this.btn_UsbKb.UseVisualStyleBackColor = true;
            this.btn_UsbKb.Click += new System.EventHandler(this.btn_UsbKb_Click);
            // 
            // btn_UsbHid
            // 
            this.btn_UsbHid.Location = new System.Drawing.Point(91, 21);
            this.btn_UsbHid.Name = "btn_UsbHid";
            this.btn_UsbHid.Size = new System.Drawing.Size(79, 25);
            this.btn_UsbHid.TabIndex = 0;
            this.btn_UsbHid.Text = "HID MSR";
            this.btn_UsbHid.UseVisualStyleBackColor = true;
            this.btn_UsbHid.Click += new System.EventHandler(this.btn_UsbHid_Click);
            // 
            // btn_ReadFW
            // 
            this.btn_ReadFW.Location = new System.Drawing.Point(264, 21);
            this.btn_ReadFW.Name = "btn_ReadFW";
            this.btn_ReadFW.Size = new System.Drawing.Size(79, 25);
            this.btn_ReadFW.TabIndex = 0;
            this.btn_ReadFW.Text = "Read FW";
            this.btn_ReadFW.UseVisualStyleBackColor = true;
            this.btn_ReadFW.Click += new System.EventHandler(this.btn_ReadFW_Click);
            // 
            // btn_OpenClose
            // 
            this.btn_OpenClose.Location = new System.Drawing.Point(267, 12);
            this.btn_OpenClose.Name = "btn_OpenClose";
            this.btn_OpenClose.Size = new System.Drawing.Size(75, 25);
            this.btn_OpenClose.TabIndex = 10;
            this.btn_OpenClose.Text = "OpenDevice";
            this.btn_OpenClose.UseVisualStyleBackColor = true;
            this.btn_OpenClose.Click += new System.EventHandler(this.btn_OpenClose_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cbb_devlist);
            this.groupBox4.Controls.Add(this.btn_OpenClose);
            this.groupBox4.Location = new System.Drawing.Point(12, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(358, 47);
            this.groupBox4.TabIndex = 9;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Device";
            // 
            // cbb_devlist
            // 
            this.cbb_devlist.FormattingEnabled = true;
            this.cbb_devlist.Location = new System.Drawing.Point(9, 15);
            this.cbb_devlist.Name = "cbb_devlist";
            this.cbb_devlist.Size = new System.Drawing.Size(241, 21);
            this.cbb_devlist.TabIndex = 0;
            this.cbb_devlist.DropDown += new System.EventHandler(this.cbb_devlist_DropDown);
            this.cbb_devlist.SelectedIndexChanged += new System.EventHandler(this.cbb_devlist_SelectedIndexChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rbtnSI);
            this.groupBox5.Controls.Add(this.rbtnSTX);
            this.groupBox5.Controls.Add(this.checkBox_Output);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.btn_Send);
            this.groupBox5.Controls.Add(this.btn_Clear);
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.cbb_CmdInput);
            this.groupBox5.Location = new System.Drawing.Point(389, 12);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(416, 147);
            this.groupBox5.TabIndex = 8;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Command";
            // 
            // rbtnSI
            // 
            this.rbtnSI.AutoSize = true;
            this.rbtnSI.Location = new System.Drawing.Point(234, 105);
            this.rbtnSI.Name = "rbtnSI";
            this.rbtnSI.Size = new System.Drawing.Size(55, 17);
            this.rbtnSI.TabIndex = 11;
            this.rbtnSI.Text = "SI/SO";
            this.rbtnSI.UseVisualStyleBackColor = true;
            // 
            // rbtnSTX
            // 
            this.rbtnSTX.AutoSize = true;
            this.rbtnSTX.Checked = true;
            this.rbtnSTX.Location = new System.Drawing.Point(234, 82);
            this.rbtnSTX.Name = "rbtnSTX";
            this.rbtnSTX.Size = new System.Drawing.Size(72, 17);
            this.rbtnSTX.TabIndex = 10;
            this.rbtnSTX.TabStop = true;
            this.rbtnSTX.Text = "STX/ETX";
            this.rbtnSTX.UseVisualStyleBackColor = true;
            // 
            // checkBox_Output
            // 
            this.checkBox_Output.AutoSize = true;
            this.checkBox_Output.Location = new System.Drawing.Point(95, 71);
            this.checkBox_Output.Name = "checkBox_Output";
            this.checkBox_Output.Size = new System.Drawing.Size(43, 17);
            this.checkBox_Output.TabIndex = 9;
            this.checkBox_Output.Text = "hex";
            this.checkBox_Output.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Output Format";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Command:";
            // 
            // cbb_CmdInput
            // 
            this.cbb_CmdInput.FormattingEnabled = true;
            this.cbb_CmdInput.Location = new System.Drawing.Point(75, 19);
            this.cbb_CmdInput.Name = "cbb_CmdInput";
            this.cbb_CmdInput.Size = new System.Drawing.Size(335, 21);
            this.cbb_CmdInput.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tx_ReceiveData);
            this.groupBox1.Location = new System.Drawing.Point(12, 165);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(793, 423);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Receive Data";
            // 
            // tx_ReceiveData
            // 
            this.tx_ReceiveData.Location = new System.Drawing.Point(15, 19);
            this.tx_ReceiveData.Multiline = true;
            this.tx_ReceiveData.Name = "tx_ReceiveData";
            this.tx_ReceiveData.ReadOnly = true;
            this.tx_ReceiveData.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tx_ReceiveData.Size = new System.Drawing.Size(766, 386);
            this.tx_ReceiveData.TabIndex = 0;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(822, 592);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "SYLEDOR MCH200-DUKPT Demo v1.9";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btn_Clear;
        private System.Windows.Forms.Button btn_Send;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btn_UsbVCOM;
        private System.Windows.Forms.Button btn_UsbKb;
        private System.Windows.Forms.Button btn_UsbHid;
        private System.Windows.Forms.Button btn_ReadFW;
        private System.Windows.Forms.Button btn_OpenClose;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox cbb_devlist;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbb_CmdInput;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tx_ReceiveData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox_Output;
        private System.Windows.Forms.RadioButton rbtnSI;
        private System.Windows.Forms.RadioButton rbtnSTX;
        private System.Windows.Forms.TextBox txtLoadSN;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnLoadSN;
    }
}
