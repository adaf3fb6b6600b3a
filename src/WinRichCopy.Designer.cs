using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Com.TeldeRen.WinRichCopy
{
    partial class WinRichCopy
    {
        private System.ComponentModel.IContainer components = null;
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

        private System.Windows.Forms.TextBox textBoxSource;
        private System.Windows.Forms.TextBox textBoxDestination;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonSource;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonDestination;
        private System.Windows.Forms.ProgressBar progressBarProcess;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxNotification;
        private System.Windows.Forms.Button buttonCheckMD5Hash;


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinRichCopy));
            this.textBoxSource = new System.Windows.Forms.TextBox();
            this.textBoxDestination = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonSource = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonDestination = new System.Windows.Forms.Button();
            this.progressBarProcess = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxNotification = new System.Windows.Forms.TextBox();
            this.buttonCheckMD5Hash = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxSource
            // 
            this.textBoxSource.Location = new System.Drawing.Point(78, 16);
            this.textBoxSource.Name = "textBoxSource";
            this.textBoxSource.Size = new System.Drawing.Size(517, 20);
            this.textBoxSource.TabIndex = 0;
            // 
            // textBoxDestination
            // 
            this.textBoxDestination.Location = new System.Drawing.Point(78, 52);
            this.textBoxDestination.Name = "textBoxDestination";
            this.textBoxDestination.Size = new System.Drawing.Size(517, 20);
            this.textBoxDestination.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Source";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Destination";
            // 
            // buttonSource
            // 
            this.buttonSource.Location = new System.Drawing.Point(601, 14);
            this.buttonSource.Name = "buttonSource";
            this.buttonSource.Size = new System.Drawing.Size(75, 23);
            this.buttonSource.TabIndex = 4;
            this.buttonSource.Text = "Browse";
            this.buttonSource.UseVisualStyleBackColor = true;
            this.buttonSource.Click += new System.EventHandler(this.buttonSource_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(601, 89);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 5;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonDestination
            // 
            this.buttonDestination.Location = new System.Drawing.Point(601, 50);
            this.buttonDestination.Name = "buttonDestination";
            this.buttonDestination.Size = new System.Drawing.Size(75, 23);
            this.buttonDestination.TabIndex = 6;
            this.buttonDestination.Text = "Browse";
            this.buttonDestination.UseVisualStyleBackColor = true;
            this.buttonDestination.Click += new System.EventHandler(this.buttonDestination_Click);
            // 
            // progressBarProcess
            // 
            this.progressBarProcess.Location = new System.Drawing.Point(78, 89);
            this.progressBarProcess.Name = "progressBarProcess";
            this.progressBarProcess.Size = new System.Drawing.Size(517, 23);
            this.progressBarProcess.Step = 1;
            this.progressBarProcess.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Progress";
            // 
            // textBoxNotification
            // 
            this.textBoxNotification.BackColor = System.Drawing.SystemColors.Info;
            this.textBoxNotification.Enabled = false;
            this.textBoxNotification.Location = new System.Drawing.Point(15, 118);
            this.textBoxNotification.Multiline = true;
            this.textBoxNotification.Name = "textBoxNotification";
            this.textBoxNotification.Size = new System.Drawing.Size(580, 179);
            this.textBoxNotification.TabIndex = 9;
            // 
            // buttonCheckMD5Hash
            // 
            this.buttonCheckMD5Hash.Location = new System.Drawing.Point(601, 118);
            this.buttonCheckMD5Hash.Name = "buttonCheckMD5Hash";
            this.buttonCheckMD5Hash.Size = new System.Drawing.Size(75, 23);
            this.buttonCheckMD5Hash.TabIndex = 10;
            this.buttonCheckMD5Hash.Text = "MD5Hach";
            this.buttonCheckMD5Hash.UseVisualStyleBackColor = true;
            this.buttonCheckMD5Hash.Click += new System.EventHandler(this.buttonCheckMD5Hash_Click);
            // 
            // WinRichCopy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(757, 309);
            this.Controls.Add(this.buttonCheckMD5Hash);
            this.Controls.Add(this.textBoxNotification);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.progressBarProcess);
            this.Controls.Add(this.buttonDestination);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonSource);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxDestination);
            this.Controls.Add(this.textBoxSource);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WinRichCopy";
            this.Text = "WinRichCopy";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
