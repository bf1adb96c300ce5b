/*
 * Shows and edits per-code limit records received from a backend connection. On load the control
 * subscribes to the backend's limit and message events and asks for a download. Each record that
 * arrives is stored in a dictionary under its code and added to the combo box. Picking a code
 * fills the text boxes from the stored record. Save parses the boxes into a new record, sends it,
 * and asks for a fresh download.
 */
using System;
using System.Windows.Forms;
using CortexUtility;

namespace quarovel.UserControls
{
    public partial class CtclLimit : UserControl
    {
        /// <summary>
        /// The one instance handed out by GetInstance, so every caller shares the same dictionary
        /// and controls.
        /// </summary>
        private static CtclLimit _instance;
        private readonly Forms.Main _cygvParent;
        private readonly BackendConnection _cgvBackendConnetion;
        private readonly System.Collections.Generic.Dictionary<string, CydsCtclLimitDetails> _ctclLimits;
        private readonly Logger _cygvLogger;

        private CtclLimit(Forms.Main cygvParent, BackendConnection cgvBackendConnetion, Logger cygvLogger)
        {
            _cygvParent = cygvParent;
            _cgvBackendConnetion = cgvBackendConnetion;
            _cygvLogger = cygvLogger;
            _ctclLimits = new System.Collections.Generic.Dictionary<string, CydsCtclLimitDetails>();

            InitializeComponent();
        }

        /// <summary>
        /// Only the first call constructs the control; later calls return that instance and their
        /// arguments are not used.
        /// </summary>
        public static CtclLimit GetInstance(Forms.Main cyfvParent, BackendConnection cgvBackendConnetion, Logger cyfvlogger)
        {
            return _instance ?? (_instance = new CtclLimit(cyfvParent, cgvBackendConnetion, cyfvlogger));
        }

        /// <summary>
        /// The handlers are attached before the download is requested, so records that come back
        /// quickly are not missed.
        /// </summary>
        private void CtclLimit_Load(object sender, EventArgs e)
        {
            _cgvBackendConnetion.CtclLimitUpdate += _cgvBackendConnetion_CtclLimitUpdate;
            _cgvBackendConnetion.MsgUpdate += _cgvBackendConnetion_MsgUpdate;
            _cgvBackendConnetion.DownloadCtclLimits();
        }

        private void _cgvBackendConnetion_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            // Backend events may be raised off the UI thread, so they are re-posted to it before
            // any control is touched, and not once the window is gone: the link reports its end as
            // the program closes.
            if (InvokeRequired)
            {
                if (IsHandleCreated) BeginInvoke(new MethodInvoker(() => _cgvBackendConnetion_MsgUpdate(cfvType, cfvMessage)));
            }
            else
            {
                if (cfvType == MessageCode.CTCLLimitsDownloadFailure)
                    MessageBox.Show("Unable to browse ctcl limits.");
            }
        }

        private void _cgvBackendConnetion_CtclLimitUpdate(MessageCode cfvType, CydsCtclLimitDetails cfvCtclLimits)
        {
            // Re-posted to the UI thread, so the combo box and the dictionary are only ever
            // touched from that thread.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cgvBackendConnetion_CtclLimitUpdate(cfvType, cfvCtclLimits)));
            else
            {
                System.Text.Encoding en = new System.Text.UTF8Encoding();
                // The code's characters are encoded to UTF-8 and decoded back, then cut at the
                // first NUL. For example, "AB12" padded with seven NULs becomes the key "AB12".
                var ctclCode = System.Text.Encoding.UTF8.GetString(en.GetBytes(cfvCtclLimits.CtclCode)).Split('\0')[0];
                // A later record for a code replaces the one held, and each code appears only once
                // in the combo box.
                if (!_ctclLimits.ContainsKey(ctclCode))
                    CtclCodeCbox.Items.Add(ctclCode);
                _ctclLimits[ctclCode] = cfvCtclLimits;
            }
        }

        private void LossLimitChkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The loss limit box can be edited only while the box is ticked.
            if (LossLimitChkBox.Checked)
                LossLimitTBox.ReadOnly = false;
            else
                LossLimitTBox.ReadOnly = true;
        }

        private void SaveCtclLimitBtn_Click(object sender, EventArgs e)
        {
            var cydsCtclLimitDetails = new CydsCtclLimitDetails();
            try
            {     
                // The code is padded with NULs to 11 characters, which matches how received codes
                // are cut at the first NUL. Text longer than 11 characters is left as it is.
                cydsCtclLimitDetails.CtclCode = CtclCodeCbox.Text.PadRight(11, '\0').ToCharArray();
                // Commas are removed, so "1,000,000" parses as 1000000. Empty or non-numeric text
                // throws a FormatException, and a negative value throws an OverflowException. Both
                // are caught below.
                cydsCtclLimitDetails.SellTurnoverVal = Convert.ToUInt64(SellTurnoverTBox.Text.Trim().Replace(",", ""));
                cydsCtclLimitDetails.BuyTurnoverVal = Convert.ToUInt64(BuyTurnoverTBox.Text.Trim().Replace(",", ""));
                cydsCtclLimitDetails.OverallQtyVal = Convert.ToUInt64(OverallQtyTbox.Text.Trim().Replace(",", ""));
                cydsCtclLimitDetails.SingleOrdQty = Convert.ToUInt64(SingleOrdQtyTBox.Text.Trim().Replace(",", ""));
                cydsCtclLimitDetails.SingleOrdValue = Convert.ToUInt64(SingleOrderValTBox.Text.Trim().Replace(",", ""));
                cydsCtclLimitDetails.LossLimit = Convert.ToInt64(LossLimitTBox.Text.Trim().Replace(",", ""));
                // The bad price percentage must fit a UInt16, so any value above 65535 overflows.
                cydsCtclLimitDetails.BadPricePer = Convert.ToUInt16(BadPriceTBox.Text.Trim().Replace(",", ""));

                // The send happens only after every field has parsed, so a bad field means nothing
                // is sent.
                _cgvBackendConnetion.SaveCtclLimits(cydsCtclLimitDetails);
                // Downloaded again so that the codes and values held are the backend's.
                _cgvBackendConnetion.DownloadCtclLimits();
            }
            catch (Exception ex)
            {
                _cygvLogger.Write("Error comes to write different data types in CTCLLimits." + ex.Message , Logger.LogFlag.Exception);
                MessageBox.Show("Saving CTCL Limits failed : " + ex.Message);
            }
        }

        private void CtclCodeCbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // If the text matches no stored code, the boxes keep whatever values they showed
            // before.
            if (_ctclLimits.ContainsKey(CtclCodeCbox.Text.Trim()))
            {
                var cydsCtclLimit = _ctclLimits[CtclCodeCbox.Text.Trim()];
                SingleOrdQtyTBox.Text = cydsCtclLimit.SingleOrdQty.ToString();
                SingleOrderValTBox.Text = cydsCtclLimit.SingleOrdValue.ToString();
                LossLimitTBox.Text = cydsCtclLimit.LossLimit.ToString();
                BuyTurnoverTBox.Text = cydsCtclLimit.BuyTurnoverVal.ToString();
                SellTurnoverTBox.Text = cydsCtclLimit.SellTurnoverVal.ToString();
                OverallQtyTbox.Text = cydsCtclLimit.OverallQtyVal.ToString();
                BadPriceTBox.Text = cydsCtclLimit.BadPricePer.ToString();
            }
        }
    }
}
