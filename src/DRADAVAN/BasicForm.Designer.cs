namespace DRADAVAN
{
    partial class BasicForm
    {
        private void InitializeComponent()
        {
            this.SS_Status = new System.Windows.Forms.StatusStrip();
            this.SL_Function = new System.Windows.Forms.ToolStripStatusLabel();
            this.SL_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_Status.SuspendLayout();
            this.SuspendLayout();
            // 
            // SS_Status
            // 
            this.SS_Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SL_Function,
            this.SL_Status});
            this.SS_Status.Location = new System.Drawing.Point(0, 149);
            this.SS_Status.Name = "SS_Status";
            this.SS_Status.Size = new System.Drawing.Size(382, 22);
            this.SS_Status.TabIndex = 0;
            // 
            // SL_Function
            // 
            this.SL_Function.Name = "SL_Function";
            this.SL_Function.Size = new System.Drawing.Size(0, 17);
            // 
            // SL_Status
            // 
            this.SL_Status.Name = "SL_Status";
            this.SL_Status.Size = new System.Drawing.Size(0, 17);
            // 
            // BasicForm
            // 
            this.ClientSize = new System.Drawing.Size(382, 171);
            this.Controls.Add(this.SS_Status);
            this.Name = "BasicForm";
            this.SS_Status.ResumeLayout(false);
            this.SS_Status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip SS_Status;
        private System.Windows.Forms.ToolStripStatusLabel SL_Function;
        private System.Windows.Forms.ToolStripStatusLabel SL_Status;
    }
}
