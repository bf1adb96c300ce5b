/*
 * A borderless, topmost popup form that shows contract search matches in a docked list box it
 * hands to ContractSearchToListbox. searchmatch_add_data_to_listBox runs SearchContract with the
 * contracts, text and exchange, then sizes the form from the list's item count;
 * searchmatch_select_first_element can then preselect the first entry. Escape or
 * CloseSearchListBox clears the list and hides the form instead of closing it, so it can be
 * reused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;

namespace quarovel.Forms
{
   [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
   public class SearchListBox : Form
   {
      readonly ContractSearchToListbox _cygvContractSearch;
      private ListBox searchLB;
      private IContainer components = null;

      public SearchListBox()
      {
         InitializeComponent();
         // This must follow InitializeComponent, because searchLB is created there.
         _cygvContractSearch = new ContractSearchToListbox(searchLB);
         // KeyPreview lets the form's KeyUp handler see Escape even while the list box has focus.
         KeyPreview = true;
         KeyUp += SearchListBox_KeyUp;
         Load += SearchListBox_Load;
      }

      public string SelectedString
      {
         get { return searchLB.Text; }
      }     

      private void SearchListBox_KeyUp(object sender, KeyEventArgs e)
      {
         if (e.KeyData == Keys.Escape)
         {
            CloseSearchListBox(); 
         }
      }

      public void CloseSearchListBox()
      {
         searchLB.Items.Clear();
         Hide();
      }

      private void SearchListBox_Load(object sender, EventArgs e)
      {

      }
      public void searchmatch_select_first_element()
      {
         if (searchLB.Items.Count > 0) searchLB.SelectedIndex = 0;
      }
      public void searchmatch_add_data_to_listBox(Dictionary<int, StContract> cyfvContract, 
         string cyfvSearchString, EXCHANGE cyfvExng)
      {
         // Text under three characters returns early, leaving the previous matches and height
         // unchanged.
         if (cyfvSearchString.Length < 3 ) return;
         _cygvContractSearch.SearchContract(cyfvContract, cyfvSearchString, cyfvExng);
         // Height grows 12 pixels per match over a 10-pixel base, e.g. 3 matches give 46. With 17
         // or more it is 210. MinimumSize keeps the height at least 20.
         if (searchLB.Items.Count < 17) Height = 10 + 12*searchLB.Items.Count;
         else Height = 210;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         searchLB = new ListBox();
         SuspendLayout();
         searchLB.BorderStyle = BorderStyle.None;
         searchLB.Dock = DockStyle.Fill;
         searchLB.Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
         searchLB.FormattingEnabled = true;
         searchLB.ItemHeight = 15;
         searchLB.Location = new Point(0, 0);
         searchLB.Name = "searchLB";
         searchLB.Size = new Size(265, 173);
         searchLB.TabIndex = 1;
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new Size(265, 173);
         ControlBox = false;
         Controls.Add(searchLB);
         FormBorderStyle = FormBorderStyle.None;
         MinimumSize = new Size(265, 20);
         Name = "SearchListBox";
         StartPosition = FormStartPosition.Manual;
         TopMost = true;
         ResumeLayout(false);
      }
   }
}
