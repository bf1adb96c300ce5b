/*
 * Builds a row of cascading drop-downs that narrows a choice from exchange, through segment,
 * instrument, symbol, expiry, option type and strike, down to one trade symbol, and resolves that
 * to a StContract. Each combo's SelectedIndexChanged handler clears the combos after it and
 * refills the next one from lookup dictionaries held by the Main parent; their keys are built by
 * joining the current combo texts with underscores. The handlers also write into one another's
 * Text, so picking an expiry, strike or option type can select the matching trade symbol, and
 * picking a trade symbol can move expiry, strike and option type back. Init must run before any
 * selection, because every handler reads the parent's dictionaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;
using System.Globalization;
using quarovel.Forms;

namespace quarovel.UserControls
{
  public class ContractSearch : UserControl
  {
    #region Private Members
    /// <summary>
    /// Set by Init and supplies every lookup dictionary the handlers read; it stays null until Init
    /// is called.
    /// </summary>
    private Main _cgvParent;
    /// <summary>
    /// Left at its default (Exchange None) until a trade symbol is selected. It is replaced on
    /// every trade symbol selection change.
    /// </summary>
    public  StContract Contract;

    private ComboBox cboTradeSymbol;
    private ComboBox cboStrike;
    private ComboBox cboOpType;
    private ComboBox cboExpiry;
    private ComboBox cboSymbol;
    private ComboBox cboInstName;
    private ComboBox cboNormOrSpd;
    private ComboBox cboExng;
    private IContainer components = null;
    #endregion

    #region Default Constructor
    /// <summary>
    /// Every combo starts disabled; Init later enables only the exchange combo, and each later
    /// combo is enabled only once its list has been filled.
    /// </summary>
    public ContractSearch()
    {
      InitializeComponent();
      cboExng.Enabled = false;
      cboNormOrSpd.Enabled = false;
      cboInstName.Enabled = false;
      cboSymbol.Enabled = false;
      cboExpiry.Enabled = false;
      cboOpType.Enabled = false;
      cboStrike.Enabled = false;
      cboTradeSymbol.Enabled = false;
    }
    #endregion 

    #region Public Methods
   
    public void Init(Main cgvParent)
    {
      cboExng.Enabled = true;
      _cgvParent = cgvParent;
      Populatecbos();
    }
    #endregion 

    #region Private Methods

    /// <summary>
    /// Fills the exchange list with three fixed exchanges; the items are added without clearing
    /// first.
    /// </summary>
    private void Populatecbos()
    {
      cboExng.Items.Add(EXCHANGE.NSECASH.ToString());
      cboExng.Items.Add(EXCHANGE.NSEFO.ToString());
      cboExng.Items.Add(EXCHANGE.NSECUR.ToString());

      cboNormOrSpd.Enabled = false;
    }

    /// <summary>
    /// Resets everything below the segment combo. Clearing the lists before disabling means no
    /// stale entry from an earlier exchange can stay selected.
    /// </summary>
    private void ClearAndDisablecbs()
    {
      cboInstName.Items.Clear();
      cboSymbol.Items.Clear();
      cboExpiry.Items.Clear();
      cboOpType.Items.Clear();
      cboStrike.Items.Clear();
      cboTradeSymbol.Items.Clear();
      cboInstName.Enabled = false;
      cboSymbol.Enabled = false;
      cboExpiry.Enabled = false;
      cboOpType.Enabled = false;
      cboStrike.Enabled = false;
      cboTradeSymbol.Enabled = false;
    }

    private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (sender is ComboBox == false) return;
      AutoSearch(sender as ComboBox, e, false);
    }

    /// <summary>
    /// Restricts typing to prefixes of list items. A keystroke is either turned into a selection of
    /// the first item that starts with the typed prefix, or swallowed. For example, with text
    /// "NIF", caret at 3, nothing selected and 'T' typed, the lookup is "NIFT". FindString returns
    /// the first matching item, which is selected, and everything after the fourth character is
    /// highlighted so the next key overwrites it.
    /// </summary>
    public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
    {
      string l_Lookup = "";
      // Backspace (char 8) is not marked handled, so the normal delete still happens. When the
      // caret is at position 0 or 1, the whole text is cleared first.
      if (e.KeyChar == (char)8)
      {
        if (xcb.SelectionStart > 1 == false)
        {
          xcb.Text = "";
        }
      }
      else
      {
        // A caret past the end of the text or negative would make the Substring below fail, so the
        // key is ignored and left unhandled.
        if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0) return;
        if (xcb.SelectionLength == 0)
        {
          l_Lookup = xcb.Text + e.KeyChar.ToString();
        }
        else
        {
          // With a highlighted auto-completed tail, only the part before the caret counts as
          // typed, so the tail is replaced by the new character.
          l_Lookup = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar.ToString();
        }
        int lstrFound = -1;
        lstrFound = xcb.FindString(l_Lookup);

        if (lstrFound != -1)
        {
          xcb.SelectedText = "";
          xcb.SelectedIndex = lstrFound;
          xcb.SelectionStart = l_Lookup.Length;
          xcb.SelectionLength = xcb.Text.Length;
          e.Handled = true;
        }
        else
        {
          // Marking an unmatched key handled discards it, so the text can never stop being a
          // prefix of some item.
          e.Handled = true;
        }
      }
    }

    private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (String.IsNullOrEmpty(cboExng.Text)) return;

      cboNormOrSpd.Items.Clear();
      ClearAndDisablecbs();

      // Selecting index 0 below raises cboNormOrSpd_SelectedIndexChanged, which starts the rest of
      // the cascade.
      cboNormOrSpd.Items.AddRange(_cgvParent.ExchangeWiseNormalOrSpreadDictionary[cboExng.Text].ToArray());

      if (cboNormOrSpd.Items.Count > 0)
      {
        cboNormOrSpd.Enabled = true;
        cboNormOrSpd.SelectedIndex = 0;
      }
    }

    private void cboNormOrSpd_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (String.IsNullOrEmpty(cboExng.Text)) return;

      ClearAndDisablecbs();

      // Key is exchange and segment text, e.g. "NSEFO_" + segment. Without a matching key the
      // instrument combo stays empty and disabled.
      if (_cgvParent.ExchangeWiseUniqueInstrumentList.ContainsKey(cboExng.Text + "_" + cboNormOrSpd.Text))
      {
        cboInstName.Items.AddRange(_cgvParent.ExchangeWiseUniqueInstrumentList[cboExng.Text + "_" + cboNormOrSpd.Text].ToArray());
        if (cboInstName.Items.Count > 0)
        {
          cboInstName.Enabled = true;
          // For the cash exchange, "EQ" is preselected only if it is listed. Otherwise nothing is
          // selected and the symbol list waits for the user's choice. Other exchanges take the
          // first instrument, which is alphabetical because cboInstName is Sorted.
          if (cboExng.Text == EXCHANGE.NSECASH.ToString())
          {
            if (cboInstName.Items.Contains("EQ"))
              cboInstName.Text = "EQ";
          }
          else
            cboInstName.SelectedIndex = 0;
        }
      }
    }

    private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (String.IsNullOrEmpty(cboInstName.Text)) return;

      cboSymbol.Items.Clear();
      cboExpiry.Items.Clear();
      cboStrike.Items.Clear();
      cboOpType.Items.Clear();

      cboExpiry.Enabled = false;
      cboStrike.Enabled = false;
      cboOpType.Enabled = false;

      // Key order is exchange, segment, instrument.
      String l_str = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text;

      if (_cgvParent.InstrumentWiseListOfSymbols.ContainsKey(l_str))
      {
        cboSymbol.Items.AddRange(_cgvParent.InstrumentWiseListOfSymbols[l_str].ToArray());

        if (cboSymbol.Items.Count > 0)
        {
          cboSymbol.Enabled = true;
          cboSymbol.SelectedIndex = 0;
        }
      }
    }

    private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(cboSymbol.Text)) return;

      cboTradeSymbol.Items.Clear();
      cboExpiry.Items.Clear();
      cboStrike.Items.Clear();
      cboOpType.Items.Clear();

      cboExpiry.Enabled = false;
      cboStrike.Enabled = false;
      cboOpType.Enabled = false;

      // This key puts the symbol before the instrument name, unlike the instrument-level keys. The
      // same key serves both the trade-symbol and the expiry dictionaries.
      string lstrKey = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboSymbol.Text + "_" + cboInstName.Text;

      cboTradeSymbol.Items.AddRange(_cgvParent.ExchangeSymbolWiseDictionaryOfTrdSymbols[lstrKey].ToArray());
      if (cboTradeSymbol.Items.Count > 0)
      {
        cboTradeSymbol.Enabled = true;
        cboTradeSymbol.SelectedIndex = 0;
      }

      if (_cgvParent.ExpiryBasedOnContractDictionary.ContainsKey(lstrKey))
      {
        // Expiries are loaded only when the instrument name contains one of these derivative
        // markers; cash instruments leave expiry disabled.
        if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("FUT") || cboInstName.Text.Contains("IF") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SF") || cboInstName.Text.Contains("SO"))
        {
          cboExpiry.Items.AddRange(_cgvParent.ExpiryBasedOnContractDictionary[lstrKey].ToArray());
          if (cboExpiry.Items.Count > 0)
          {
            cboExpiry.Enabled = true;
            cboExpiry.SelectedIndex = 0;
          }
        }
      }
    }

    private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (String.IsNullOrEmpty(cboExpiry.Text)) return;
      // Option instruments: option types come from an instrument-level key, and strikes from a key
      // that adds symbol and expiry.
      if (cboInstName.Text.Contains("OPT") == true || cboInstName.Text.Contains("IO") == true || cboInstName.Text.Contains("SO") == true)
      {
        cboStrike.Items.Clear();
        cboOpType.Items.Clear();

        string l_OPTString = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboInstName.Text;

        cboOpType.Items.AddRange(_cgvParent.OptionTypeBasedOnInstrument[l_OPTString].ToArray());
        cboOpType.SelectedIndex = 0;
        cboOpType.Enabled = true;

        string l_Key = cboExng.Text + "_" + cboNormOrSpd.Text + "_" + cboSymbol.Text + "_" + cboInstName.Text + "_" + cboExpiry.Text;

        cboStrike.Items.AddRange(_cgvParent.StrikeBasedOnContractDictionary[l_Key].ToArray());

        if (cboStrike.Items.Count > 0)
        {
          cboStrike.Enabled = true;
          cboStrike.SelectedIndex = 0;
        }
      }


      if (cboInstName.Text.Contains("FUT") == true || cboInstName.Text.Contains("IF") == true || cboInstName.Text.Contains("SF") == true)
      {
        // Contract keys leave out the segment and put the instrument before the symbol. The first
        // index picks the exchange's dictionary. The matching item is selected only if it is
        // already in the trade-symbol list; selecting it raises
        // cboTradeSymbol_SelectedIndexChanged.
        String l_key = cboExng.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text;
        String l_ContractKey = _cgvParent.UniqueKeyWiseContractDictionary[cboExng.Text][l_key].UniqueSymbolPerExchange;
        if (cboTradeSymbol.Items.Contains(l_ContractKey))
          cboTradeSymbol.Text = l_ContractKey;
      }

      if (cboInstName.Text.Contains("OPT") == true || cboInstName.Text.Contains("IO") == true || cboInstName.Text.Contains("SO") == true)
      {
        string l_Strike = cboStrike.Text;
        if (cboExng.Text == "NSEFO" || cboExng.Text == "NSECUR") l_Strike = l_Strike.TrimEnd('0').TrimEnd('.');
        // The option key adds strike and option type to the future key, in that order.
        String l_key = cboExng.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboOpType.Text;
        String l_ContractKey = _cgvParent.UniqueKeyWiseContractDictionary[cboExng.Text][l_key].UniqueSymbolPerExchange;
        if (cboTradeSymbol.Items.Contains(l_ContractKey))
          cboTradeSymbol.Text = l_ContractKey;
      }
    }

    private void cboOpType_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (cboInstName.Text.Contains("OPT") == true || cboInstName.Text.Contains("IO") == true || cboInstName.Text.Contains("SO") == true)
      {
        // Any failed lookup, for example while the strike and expiry combos are still being
        // refilled, is swallowed and leaves the trade symbol unchanged.
        try
        {
          String l_key = cboExng.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboOpType.Text;
          String l_ContractKey = _cgvParent.UniqueKeyWiseContractDictionary[cboExng.Text][l_key].UniqueSymbolPerExchange;
          if (cboTradeSymbol.Items.Contains(l_ContractKey))
            cboTradeSymbol.Text = l_ContractKey;
        }
        catch (Exception)
        {
        }
      }
    }

    private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (cboInstName.Text.Contains("OPT") == true || cboInstName.Text.Contains("IO") == true || cboInstName.Text.Contains("SO") == true)
      {
        String l_key = cboExng.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboOpType.Text;
        String l_ContractKey = _cgvParent.UniqueKeyWiseContractDictionary[cboExng.Text][l_key].UniqueSymbolPerExchange;
        if (cboTradeSymbol.Items.Contains(l_ContractKey))
          cboTradeSymbol.Text = l_ContractKey;
      }
    }

    private void cboTradeSymbol_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Contracts are looked up per exchange under "EXCHANGE_TRADESYMBOL". The result replaces
      // Contract before the combos are synced back.
      Contract = _cgvParent.ExchangeWiseContractDictionary[cboExng.Text][cboExng.Text + "_" + cboTradeSymbol.Text];

      if (Contract.Series.Contains("FUT") || Contract.Series.Contains("OPT") ||
          cboInstName.Text.Contains("IF") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SF") || cboInstName.Text.Contains("SO") ||
          Contract.CFXCode.Contains("FXXXXX"))
      {
        if (this.cboExpiry.Items.Contains(Contract.ExpiryDt))
          cboExpiry.Text = Contract.ExpiryDt;

        if (Contract.Series.Contains("OPT") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SO"))
        {
          // Strike is stored scaled. For example, Strike 1250000 with Divisor 100 formatted as
          // "0.00" gives "12500.00". That text must match the strike list exactly to be selected.
          string lstrvalue = ((double)Contract.Strike / Contract.Divisor).ToString(Contract.CurDivisorFormat);
          if (this.cboStrike.Items.Contains(lstrvalue))
            cboStrike.Text = lstrvalue;

          if (this.cboOpType.Items.Contains(Contract.OptionTp))
            cboOpType.Text = Contract.OptionTp;
        }
      }
    }

    /// <summary>
    /// Assignments run in cascade order. Each one raises its handler, which refills the next combo
    /// before the next line selects from it; reordering them would select from stale or empty
    /// lists.
    /// </summary>
    public void SetContractToControl(StContract contract)
    {
      cboExng.SelectedItem = contract.Exchange.ToString();
      cboInstName.SelectedItem = contract.Series;
      cboSymbol.SelectedItem = contract.Symbol;
      cboExpiry.SelectedItem = contract.ExpiryDt;
      if (contract.Series.Contains("OPT") || contract.Series.Contains("IO") || contract.Series.Contains("SO"))
        cboOpType.SelectedIndex = contract.OptionTp == "PE" ? 1 : 0;
      cboStrike.SelectedItem = ((double)contract.Strike / contract.Divisor).ToString(contract.CurDivisorFormat);
    }
    #endregion 

    #region Designer
    /// <summary>
    /// Disposes the designer container when disposing; the combos are disposed through the Controls
    /// collection by the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays the eight combos in one 21-pixel row from left to right, with each width fixed so the
    /// row fills 820 pixels. Every combo sends KeyPress to cboSymbol_KeyPress. Only the trade
    /// symbol, symbol and instrument combos are Sorted, so in those SelectedIndex 0 is the
    /// alphabetically first item rather than the first item in source order.
    /// </summary>
    private void InitializeComponent()
    {
      cboTradeSymbol = new ComboBox();
      cboStrike = new ComboBox();
      cboOpType = new ComboBox();
      cboExpiry = new ComboBox();
      cboSymbol = new ComboBox();
      cboInstName = new ComboBox();
      cboNormOrSpd = new ComboBox();
      cboExng = new ComboBox();
      SuspendLayout();

      // cboTradeSymbol
      cboTradeSymbol.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboTradeSymbol.FormattingEnabled = true;
      cboTradeSymbol.Location = new Point(648, 0);
      cboTradeSymbol.Name = "cboTradeSymbol";
      cboTradeSymbol.Size = new Size(170, 21);
      cboTradeSymbol.Sorted = true;
      cboTradeSymbol.TabIndex = 23;
      cboTradeSymbol.SelectedIndexChanged += cboTradeSymbol_SelectedIndexChanged;
      cboTradeSymbol.KeyPress += cboSymbol_KeyPress;

      // cboStrike
      cboStrike.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboStrike.FormattingEnabled = true;
      cboStrike.Location = new Point(556, 0);
      cboStrike.Name = "cboStrike";
      cboStrike.Size = new Size(92, 21);
      cboStrike.TabIndex = 22;
      cboStrike.SelectedIndexChanged += cboStrike_SelectedIndexChanged;
      cboStrike.KeyPress += cboSymbol_KeyPress;

      // cboOpType
      cboOpType.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboOpType.FormattingEnabled = true;
      cboOpType.Location = new Point(506, 0);
      cboOpType.Name = "cboOpType";
      cboOpType.Size = new Size(50, 21);
      cboOpType.TabIndex = 21;
      cboOpType.SelectedIndexChanged += cboOpType_SelectedIndexChanged;
      cboOpType.KeyPress += cboSymbol_KeyPress;

      // cboExpiry
      cboExpiry.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboExpiry.FormattingEnabled = true;
      cboExpiry.Location = new Point(365, 0);
      cboExpiry.Name = "cboExpiry";
      cboExpiry.Size = new Size(141, 21);
      cboExpiry.TabIndex = 20;
      cboExpiry.SelectedIndexChanged += cboExpiry_SelectedIndexChanged;
      cboExpiry.KeyPress += cboSymbol_KeyPress;

      // cboSymbol
      cboSymbol.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboSymbol.FormattingEnabled = true;
      cboSymbol.Location = new Point(241, 0);
      cboSymbol.Name = "cboSymbol";
      cboSymbol.Size = new Size(124, 21);
      cboSymbol.Sorted = true;
      cboSymbol.TabIndex = 19;
      cboSymbol.SelectedIndexChanged += cboSymbol_SelectedIndexChanged;
      cboSymbol.KeyPress += cboSymbol_KeyPress;

      // cboInstName
      cboInstName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboInstName.FormattingEnabled = true;
      cboInstName.Location = new Point(149, 0);
      cboInstName.Name = "cboInstName";
      cboInstName.Size = new Size(92, 21);
      cboInstName.Sorted = true;
      cboInstName.TabIndex = 18;
      cboInstName.SelectedIndexChanged += cboInstName_SelectedIndexChanged;
      cboInstName.KeyPress += cboSymbol_KeyPress;

      // cboNormOrSpd
      cboNormOrSpd.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboNormOrSpd.FormattingEnabled = true;
      cboNormOrSpd.Location = new Point(57, 0);
      cboNormOrSpd.Name = "cboNormOrSpd";
      cboNormOrSpd.Size = new Size(92, 21);
      cboNormOrSpd.TabIndex = 17;
      cboNormOrSpd.SelectedIndexChanged += cboNormOrSpd_SelectedIndexChanged;
      cboNormOrSpd.KeyPress += cboSymbol_KeyPress;

      // cboExng
      cboExng.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      cboExng.FormattingEnabled = true;
      cboExng.Location = new Point(0, 0);
      cboExng.Name = "cboExng";
      cboExng.Size = new Size(57, 21);
      cboExng.TabIndex = 16;
      cboExng.SelectedIndexChanged += cboExng_SelectedIndexChanged;
      cboExng.KeyPress += cboSymbol_KeyPress;

      // ContractSearch
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(cboTradeSymbol);
      Controls.Add(cboStrike);
      Controls.Add(cboOpType);
      Controls.Add(cboExpiry);
      Controls.Add(cboSymbol);
      Controls.Add(cboInstName);
      Controls.Add(cboNormOrSpd);
      Controls.Add(cboExng);
      Name = "ContractSearch";
      Size = new Size(820, 21);
      ResumeLayout(false);
    }
    #endregion
  }
}
