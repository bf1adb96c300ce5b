using System;
using System.ComponentModel;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using quarovel.UserControls;

namespace quarovel.Forms
{
    partial class Main
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.menuStrip1 = new Nevron.UI.WinForm.Controls.NMenuBar();
            this.marketWatchToolStripMenuItem1 = new Nevron.UI.WinForm.Controls.NCommand();
            this.strategiesToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.strategyWatchToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.strategyReportToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.utilityToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.pendingOrdersToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.tradeInformationToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.netpositionToolStripMenuitem = new Nevron.UI.WinForm.Controls.NCommand();
            this.downldTradesToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.orderErrorsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.sessionLogsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.uploadBhavcopyMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.usertools = new Nevron.UI.WinForm.Controls.NCommand();
            this.nRiskParamsMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.adminToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.setRMLimitsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.addUsersToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.nInputDprToolStripMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctclLimitToolStripMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.mwplToolStripMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.uploadContractMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.loginLogoutToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.preferencesToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.helpToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.aboutUsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.mainWindowPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.msgListView = new System.Windows.Forms.ListBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.frmMainUpdateTimetimer = new System.Windows.Forms.Timer(this.components);
            this.m_DockManager = new Nevron.UI.WinForm.Docking.NDockManager(this.components);
            this.statusStrip1 = new Nevron.UI.WinForm.Controls.NStatusBar();
            this.nInformationStatusBar = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.nConnectionStatusBar = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.frmHeaderUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.contractFileForUpload = new System.Windows.Forms.OpenFileDialog();
            this.bhavcopybrowser = new System.Windows.Forms.OpenFileDialog();
            this.tbtSnapshotMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.marketWatchMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.indexToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.mainWindowPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DockManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nInformationStatusBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nConnectionStatusBar)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoDropDownDelay = false;
            this.menuStrip1.BackgroundType = Nevron.UI.WinForm.Controls.BackgroundType.SolidFill;
            this.menuStrip1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.marketWatchToolStripMenuItem1,
            this.strategiesToolStripMenuItem,
            this.utilityToolStripMenuItem,
            this.adminToolStripMenuItem,
            this.loginLogoutToolStripMenuItem,
            this.preferencesToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.DefaultCommandStyle = Nevron.UI.WinForm.Controls.CommandStyle.Text;
            this.menuStrip1.DefaultLocation = new System.Drawing.Point(0, 0);
            this.menuStrip1.HasPendantCommand = false;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Office2010_Silver;
            this.menuStrip1.ShowTooltips = false;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // marketWatchToolStripMenuItem1
            // 
            this.marketWatchToolStripMenuItem1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.marketWatchMenuItem,
            this.tbtSnapshotMenuItem,
            this.indexToolStripMenuItem});
            this.marketWatchToolStripMenuItem1.Properties.Name = "marketWatchToolStripMenuItem1";
            this.marketWatchToolStripMenuItem1.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.marketWatchToolStripMenuItem1.Properties.Text = "MarketWatch";
            // 
            // strategiesToolStripMenuItem
            // 
            this.strategiesToolStripMenuItem.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.strategyWatchToolStripMenuItem,
            this.strategyReportToolStripMenuItem});
            this.strategiesToolStripMenuItem.Properties.Name = "strategiesToolStripMenuItem";
            this.strategiesToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.strategiesToolStripMenuItem.Properties.Text = "Strategy";
            // 
            // strategyWatchToolStripMenuItem
            // 
            this.strategyWatchToolStripMenuItem.Properties.Name = "strategyWatchToolStripMenuItem";
            this.strategyWatchToolStripMenuItem.Properties.Text = "Strategy Watch";
            this.strategyWatchToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.strategyWatchToolStripMenuItem_Click);
            // 
            // strategyReportToolStripMenuItem
            // 
            this.strategyReportToolStripMenuItem.Properties.Name = "strategyReportToolStripMenuItem";
            this.strategyReportToolStripMenuItem.Properties.Text = "Strategy Trades";
            this.strategyReportToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.strategyReportToolStripMenuItem_Click);
            // 
            // utilityToolStripMenuItem
            // 
            this.utilityToolStripMenuItem.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.pendingOrdersToolStripMenuItem,
            this.tradeInformationToolStripMenuItem,
            this.netpositionToolStripMenuitem,
            this.downldTradesToolStripMenuItem,
            this.orderErrorsToolStripMenuItem,
            this.sessionLogsToolStripMenuItem,
            this.uploadBhavcopyMenuItem,
            this.usertools,
            this.nRiskParamsMenuItem});
            this.utilityToolStripMenuItem.Properties.Name = "utilityToolStripMenuItem";
            this.utilityToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.utilityToolStripMenuItem.Properties.Text = "Utility";
            // 
            // pendingOrdersToolStripMenuItem
            // 
            this.pendingOrdersToolStripMenuItem.Properties.Name = "pendingOrdersToolStripMenuItem";
            this.pendingOrdersToolStripMenuItem.Properties.Text = "Pending orders";
            this.pendingOrdersToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pendingOrdersToolStripMenuItem_Click);
            // 
            // tradeInformationToolStripMenuItem
            // 
            this.tradeInformationToolStripMenuItem.Properties.Name = "tradeInformationToolStripMenuItem";
            this.tradeInformationToolStripMenuItem.Properties.Text = "All trades";
            this.tradeInformationToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.tradeInformationToolStripMenuItem_Click);
            // 
            // netpositionToolStripMenuitem
            // 
            this.netpositionToolStripMenuitem.Properties.Name = "netpositionToolStripMenuitem";
            this.netpositionToolStripMenuitem.Properties.Text = "Net Position";
            this.netpositionToolStripMenuitem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.netpositionToolStripMenuitem_Click);
            // 
            // downldTradesToolStripMenuItem
            // 
            this.downldTradesToolStripMenuItem.Properties.Name = "downldTradesToolStripMenuItem";
            this.downldTradesToolStripMenuItem.Properties.Text = "Downloads";
            this.downldTradesToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.downldToolStripMenuItem_Click);
            // 
            // orderErrorsToolStripMenuItem
            // 
            this.orderErrorsToolStripMenuItem.Properties.Name = "orderErrorsToolStripMenuItem";
            this.orderErrorsToolStripMenuItem.Properties.Text = "Order Errors";
            this.orderErrorsToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.orderErrorsToolStripMenuItem_Click);
            // 
            // sessionLogsToolStripMenuItem
            // 
            this.sessionLogsToolStripMenuItem.Properties.Name = "sessionLogsToolStripMenuItem";
            this.sessionLogsToolStripMenuItem.Properties.Text = "Session logs";
            this.sessionLogsToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.sessionLogsToolStripMenuItem_Click);
            // 
            // uploadBhavcopyMenuItem
            // 
            this.uploadBhavcopyMenuItem.Properties.Name = "uploadBhavcopyMenuItem";
            this.uploadBhavcopyMenuItem.Properties.Text = "Browse bhavcopy";
            this.uploadBhavcopyMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.uploadBhavcopyMenuItem_Click);
            // 
            // usertools
            // 
            this.usertools.Properties.Text = "User settings";
            this.usertools.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.usertools_Click);
            // 
            // nRiskParamsMenuItem
            // 
            this.nRiskParamsMenuItem.Properties.Name = "nRiskParamsMenuItem";
            this.nRiskParamsMenuItem.Properties.Text = "Risk-Vars";
            this.nRiskParamsMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRiskParamsMenuItem_Click);
            // 
            // adminToolStripMenuItem
            // 
            this.adminToolStripMenuItem.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.setRMLimitsToolStripMenuItem,
            this.addUsersToolStripMenuItem,
            this.nInputDprToolStripMenu,
            this.ctclLimitToolStripMenu,
            this.mwplToolStripMenu,
            this.uploadContractMenuItem});
            this.adminToolStripMenuItem.Properties.Name = "adminToolStripMenuItem";
            this.adminToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.adminToolStripMenuItem.Properties.Text = "Admintools";
            // 
            // setRMLimitsToolStripMenuItem
            // 
            this.setRMLimitsToolStripMenuItem.Properties.Name = "setRMLimitsToolStripMenuItem";
            this.setRMLimitsToolStripMenuItem.Properties.Text = "Set RMLimits";
            this.setRMLimitsToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.setRMLimitsToolStripMenuItem_Click);
            // 
            // addUsersToolStripMenuItem
            // 
            this.addUsersToolStripMenuItem.Properties.Name = "addUsersToolStripMenuItem";
            this.addUsersToolStripMenuItem.Properties.Text = "Add Users";
            this.addUsersToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.addUsersToolStripMenuItem_Click);
            // 
            // nInputDprToolStripMenu
            // 
            this.nInputDprToolStripMenu.Properties.Text = "Dpr Settings";
            this.nInputDprToolStripMenu.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nInputDprToolStripMenu_Click);
            // 
            // ctclLimitToolStripMenu
            // 
            this.ctclLimitToolStripMenu.Properties.Text = "Ctcl Limit";
            this.ctclLimitToolStripMenu.Properties.TooltipText = "";
            this.ctclLimitToolStripMenu.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctclLimitToolStripMenu_Click);
            // 
            // mwplToolStripMenu
            // 
            this.mwplToolStripMenu.Properties.Text = "Mwpl ";
            this.mwplToolStripMenu.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mwplToolStripMenu_Click);
            // 
            // uploadContractMenuItem
            // 
            this.uploadContractMenuItem.Properties.Text = "Upload Contract";
            this.uploadContractMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.uploadContractMenuItem_Click);
            // 
            // loginLogoutToolStripMenuItem
            // 
            this.loginLogoutToolStripMenuItem.Properties.Name = "loginLogoutToolStripMenuItem";
            this.loginLogoutToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.loginLogoutToolStripMenuItem.Properties.Text = "Login/Logout";
            this.loginLogoutToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.loginLogoutToolStripMenuItem_Click);
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Properties.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.preferencesToolStripMenuItem.Properties.Text = "Preferences";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.aboutUsToolStripMenuItem});
            this.helpToolStripMenuItem.Properties.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.Popup;
            this.helpToolStripMenuItem.Properties.Text = "Help";
            // 
            // aboutUsToolStripMenuItem
            // 
            this.aboutUsToolStripMenuItem.Properties.Name = "aboutUsToolStripMenuItem";
            this.aboutUsToolStripMenuItem.Properties.Text = "About Us";
            this.aboutUsToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.aboutUsToolStripMenuItem_Click);
            // 
            // mainWindowPanel
            // 
            this.mainWindowPanel.Controls.Add(this.menuStrip1);
            this.mainWindowPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainWindowPanel.Location = new System.Drawing.Point(0, 0);
            this.mainWindowPanel.Name = "mainWindowPanel";
            this.mainWindowPanel.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Office2010_Silver;
            this.mainWindowPanel.Size = new System.Drawing.Size(1036, 25);
            this.mainWindowPanel.TabIndex = 2;
            // 
            // msgListView
            // 
            this.msgListView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.msgListView.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.msgListView.HorizontalScrollbar = true;
            this.msgListView.ItemHeight = 18;
            this.msgListView.Location = new System.Drawing.Point(0, 633);
            this.msgListView.Name = "msgListView";
            this.msgListView.Size = new System.Drawing.Size(1036, 94);
            this.msgListView.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 630);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(1036, 3);
            this.splitter1.TabIndex = 6;
            this.splitter1.TabStop = false;
            // 
            // frmMainUpdateTimetimer
            // 
            this.frmMainUpdateTimetimer.Interval = 6000000;
            this.frmMainUpdateTimetimer.Tick += new System.EventHandler(this.frmMainUpdateTimetimer_Tick);
            // 
            // m_DockManager
            // 
            this.m_DockManager.AutoHideTabStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockManager.CaptionStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockManager.DocumentStyle.DocumentBorderStyle = Nevron.UI.BorderStyle3D.Flat;
            this.m_DockManager.DocumentStyle.DocumentViewBorderStyle = Nevron.UI.BorderStyle3D.Flat;
            this.m_DockManager.DocumentStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockManager.DocumentStyle.SelectedDocumentFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockManager.Form = this;
            this.m_DockManager.GroupBorderStyle = Nevron.UI.BorderStyle3D.Single;
            this.m_DockManager.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Office2010_Silver;
            this.m_DockManager.RootContainerZIndex = 0;
            this.m_DockManager.TabStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DockManager.UndockToleranceSize = 2;
            this.m_DockManager.RootContainer.RootZone.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 727);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Office2010_Silver;
            this.statusStrip1.Panels.AddRange(new Nevron.UI.WinForm.Controls.NStatusBarPanel[] {
            this.nInformationStatusBar,
            this.nConnectionStatusBar});
            this.statusStrip1.ShowPanels = true;
            this.statusStrip1.Size = new System.Drawing.Size(1036, 22);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // nInformationStatusBar
            // 
            this.nInformationStatusBar.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.nInformationStatusBar.Name = "nInformationStatusBar";
            this.nInformationStatusBar.Width = 919;
            // 
            // nConnectionStatusBar
            // 
            this.nConnectionStatusBar.Name = "nConnectionStatusBar";
            this.nConnectionStatusBar.Text = "Offline";
            // 
            // frmHeaderUpdateTimer
            // 
            this.frmHeaderUpdateTimer.Interval = 2500;
            this.frmHeaderUpdateTimer.Tick += new System.EventHandler(this.frmHeaderUpdateTimer_Tick);
            // 
            // contractFileForUpload
            // 
            this.contractFileForUpload.FileName = "contract.txt";
            this.contractFileForUpload.FileOk += new System.ComponentModel.CancelEventHandler(this.contractFileForUpload_FileOk);
            // 
            // bhavcopybrowser
            // 
            this.bhavcopybrowser.FileName = "foBhavcopy.csv";
            this.bhavcopybrowser.FileOk += new System.ComponentModel.CancelEventHandler(this.bhavcopybrowser_FileOk);
            // 
            // tbtSnapshotMenuItem
            // 
            this.tbtSnapshotMenuItem.Properties.Name = "tbtSnapshotMenuItem";
            this.tbtSnapshotMenuItem.Properties.Text = "Tbt Snapshot";
            this.tbtSnapshotMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.tbtSnapshotMenuItem_Click);
            // 
            // marketWatchMenuItem
            // 
            this.marketWatchMenuItem.Properties.Name = "marketWatchMenuItem";
            this.marketWatchMenuItem.Properties.Text = "Market Watch";
            this.marketWatchMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.marketWatchToolStripMenuItem1_Click);
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Properties.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Properties.Text = "Index Watch";
            this.indexToolStripMenuItem.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.indexToolStripMenuItem_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.ClientSize = new System.Drawing.Size(1036, 749);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.msgListView);
            this.Controls.Add(this.mainWindowPanel);
            this.Controls.Add(this.statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Main";
            this.Palette.Scheme = Nevron.UI.WinForm.Controls.ColorScheme.Office2010_Silver;
            this.ShowIcon = false;
            this.Text = "Pats";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.main_Load);
            this.mainWindowPanel.ResumeLayout(false);
            this.mainWindowPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DockManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nInformationStatusBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nConnectionStatusBar)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private NMenuBar menuStrip1;
        private NCommand preferencesToolStripMenuItem;
        private NCommand helpToolStripMenuItem;
        private NCommand aboutUsToolStripMenuItem;
        private NCommand marketWatchToolStripMenuItem1;
        private NCommand adminToolStripMenuItem;
        private NCommand loginLogoutToolStripMenuItem;
        private NCommand strategiesToolStripMenuItem;
        private NCommand strategyWatchToolStripMenuItem;
        private NCommand strategyReportToolStripMenuItem;
        private NCommand utilityToolStripMenuItem;
        private NCommand pendingOrdersToolStripMenuItem;
        private NCommand tradeInformationToolStripMenuItem;
        private NCommand downldTradesToolStripMenuItem;
        private NCommand orderErrorsToolStripMenuItem;
        private NCommand sessionLogsToolStripMenuItem;
        private NUIPanel mainWindowPanel;
        private NCommand setRMLimitsToolStripMenuItem;
        private ListBox msgListView;
        private Splitter splitter1;
        private NCommand addUsersToolStripMenuItem;
        private Timer frmMainUpdateTimetimer;
        private NDockManager m_DockManager;
        private NStatusBar statusStrip1;
        private NStatusBarPanel nConnectionStatusBar;
        private NStatusBarPanel nInformationStatusBar;
        private NCommand nInputDprToolStripMenu;
        private NCommand ctclLimitToolStripMenu;
        private NCommand mwplToolStripMenu;
        private Timer frmHeaderUpdateTimer;
        private NCommand netpositionToolStripMenuitem;
        private NCommand uploadContractMenuItem;
        private OpenFileDialog contractFileForUpload;
        private NCommand uploadBhavcopyMenuItem;
        private OpenFileDialog bhavcopybrowser;
        private NCommand usertools;
        private NCommand nRiskParamsMenuItem;
        private NCommand marketWatchMenuItem;
        private NCommand tbtSnapshotMenuItem;
        private NCommand indexToolStripMenuItem;


    }
}
