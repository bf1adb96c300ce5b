using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;

namespace quarovel.Forms
{
    /// <summary>
    /// Fills a list box with the unique symbols of the contracts whose symbol starts with the
    /// typed text.
    /// </summary>
    public class ContractSearchToListbox
    {
        private readonly ListBox _cygvListBox;

        public ContractSearchToListbox(ListBox cyfvListBox)
        {
            _cygvListBox = cyfvListBox;
        }

        public void SearchContract(Dictionary<int, StContract> cyfvContracts, string cyfvSearchString, EXCHANGE cyfvExng)
        {
            var search = cyfvSearchString.Trim().ToUpper();
            _cygvListBox.BeginUpdate();
            _cygvListBox.Items.Clear();
            foreach (var contract in cyfvContracts.Values.Where(c => c.Exchange == cyfvExng && c.Symbol != null && c.Symbol.ToUpper().StartsWith(search)).OrderBy(c => c.UniqueSymbolPerExchange))
                _cygvListBox.Items.Add(contract.UniqueSymbolPerExchange);
            _cygvListBox.EndUpdate();
        }
    }
}
