/*
 * Custom DataGridView text cells that recolour themselves inside SetValue, so the colour is
 * decided each time a value is stored. The caller supplies the normal colours through the public
 * fields. One cell highlights positive numbers, one highlights a rise over its previous value, one
 * colours status text, and one always applies the field colours.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace quarovel
{
    #region Custom Cell Style
    /// <summary>
    /// Loss Profit color style
    /// </summary>
    public class DataGridViewTextBoxColorCellGreaterThanZero : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Holds only the last highlight colour; the style properties are what the grid draws.
        /// </summary>
        private Color _mColor;
        public Color BackColor;
        public Color ForeColor;
        public Color SelectionBackColor;
        public Color SelectionForeColor;
        protected override bool SetValue(int rowIndex, object value)
        {
            double dValue;
            // Parsed with NumberStyles.Any and the thread's culture, so in en-US "1,234.50" gives
            // 1234.5; text that fails to parse leaves 0.
            double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any,
                       Thread.CurrentThread.CurrentCulture, out dValue);
            // Values more than 0.0001 above zero get green; all others get the normal colours
            // from the fields.
            if (dValue > 0.0001)
            {
                _mColor = Color.LimeGreen;
                Style.BackColor = _mColor;
                Style.SelectionBackColor = _mColor;
            }
            else
            {
                Style.BackColor = BackColor;
                Style.SelectionBackColor = SelectionBackColor;
            }
            // Fore colours come from the fields in both branches.
            Style.ForeColor = ForeColor;
            Style.SelectionForeColor = SelectionForeColor;

            return base.SetValue(rowIndex, value);
        }
    }
    /// <summary>
    /// Increase decrease color style
    /// </summary>
    public class DataGridViewTextBoxColorCell : DataGridViewTextBoxCell
    {
        private Color _mColor;
        public Color BackColor;
        public Color ForeColor;
        public Color SelectionBackColor;
        public Color SelectionForeColor;
        /// <summary>
        /// Previous parsed value of this cell instance, starting at 0.
        /// </summary>
        private double _mLastValue = 0;
        protected override bool SetValue(int rowIndex, object value)
        {
            double dValue = 0;
            double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, Thread.CurrentThread.CurrentCulture, out dValue);
            // Green only on a rise from a non-zero previous value: with a previous value of 10, a
            // new 12 turns green and a new 9 does not. While the previous value is 0 (within
            // 0.0001), nothing turns green.
            if (dValue > _mLastValue && Math.Abs(_mLastValue - 0) > 0.0001)
            {
                _mColor = Color.LimeGreen;
                Style.BackColor = _mColor;
                Style.SelectionBackColor = _mColor;
            }
            else
            {
                Style.BackColor = BackColor;
                Style.SelectionBackColor = SelectionBackColor;
            }
            Style.ForeColor = ForeColor;
            Style.SelectionForeColor = SelectionForeColor;
            // Stored after the comparison so that the next call compares against this value.
            _mLastValue = dValue;
            return base.SetValue(rowIndex, value);
        }
    }
    /// <summary>
    /// Datagridview status column cell color style
    /// </summary>
    public class DataGridViewStatusColorCell : DataGridViewTextBoxCell
    {
        private Color _mColor;
        public Color BackColor;
        public Color ForeColor;
        public Color SelectionBackColor;
        public Color SelectionForeColor;
        protected override bool SetValue(int rowIndex, object value)
        {
            // The value is cast to string, so a non-string value throws here; null falls through
            // to the default case.
            string dValue = (string)value;

            // Matching is exact and case-sensitive: PAUSED is aqua on black, RUNNING uses the
            // field colours, and any other text is orange on black.
            switch (dValue)
            {
                case "PAUSED":

                    _mColor = Color.Aqua;
                    Style.BackColor = _mColor;
                    Style.SelectionBackColor = _mColor;
                    Style.ForeColor = Color.Black;
                    Style.SelectionForeColor = Color.Black;
                    break;
                case "RUNNING":

                    Style.BackColor = BackColor;
                    Style.SelectionBackColor = SelectionBackColor;
                    Style.ForeColor = ForeColor;
                    Style.SelectionForeColor = SelectionForeColor;
                    break;
                default:
                    _mColor = Color.Orange;
                    Style.BackColor = _mColor;
                    Style.SelectionBackColor = _mColor;
                    Style.ForeColor = Color.Black;
                    Style.SelectionForeColor = Color.Black;
                    break;
            }
            return base.SetValue(rowIndex, value);
        }
    }
    /// <summary>
    /// Datagridview permanent cell color style
    /// </summary>
    public class DataGridViewCellPermanentColor : DataGridViewTextBoxCell
    {
        public Color BackColor;
        public Color ForeColor;
        public Color SelectionBackColor;
        public Color SelectionForeColor;
        /// <summary>
        /// Field colours are reapplied on every store, so a change to a field shows after the next
        /// value is set.
        /// </summary>
        protected override bool SetValue(int rowIndex, object value)
        {
            Style.BackColor = BackColor;
            Style.SelectionBackColor = SelectionBackColor;
            Style.ForeColor = ForeColor;
            Style.SelectionForeColor = SelectionForeColor;
            return base.SetValue(rowIndex, value);
        }
    }
    #endregion
}
