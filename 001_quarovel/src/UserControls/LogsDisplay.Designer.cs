using System.Drawing;
using System.Windows.Forms;

namespace quarovel.UserControls
{
    partial class LogsDisplay
    {
        private ListBox logDisplayListBox;
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.logDisplayListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // logDisplayListBox
            // 
            this.logDisplayListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logDisplayListBox.FormattingEnabled = true;
            this.logDisplayListBox.ItemHeight = 15;
            this.logDisplayListBox.Location = new System.Drawing.Point(0, 0);
            this.logDisplayListBox.Name = "logDisplayListBox";
            this.logDisplayListBox.Size = new System.Drawing.Size(992, 595);
            this.logDisplayListBox.TabIndex = 0;
            // 
            // LogsDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logDisplayListBox);
            this.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "LogsDisplay";
            this.Size = new System.Drawing.Size(992, 595);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
