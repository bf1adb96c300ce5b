using System;
using System.Windows.Forms;

namespace quarovel.UserControls
{
    public partial class LogsDisplay : UserControl
    {
        private static LogsDisplay _instance;

        public static LogsDisplay GetInstance()
        {
            // The first call creates the control on the calling thread, and later calls return
            // that same instance.
            return _instance ?? (_instance = new LogsDisplay());
        }

        private LogsDisplay()
        {
            InitializeComponent();
            logDisplayListBox.Items.Clear();
            // The handle is made on the creating thread, so that a worker thread's append is
            // posted to it even before the logs are first shown.
            CreateHandle();
        }

        public void AppendsInLogs(string inputString)
        {

            // BeginInvoke queues the append on the UI thread without waiting.
            if (this.InvokeRequired)
                this.BeginInvoke(new MethodInvoker(() => { AppendsInLogs(inputString); }));
            else
            {
                logDisplayListBox.Items.Add(inputString.Trim());
            }

        }

       
        protected override void Dispose(bool disposing)
        {
            // This only hides the control, and _instance keeps referring to it.
            this.Hide();
        }
    }
}
