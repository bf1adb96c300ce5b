/*
 * A WinForms control that shows per-contract DPR limits from a backend connection in a grid and
 * lets the user edit them and send them back. On load it subscribes to the connection's update and
 * message events and asks for a download. Each update event adds one row, after moving onto the UI
 * thread and scaling the integer limits down by 10000 for NSEFO and 100 otherwise. Save reverses
 * that scaling for every row, sends each row separately, then triggers Reload, which clears the
 * grid and downloads again. One instance is created lazily and kept in a static field.
 */
namespace quarovel.UserControls {
	using Forms;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Nevron.UI.WinForm.Controls;
	using CortexUtility;

	/// <summary>
	/// DprSettings control for monitoring and manual change of system-maintained dpr limits.
	/// </summary>
	public class DprSettings : UserControl
	{
		#region Singleton

		static DprSettings _instance;
		/// <summary>
		/// The arguments are used only on the first call; later calls return the stored instance
		/// and ignore them.
		/// </summary>
		public static DprSettings GetInstance( Main cygvParent ,  Logger cygvLogger , BackendConnection cgvBackendConnetion , Dictionary< EXCHANGE , Dictionary< int , StContract >> cgvContracts  )
		{
			return _instance ?? (_instance = new DprSettings( cygvParent ,  cygvLogger , cgvBackendConnetion , cgvContracts  )) ;
		}
		#endregion Singleton

		readonly Main _cygvParent;
		readonly Logger _cygvLogger;
		readonly BackendConnection _cgvBackendConnetion;
		readonly Dictionary<EXCHANGE , Dictionary< int , StContract >> _cgvContracts;
		DprSettings(Main cygvParent ,  Logger cygvLogger , BackendConnection cgvBackendConnetion , Dictionary< EXCHANGE , Dictionary< int , StContract >> cgvContracts  )
		{
			_cygvParent = cygvParent;
			_cygvLogger = cygvLogger;
			_cgvBackendConnetion = cgvBackendConnetion;
			_cgvContracts = cgvContracts;

			InitializeComponent();
		}

		/// <summary>
		/// Loads behaviour.
		/// </summary>
		private void DprSettings_Load(object sender, EventArgs e)
		{
			_cgvBackendConnetion.RmDprUpdate += _cgvBackendConnetion_RmDprUpdate;
			_cgvBackendConnetion.MsgUpdate += _cgvBackendConnetion_MsgUpdate;

			_cgvBackendConnetion.DownloadDpr();

		}
		#region BackEndErrors

		private void _cgvBackendConnetion_MsgUpdate( MessageCode cfvType , string cfvMessage )
		{
			    // The event can be raised off the UI thread; BeginInvoke posts the same call to
			    // the UI thread and returns without waiting.
			    if(this.InvokeRequired)
			        this.BeginInvoke( new MethodInvoker( () => _cgvBackendConnetion_MsgUpdate(cfvType , cfvMessage)));
			      
				else
				{
					// Only download failures produce a message box; other codes are ignored here.
					if(cfvType == MessageCode.RmDprDownloadFailure)
					MessageBox.Show("Unable to browse dpr limits.");
				}
		}

		#endregion BackEndErrors

		/// <summary>
		/// populates rmDpr data grid
		/// </summary>
		void _cgvBackendConnetion_RmDprUpdate( MessageCode cfvType , CydsRmInputDpr cfvRmDpr )
		{

		if(this.InvokeRequired)
			this.BeginInvoke( new MethodInvoker( () => _cgvBackendConnetion_RmDprUpdate( cfvType ,cfvRmDpr)));
			else
			{
			// For example, NSEFO with ClDpr 1234567 gives 123.4567, while another exchange with
			// 12345 gives 123.45 under "0.00##".
			int divisor = cfvRmDpr.CyExchange == (uint)EXCHANGE.NSEFO ? 10000 : 100;
			string decimalFormat = cfvRmDpr.CyExchange == (uint)EXCHANGE.NSEFO ? "0.0000##" : "0.00##";
			// The contract map is keyed by a hash of exchange and token; when no entry matches,
			// the token number is shown as the symbol. The outer dictionary must hold the
			// exchange, or its indexer throws.
			int includeExchangeHashcode = UtilityMain.ReturnHashcodeGivenExngToken((int) cfvRmDpr.CyExchange , (int)cfvRmDpr.CyToken );
			string contractName = cfvRmDpr.CyToken.ToString();
			if(_cgvContracts[(EXCHANGE) cfvRmDpr.CyExchange].ContainsKey(includeExchangeHashcode))
			{                     
			contractName = _cgvContracts[(EXCHANGE) cfvRmDpr.CyExchange][includeExchangeHashcode].UniqueSymbolPerExchange;
			}

			DataGridViewRow row = new DataGridViewRow();

			DprLimitDataGridView.Rows.Add(row);
			// Rows are only appended, so the new row is the last one; the serial number is
			// one-based.
			int rowIndex = DprLimitDataGridView.Rows.Count -1;
			DprLimitDataGridView.Rows[rowIndex].Cells["SlNo"].Value = rowIndex +1;
			DprLimitDataGridView.Rows[rowIndex].Cells["Token"].Value = cfvRmDpr.CyToken;
			DprLimitDataGridView.Rows[rowIndex].Cells["exchange"].Value =  ((EXCHANGE) cfvRmDpr.CyExchange).ToString();
			DprLimitDataGridView.Rows[rowIndex].Cells["TradingSymbol"].Value = contractName;
			DprLimitDataGridView.Rows[rowIndex].Cells["lDpr"].Value = ((double)cfvRmDpr.ClDpr / divisor).ToString(decimalFormat);
			DprLimitDataGridView.Rows[rowIndex].Cells["rDpr"].Value = ((double)cfvRmDpr.CrDpr / divisor).ToString(decimalFormat);
			DprLimitDataGridView.Rows[rowIndex].Cells["maxSingleQty"].Value = cfvRmDpr.CmaxSingleQty.ToString();
			}
		}
		
		#region ButtonProps

		/// <summary>
		/// load button clicked.
		/// </summary>
		private void reloadBtn_Click(object sender, EventArgs e)
		{
			// Each update appends a row, so the grid is cleared first to avoid duplicating every
			// limit.
			DprLimitDataGridView.Rows.Clear();
			_cgvBackendConnetion.DownloadDpr();

		}

		/// <summary>
		/// Save button clicked.
		/// </summary>
		private void saveBtn_Click(object sender, EventArgs e)
		{
			CydsRmInputDpr cgvoRmDpr = new CydsRmInputDpr();

			// One request object is reused for every row, and each row is sent on its own; a row
			// that fails to parse is logged, shown and skipped while the rest are still saved.
			foreach( DataGridViewRow cVRow in DprLimitDataGridView.Rows )
			{
				try
				{
					// Parses back the enum name written into the exchange cell when the row was
					// added.
					EXCHANGE cgvExchType = (EXCHANGE) Enum.Parse(typeof(EXCHANGE) , cVRow.Cells["exchange"].Value.ToString());
					int divisor = cgvExchType == EXCHANGE.NSEFO ? 10000 : 100;
					cgvoRmDpr.CyExchange = (uint)cgvExchType;
					cgvoRmDpr.CyToken = Convert.ToUInt32( cVRow.Cells["Token"].Value.ToString() );
					// Rounding keeps floating error from dropping a unit, for example 0.29 * 100
					// is 28.999999999999996, which a plain cast would turn into 28. For NSEFO,
					// 123.45 becomes 1234500.
					cgvoRmDpr.ClDpr = (uint)Math.Round(Convert.ToDouble(cVRow.Cells["lDpr"].Value.ToString()) * divisor);
					cgvoRmDpr.CrDpr = (uint)Math.Round(Convert.ToDouble(cVRow.Cells["rDpr"].Value.ToString()) * divisor );
					// The quantity is parsed as a double and truncated toward zero by the cast.
					cgvoRmDpr.CmaxSingleQty =  (uint) Convert.ToDouble( cVRow.Cells["maxSingleQty"].Value.ToString() );
					
					_cgvBackendConnetion.SaveRmDprrLimits( cgvoRmDpr );

				}
				catch (Exception ex)
				{
					_cygvLogger.Write("Error comes to write different data types in DprLimits." + ex.Message, Logger.LogFlag.Error);
					MessageBox.Show("Saving DPR limits of " + cVRow.Cells["TradingSymbol"].Value + " failed : " + ex.Message);
				}

			}

			// Reloading replaces the edited grid with the values the backend returns after the
			// saves.
			reloadBtn.PerformClick();

		}

		#endregion ButtonProps
	

		protected override void Dispose(bool disposing)
		{
			// Detaching stops the connection from calling into this control after disposal.
			_cgvBackendConnetion.RmDprUpdate -= _cgvBackendConnetion_RmDprUpdate;
			_cgvBackendConnetion.MsgUpdate -= _cgvBackendConnetion_MsgUpdate;
			if(disposing && (components != null))
			{                                           
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void cancelBtn_Click(object sender, EventArgs e)
		{
		}

		#region Designer

		private NDataGridView DprLimitDataGridView;
		private NUIPanel panelFooter;
		private NButton reloadBtn;
		private NButton cancelBtn;
		private NButton saveBtn;
		private DataGridViewTextBoxColumn SlNo;
		private DataGridViewTextBoxColumn exchange;
		private DataGridViewTextBoxColumn Token;
		private DataGridViewTextBoxColumn TradingSymbol;
		private DataGridViewTextBoxColumn lDpr;
		private DataGridViewTextBoxColumn rDpr;
		private DataGridViewTextBoxColumn maxSingleQty;
		private IContainer components = null;

		/// <summary>
		/// Column Name values must match the cell keys used by the update and save handlers. The
		/// hidden Token column still carries the token that Save reads.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DprSettings));
			DataGridViewCellStyle exchangeStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle symbolStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle lowerDprStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle upperDprStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle singleQtyStyle = new DataGridViewCellStyle();
			DprLimitDataGridView = new NDataGridView();
			SlNo = new DataGridViewTextBoxColumn();
			exchange = new DataGridViewTextBoxColumn();
			Token = new DataGridViewTextBoxColumn();
			TradingSymbol = new DataGridViewTextBoxColumn();
			lDpr = new DataGridViewTextBoxColumn();
			rDpr = new DataGridViewTextBoxColumn();
			maxSingleQty = new DataGridViewTextBoxColumn();
			panelFooter = new NUIPanel();
			reloadBtn = new NButton();
			cancelBtn = new NButton();
			saveBtn = new NButton();
			((ISupportInitialize)DprLimitDataGridView).BeginInit();
			panelFooter.SuspendLayout();
			SuspendLayout();

			// DprLimitDataGridView
			DprLimitDataGridView.AllowUserToAddRows = false;
			DprLimitDataGridView.AllowUserToDeleteRows = false;
			DprLimitDataGridView.AllowUserToResizeRows = false;
			DprLimitDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			DprLimitDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			DprLimitDataGridView.Columns.AddRange(new DataGridViewColumn[] { SlNo, exchange, Token, TradingSymbol, lDpr, rDpr, maxSingleQty });
			DprLimitDataGridView.Dock = DockStyle.Fill;
			DprLimitDataGridView.EnableHeadersVisualStyles = false;
			DprLimitDataGridView.GridColor = Color.FromArgb(180, 180, 180);
			DprLimitDataGridView.Location = new Point(0, 0);
			DprLimitDataGridView.Name = "DprLimitDataGridView";
			DprLimitDataGridView.RowHeadersVisible = false;
			DprLimitDataGridView.Size = new Size(832, 429);
			DprLimitDataGridView.TabIndex = 1;

			// SlNo
			SlNo.HeaderText = "Serial No";
			SlNo.Name = "SlNo";
			SlNo.ReadOnly = true;

			// exchange
			exchangeStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			exchange.DefaultCellStyle = exchangeStyle;
			exchange.HeaderText = "Exchange";
			exchange.Name = "exchange";
			exchange.ReadOnly = true;
			exchange.ToolTipText = "Exchange";

			// Token
			Token.HeaderText = "Token";
			Token.Name = "Token";
			Token.ReadOnly = true;
			Token.Visible = false;

			// TradingSymbol
			symbolStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			symbolStyle.Format = "N0";
			symbolStyle.NullValue = null;
			TradingSymbol.DefaultCellStyle = symbolStyle;
			TradingSymbol.HeaderText = "Instrument";
			TradingSymbol.Name = "TradingSymbol";
			TradingSymbol.ReadOnly = true;
			TradingSymbol.ToolTipText = "Unique trading symbol of instrument";

			// lDpr
			lowerDprStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			lDpr.DefaultCellStyle = lowerDprStyle;
			lDpr.HeaderText = "Lower Circuit Limit";
			lDpr.Name = "lDpr";
			lDpr.ToolTipText = "Lower Circuit Limit or Lower DPR";

			// rDpr
			upperDprStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			upperDprStyle.NullValue = null;
			rDpr.DefaultCellStyle = upperDprStyle;
			rDpr.HeaderText = "Upper Circuit Limit";
			rDpr.Name = "rDpr";
			rDpr.ToolTipText = "Upper Circuit Limit or Upper DPR";

			// maxSingleQty
			singleQtyStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			maxSingleQty.DefaultCellStyle = singleQtyStyle;
			maxSingleQty.HeaderText = "Single Qty";
			maxSingleQty.Name = "maxSingleQty";
			maxSingleQty.ToolTipText = "Max Allowed Single Quantity Limit";

			// panelFooter
			panelFooter.Controls.Add(reloadBtn);
			panelFooter.Controls.Add(cancelBtn);
			panelFooter.Controls.Add(saveBtn);
			panelFooter.Dock = DockStyle.Bottom;
			panelFooter.Location = new Point(0, 429);
			panelFooter.Name = "panelFooter";
			panelFooter.Palette.Scheme = (ColorScheme)5;
			panelFooter.Size = new Size(832, 33);
			panelFooter.TabIndex = 3;

			// reloadBtn
			reloadBtn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			reloadBtn.Location = new Point(557, 3);
			reloadBtn.Name = "reloadBtn";
			reloadBtn.Palette.Scheme = (ColorScheme)5;
			reloadBtn.Size = new Size(75, 25);
			reloadBtn.TabIndex = 3;
			reloadBtn.Text = "Reload";
			reloadBtn.UseVisualStyleBackColor = false;
			reloadBtn.Click += reloadBtn_Click;

			// cancelBtn
			cancelBtn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			cancelBtn.Location = new Point(719, 3);
			cancelBtn.Name = "cancelBtn";
			cancelBtn.Palette.Scheme = (ColorScheme)5;
			cancelBtn.Size = new Size(75, 25);
			cancelBtn.TabIndex = 2;
			cancelBtn.Text = "Cancel";
			cancelBtn.UseVisualStyleBackColor = false;
			cancelBtn.Click += cancelBtn_Click;

			// saveBtn
			saveBtn.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			saveBtn.Location = new Point(638, 3);
			saveBtn.Name = "saveBtn";
			saveBtn.Palette.Scheme = (ColorScheme)5;
			saveBtn.Size = new Size(75, 25);
			saveBtn.TabIndex = 1;
			saveBtn.Text = "Save";
			saveBtn.UseVisualStyleBackColor = false;
			saveBtn.Click += saveBtn_Click;

			// DprSettings
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(DprLimitDataGridView);
			Controls.Add(panelFooter);
			Name = "DprSettings";
			Size = new Size(832, 462);
			Load += DprSettings_Load;
			((ISupportInitialize)DprLimitDataGridView).EndInit();
			panelFooter.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion Designer
	}

}
