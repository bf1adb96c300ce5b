/*
 * A one-row picker for a trading leg: exchange, instrument, symbol, expiry, strike, option type,
 * quantity ratio, market bit and buy/sell side. InitializeInstrumentUc stores the contract and
 * symbol lookups, clears the lists and attaches the change handlers. From then on, an instrument
 * choice fills the symbols, a symbol fills the expiries and selects the first, and an expiry fills
 * the strikes and CE/PE. The selection handlers copy the chosen value into a backing field and
 * raise UcUpdate so the host can read the Gv properties back. The Gv setters work the other way,
 * pushing values into the boxes. GvExchange should come first, since the symbol key, the contract
 * filter and the strike divider all read _gvExchange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using CortexUtility;

namespace quarovel.UserControls
{
    /// <summary>
    /// User Control for instruments.
    /// </summary>
    public partial class InstrumentUc : UserControl
    {
        #region Local fields

        /// <summary>
        /// Written only by the GvExchange setter, never by a change of exchangeCB, so it can differ
        /// from what that box shows.
        /// </summary>
        private string _gvExchange;
        private string _gvExpiry;
        private string _gvInstrument;
        private string _gvOptype;
        
        private int _gvQuantityRatio;
        private int _gvRatioLbl;
        /// <summary>
        /// Read only by the instrument handler, which indexes it with the composed exchange and
        /// instrument key.
        /// </summary>
        private Dictionary<string, List<string>> _cgvInstrumentWiseListOfSymbols;
        private int _gvStrike;
        private string _gvSymbol;

        /// <summary>
        /// The symbol handler scans every exchange in this map for expiries, but the expiry handler
        /// reads strikes only from the entry whose key name equals _gvExchange.
        /// </summary>
        private Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        #endregion


        #region Public fields

        /// <summary>
        /// Raised with no arguments, so subscribers must re-read the Gv properties to learn what
        /// changed.
        /// </summary>
        public event UpdateCheckBox UcUpdate;
        #endregion
        public InstrumentUc()
        {
            InitializeComponent();

            // These run before any handler is attached, so no UcUpdate is raised. With _gvExchange
            // still null, the strike uses the 100 divider.
            GvQuantityRatio = 1;
            GvStrike = -1;
            GvOptype = "XX";

            // Lists the EXCHANGE names in enum order, so the index chosen below depends on that
            // order.
            foreach (var exchange in Enum.GetValues(typeof (EXCHANGE)))
            {
                exchangeCB.Items.Add(exchange.ToString());
            }
            // Selects the second enum name and throws ArgumentOutOfRangeException if the enum has
            // fewer than two members. It only changes the box text and leaves _gvExchange null.
            exchangeCB.SelectedIndex = 1;
        }

       
        #region Public properties

        public string GvExchange
        {
            get
            {
                return _gvExchange;
            }
            set
            {
                _gvExchange = value;
                exchangeCB.Text = _gvExchange;

                // Only NSEFO and NSECUR add instrument types, and nothing is ever removed, so
                // setting NSEFO then NSECUR leaves both groups listed. The Contains checks keep
                // repeated sets from adding duplicates. Any other exchange adds nothing.
                switch (_gvExchange)
                {
                    case "NSEFO":
                        if (!instrumentCB.Items.Contains("FUTIDX"))
                            instrumentCB.Items.Add("FUTIDX");
                        if (!instrumentCB.Items.Contains("FUTIVX"))
                            instrumentCB.Items.Add("FUTIVX");
                        if (!instrumentCB.Items.Contains("FUTSTK"))
                            instrumentCB.Items.Add("FUTSTK");
                        if (!instrumentCB.Items.Contains("OPTIDX"))
                            instrumentCB.Items.Add("OPTIDX");
                        if (!instrumentCB.Items.Contains("OPTSTK"))
                            instrumentCB.Items.Add("OPTSTK");
                        break;
                    case "NSECUR":
                        if (!instrumentCB.Items.Contains("FUTCUR"))
                            instrumentCB.Items.Add("FUTCUR");
                        if (!instrumentCB.Items.Contains("FUTIRC"))
                            instrumentCB.Items.Add("FUTIRC");
                        if (!instrumentCB.Items.Contains("FUTIRT"))
                            instrumentCB.Items.Add("FUTIRT");
                        if (!instrumentCB.Items.Contains("OPTCUR"))
                            instrumentCB.Items.Add("OPTCUR");
                        break;
                }
            }
        }

        public string GvInstrument
        {
            get
            {
                return _gvInstrument;
            }
            set
            {
                _gvInstrument = value;
                instrumentCB.Text = _gvInstrument;
            }
        }

        public string GvSymbol
        {
            get
            {
                return _gvSymbol;
            }
            set
            {
                _gvSymbol = value;
                symbolCB.Text = _gvSymbol;
            }
        }

        public string GvExpiry
        {
            get
            {
                return _gvExpiry;
            }
            set
            {
                var found = false;
                // The first item whose text contains the value wins, so a short value such as a
                // month fragment can match several expiries, and only the earliest listed is
                // taken.
                foreach (var matched in from object t in expiryCB.Items select t.ToString() into clvExpiry where clvExpiry.Contains(value) select clvExpiry)
                {
                    expiryCB.Text = matched;
                    found = true;
                    break;
                }
                // If a match was found, the field keeps the passed value rather than the full item
                // text. Otherwise it takes the box text minus its first two characters, so "ab12"
                // gives "12". Text of two characters or fewer leaves the field unchanged.
                if (expiryCB.Text.Length > 2)
                    _gvExpiry = found ? value : expiryCB.Text.Substring(2, expiryCB.Text.Length - 2);
            }
        }

        public Int32 GvQuantityRatio
        {
            get
            {
                return _gvQuantityRatio;
            }
            set
            {
                // Once InitializeInstrumentUc has attached the TextChanged handler, writing the
                // text here re-parses it and raises UcUpdate.
                _gvQuantityRatio = value;
                qtyRatioTb.Text = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public Int32 GvQuantityRatioLbl
        {
            get
            {
                return _gvRatioLbl;
            }
            set
            {
                // Display only: no handler reads the label back into this field.
                _gvRatioLbl = value;
                actualRatioLbl.Text = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool ShowHideQtyRatio
        {
            get
            {
                return qtyRatioTb.Visible;
            }
            set
            {
                qtyRatioTb.Visible = value;
            }
        }

        public bool EnableDisableQtyRatio
        {
            get
            {
                return qtyRatioTb.Enabled;
            }
            set
            {
                qtyRatioTb.Enabled = value;
            }
        }

        public bool ShowHideMarketBit
        {
            get
            {
                return checkBoxMarketBit.Visible;
            }
            set
            {
                checkBoxMarketBit.Visible = value;
            }
        }

        public bool EnableDisableMarketBit
        {
            get
            {
                return checkBoxMarketBit.Enabled;
            }
            set
            {
                checkBoxMarketBit.Enabled = value;
            }
        }

        public bool ShowHideActualRatioLbl
        {
            get
            {
                return actualRatioLbl.Visible;
            }
            set
            {
                actualRatioLbl.Visible = value;
            }
        }

        public bool GvMarketBit
        {
            get
            {
                return checkBoxMarketBit.Checked;
            }
            set
            {
                checkBoxMarketBit.Checked = value;
            }
        }

        public Int32 GvStrike
        {
            get
            {
                return _gvStrike;
            }

            set
            {
                _gvStrike = value;
                // Strikes are stored as scaled integers, as Main loads them. NSECUR divides by
                // 10,000,000 and every other exchange by 100, so 880000000 on NSECUR shows as 88
                // and 2600000 on NSEFO as 26000. The divider reads _gvExchange, so set GvExchange
                // before GvStrike.
                var divider = _gvExchange == EXCHANGE.NSECUR.ToString() ? 10000000 : 100;

                // The boxed double is matched by value against the strike list, which the expiry
                // handler fills only after an expiry is chosen.
                strikeCB.SelectedItem = (_gvStrike / (double)divider);
            }
        }

        public bool EnableDisableStrike
        {
            get
            {
                return strikeCB.Enabled;
            }
            set
            {
                strikeCB.Enabled = value;
            }
        }

        public bool EnableDisableExpiry
        {
            get
            {
                return expiryCB.Enabled;
            }
            set
            {
                expiryCB.Enabled = value;
            }
        }

        public string GvOptype
        {
            get
            {
                return _gvOptype;
            }
            set
            {
                _gvOptype = value;
                // An empty string skips the selection while still storing it. A null value throws
                // NullReferenceException at the Length check.
                if (_gvOptype.Length > 0)
                    optypeCB.SelectedItem = _gvOptype;
            }
        }
        public bool GvEnableDisableOptype
        {
            get
            {
                return optypeCB.Enabled;
            }
            set
            {
                optypeCB.Enabled = value;
            }
        }

        public string GvOrdType
        {
            get
            {
                // Reads the text rather than the selection, so anything typed into the box is
                // returned as is, not just "B" or "S".
                return ordTypeCB.Text;
            }
            set
            {
                ordTypeCB.SelectedItem = value;
            }
        }
        public bool ShowHideOrdType
        {
            get
            {
                return ordTypeCB.Visible;
            }
            set
            {
                ordTypeCB.Visible = value;
            }
        }
        #endregion

        protected virtual void OnUcUpdate()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = UcUpdate;
            if (handler != null)
                handler();
        }


        #region Initialize

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="cygvContracts">The contracts of every exchange</param>
        /// <param name="instrumentWiseListOfSymbols">The symbols of each "exchange_NORMAL_instrument" key</param>
        public void InitializeInstrumentUc(Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvContracts, Dictionary<string, List<string>> instrumentWiseListOfSymbols)
        {
            // Keeps the caller's dictionary objects themselves, so entries the caller adds later
            // are seen by the handlers.
            _cygvContracts = cygvContracts;
            _cgvInstrumentWiseListOfSymbols = instrumentWiseListOfSymbols;

            RefreshComboBoxes();

            // Until these lines run, no selection handler is attached, so Gv setters used earlier
            // raise no UcUpdate.
            instrumentCB.SelectedIndexChanged += instrumentCB_SelectedIndexChanged;
            symbolCB.SelectedIndexChanged += symbolCB_SelectedIndexChanged;
            expiryCB.SelectedIndexChanged += expiryCB_SelectedIndexChanged;
            strikeCB.SelectedIndexChanged += strikeCB_SelectedIndexChanged;
            optypeCB.SelectedIndexChanged += optypeCB_SelectedIndexChanged;
            RefreshComboBoxes();

            // Attached last, so setting GvQuantityRatio or GvMarketBit before this call stays
            // silent.
            checkBoxMarketBit.CheckedChanged += checkBoxMarketBit_CheckedChanged;
            qtyRatioTb.TextChanged += qtyRatioTb_TextChanged;
        }
        #endregion


        #region Events

        private void qtyRatioTb_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text, so clearing
                // the box also reaches the catch.
                var qty = Convert.ToInt32(qtyRatioTb.Text);
                _gvQuantityRatio = qty;
                OnUcUpdate();
            }
            catch (Exception)
            {
                MessageBox.Show("Try entering only integer values in ratio textbox." , Global.Appname );
                // Restoring the old text fires this handler again. That parse succeeds, so typing
                // "3x" after "3" shows the message once and then raises UcUpdate with 3.
                qtyRatioTb.Text = _gvQuantityRatio.ToString(CultureInfo.InvariantCulture);
            }
        }
        private void checkBoxMarketBit_CheckedChanged(object sender, EventArgs e)
        {

            OnUcUpdate();
        }

        private void optypeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the field changes; it is read back through GvOptype after UcUpdate.
            _gvOptype = optypeCB.Text.Trim();
            OnUcUpdate();
        }

        public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            // Meant to run from a KeyPress handler, where setting e.Handled keeps the box from
            // inserting the key itself.
            var sMatchString = "";
            //Handle backspace
            if (e.KeyChar == 8)
            {
                // With the caret past the second position, e is left unhandled, so the box
                // performs the normal backspace. Otherwise the whole text is cleared.
                if (xcb.SelectionStart > 1)
                {
                }
                else
                {
                    xcb.Text = "";
                }
            }
            else
            {
                // A caret outside the text returns early with the key unhandled, so the box
                // inserts it normally.
                if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0)
                    return;

                //Handle regular key entry
                if (xcb.SelectionLength == 0)
                {
                    //No text selected... Append keypress to end of visible text
                    sMatchString = xcb.Text + e.KeyChar;
                }
                else
                {
                    //Replace currently selected text with keypress.
                    sMatchString = xcb.Text.Substring(0, (xcb.SelectionStart)) + e.KeyChar;
                }

                var nMatch = -1;
                // FindString matches by case-insensitive prefix. With items "100" and "150",
                // typing "1" gives "1" and selects "100", then typing "5" over the selected "00"
                // gives "15" and selects "150".
                nMatch = xcb.FindString(sMatchString);

                if ((nMatch != -1))
                {
                    //Select the matching item already in list.
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = nMatch;
                    // The caret goes after the typed prefix and the rest of the item is
                    // highlighted, so the next key replaces the completed tail.
                    xcb.SelectionStart = sMatchString.Length;
                    xcb.SelectionLength = xcb.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    //Does this look like an item already in list?
                    e.Handled = true;
                }
            }

        }
        private void strikeCB_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The null check covers the cast when the sender is not a ComboBox.
            if (sender as ComboBox == null) return;
            AutoSearch(sender as ComboBox, e, false);
        }
        private void strikeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var divider = _gvExchange == EXCHANGE.NSECUR.ToString() ? 10000000 : 100;
            // Reverses the setter's scaling: "88" on NSECUR gives 880000000 and "26000" elsewhere
            // gives 2600000. Convert.ToInt32 rounds to the nearest integer, so a product such as
            // 2599999.9999 still yields 2600000. The text is parsed with the current culture.
            _gvStrike = Convert.ToInt32( Convert.ToDouble(strikeCB.Text.Trim()) * divider );

            OnUcUpdate();
        }

        private void expiryCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            _gvExpiry = expiryCB.Text.Trim();
            // Both lists are cleared first so that strikes and option types from the previous
            // expiry do not remain.
            strikeCB.Items.Clear();
            optypeCB.Items.Clear();

            var clsSymbol = symbolCB.Text.Trim();
            var clsSeries = instrumentCB.Text.Trim();
            var divider = _gvExchange == EXCHANGE.NSECUR.ToString() ? 10000000 : 100;
            foreach (var exchangeContracts in _cygvContracts)
            {
                if (exchangeContracts.Key.ToString() != _gvExchange)
                    continue;
                foreach (var contractEntry in exchangeContracts.Value)
                {
                    if (contractEntry.Value.Symbol != clsSymbol || contractEntry.Value.Series != clsSeries || contractEntry.Value.ExpiryDt != _gvExpiry)
                        continue;
                    // Strikes are collected from the selected exchange's contracts of the chosen
                    // expiry. Boxed doubles compare by value, so each strike is listed once.
                    if (strikeCB.Items.Contains(contractEntry.Value.Strike/ (double)divider))
                        continue;
                    // Contracts with strike -1 add no entry, so an expiry holding only those
                    // leaves the strike list empty.
                    if (!(contractEntry.Value.Strike.Equals(-1)))
                        strikeCB.Items.Add((contractEntry.Value.Strike / (double)divider));
                    
                }
            }
            optypeCB.Items.Add("CE");
            optypeCB.Items.Add("PE");
            // Selecting index 0 fires the option type handler, so every expiry change resets
            // _gvOptype to "CE".
            optypeCB.SelectedIndex = 0;

            OnUcUpdate();
        }

        private void symbolCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var clSymbol = symbolCB.Text.Trim();
            _gvSymbol = clSymbol;
            expiryCB.Items.Clear();

            var clsSeries = instrumentCB.Text.Trim();
            // Unlike the expiry handler, this scans all exchanges, so a matching symbol and series
            // on another exchange also contributes its expiries.
            foreach (var exchangeContracts in _cygvContracts)
            {
                foreach (var contractEntry in exchangeContracts.Value)
                {
                    if (contractEntry.Value.Symbol != clSymbol || contractEntry.Value.Series != clsSeries)
                        continue;
                    if (expiryCB.Items.Contains(contractEntry.Value.ExpiryDt)) continue;
                    expiryCB.Items.Add(contractEntry.Value.ExpiryDt);
                }
            }
            // With no matching contract nothing is selected. Selecting fires the expiry handler,
            // which fills strikes and selects CE. One symbol pick therefore raises UcUpdate three
            // times.
            if (expiryCB.Items.Count > 0) expiryCB.SelectedIndex = 0;
            OnUcUpdate();
        }

        private void instrumentCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var clsInstrument = instrumentCB.Text.Trim();
            _gvInstrument = clsInstrument;
            symbolCB.Items.Clear();
            // The key has the form "<exchange>_NORMAL_<instrument>", for example
            // "NSEFO_NORMAL_OPTIDX". A missing key throws KeyNotFoundException. No handler here
            // copies exchangeCB's choice into _gvExchange, so the key follows the last GvExchange
            // assignment.
            symbolCB.Items.AddRange(_cgvInstrumentWiseListOfSymbols[_gvExchange + "_NORMAL_" + _gvInstrument].ToArray());

            // Substring throws ArgumentOutOfRangeException for names shorter than three
            // characters. A name starting with "FUT", such as "FUTIDX", disables strike and option
            // type, while one such as "OPTCUR" enables them.
            if (clsInstrument.Substring(0, 3) == "FUT")
            {
                strikeCB.Enabled = false;
                optypeCB.Enabled = false;
            }
            else
            {
                strikeCB.Enabled = true;
                optypeCB.Enabled = true;
            }

            // Clears the symbol selection so the user must pick one before any expiries load.
            symbolCB.SelectedIndex = -1;
            OnUcUpdate();
        }

        #endregion

        private void InstrumentUC_Load(object sender, EventArgs e)
        {

        }

        
        /// <summary>
        /// Refreshes ComboBoxes.
        /// </summary>
        private void RefreshComboBoxes()
        {
            // Re-enables strike and option type, which a futures choice may have disabled. All
            // five dependent lists are emptied, including the instrument names GvExchange added,
            // so GvExchange must be set again after InitializeInstrumentUc. exchangeCB and
            // ordTypeCB keep their items.
            strikeCB.Enabled = true;
            optypeCB.Enabled = true;

            instrumentCB.Items.Clear();
            symbolCB.Items.Clear();
            expiryCB.Items.Clear();
            strikeCB.Items.Clear();
            optypeCB.Items.Clear();
        }
    }
}
