// Stand-in for Nevron.UI.WinForm.Docking (commercial Nevron UI suite, not served): replaces
// Nevron's dock manager and tabbed documents with a WinForms TabControl that fills the form given
// to NDockManager.Form. A tab is closed by a middle click or its context menu "Close". The layout
// state keeps the open tabs (text, client name) in an XML file. Only the members quarovel calls
// exist; style, palette and zone members only record the value.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Nevron.Serialization;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;

namespace Nevron.UI.WinForm.Docking
{
    [Flags]
    public enum DocumentStripButtons { Close = 1, Dropdown = 2 }
    public enum DocumentViewStyle { TabGroup }

    public class NTabStyle
    {
        public Font Font { get; set; }
    }

    public class NDocumentStyle
    {
        public TabAlign TabAlign { get; set; }
        public DocumentStripButtons StripButtons { get; set; }
        public DocumentViewStyle DocumentViewStyle { get; set; }
        public BorderStyle3D DocumentBorderStyle { get; set; }
        public BorderStyle3D DocumentViewBorderStyle { get; set; }
        public Font Font { get; set; }
        public Font SelectedDocumentFont { get; set; }
    }

    public class NDockZone
    {
        public Orientation Orientation { get; set; }
    }

    public class NRootContainer
    {
        readonly NDockZone zone = new NDockZone();
        public NDockZone RootZone { get { return zone; } }
    }

    public class NDockManager : Component, ISupportInitialize
    {
        readonly NDocumentManager documents = new NDocumentManager();
        readonly NDocumentStyle documentStyle = new NDocumentStyle();
        readonly NTabStyle autoHideTabStyle = new NTabStyle(), captionStyle = new NTabStyle(), tabStyle = new NTabStyle();
        readonly NPalette palette = new NPalette();
        readonly NRootContainer rootContainer = new NRootContainer();
        Form form;

        public NDockManager(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public NDocumentManager DocumentManager { get { return documents; } }
        public NDocumentStyle DocumentStyle { get { return documentStyle; } }
        public NTabStyle AutoHideTabStyle { get { return autoHideTabStyle; } }
        public NTabStyle CaptionStyle { get { return captionStyle; } }
        public NTabStyle TabStyle { get { return tabStyle; } }
        public NPalette Palette { get { return palette; } }
        public NRootContainer RootContainer { get { return rootContainer; } }
        public BorderStyle3D GroupBorderStyle { get; set; }
        public int RootContainerZIndex { get; set; }
        public int UndockToleranceSize { get; set; }

        /// <summary>The form whose free space (what its docked bars leave) the document tabs fill.</summary>
        public Form Form
        {
            get { return form; }
            set
            {
                form = value;
                form.Controls.Add(documents.Tabs);
                // First in the z-order is docked last, so Fill takes what the other bars leave.
                documents.Tabs.BringToFront();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class NUIDocument
    {
        internal readonly TabPage Page = new TabPage();
        Control client;

        public NUIDocument(string text, int imageIndex, Control client)
        {
            Page.Text = text;
            Page.Tag = this;
            Client = client;
        }

        public string Text { get { return Page.Text; } }

        public Control Client
        {
            get { return client; }
            set
            {
                if (client != null) Page.Controls.Remove(client);
                client = value;
                if (client == null) return;
                Form form = client as Form;
                if (form != null) { form.TopLevel = false; form.Visible = true; }
                Page.Controls.Add(client);
            }
        }
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(NUIDocument document) { Document = document; }
        public NUIDocument Document { get; private set; }
    }

    public class DocumentCancelEventArgs : CancelEventArgs
    {
        public DocumentCancelEventArgs(NUIDocument document) { Document = document; }
        public NUIDocument Document { get; private set; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);
    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);

    public class NDocumentManager
    {
        internal readonly TabControl Tabs = new TabControl { Dock = DockStyle.Fill };
        readonly List<NUIDocument> documents = new List<NUIDocument>();
        readonly ContextMenuStrip tabMenu = new ContextMenuStrip();
        NUIDocument active, menuDocument;

        public event DocumentEventHandler ActiveDocumentChanged;
        public event DocumentEventHandler DocumentActivated;
        public event DocumentEventHandler DocumentInserted;
        public event DocumentCancelEventHandler DocumentClosing;

        internal NDocumentManager()
        {
            Tabs.SelectedIndexChanged += (s, e) => Activate(SelectedDocument());
            tabMenu.Items.Add("Close", null, (s, e) => Close(menuDocument));
            Tabs.MouseUp += OnTabMouseUp;
        }

        public NUIDocument[] Documents { get { return documents.ToArray(); } }
        public bool ShowCloseOnEachTab { get; set; }

        public NUIDocument ActiveDocument
        {
            get { return active; }
            set { if (documents.Contains(value)) Activate(value); }
        }

        public void AddDocument(NUIDocument document)
        {
            Tabs.TabPages.Add(document.Page);
            documents.Add(document);
            if (DocumentInserted != null) DocumentInserted(this, new DocumentEventArgs(document));
            Activate(document);
        }

        public void RemoveDocument(NUIDocument document)
        {
            if (!documents.Remove(document)) return;
            Control client = document.Client;
            if (client != null) document.Page.Controls.Remove(client); // the client outlives its tab
            Tabs.TabPages.Remove(document.Page);
            document.Page.Dispose();
            Activate(SelectedDocument());
        }

        /// <summary>A close asked for by the user: DocumentClosing may cancel it.</summary>
        void Close(NUIDocument document)
        {
            if (document == null) return;
            var e = new DocumentCancelEventArgs(document);
            if (DocumentClosing != null) DocumentClosing(this, e);
            if (!e.Cancel) RemoveDocument(document);
        }

        NUIDocument SelectedDocument()
        {
            // A page being added or removed is not a document yet or any more.
            NUIDocument document = Tabs.SelectedTab == null ? null : (NUIDocument)Tabs.SelectedTab.Tag;
            return documents.Contains(document) ? document : null;
        }

        void Activate(NUIDocument document)
        {
            if (document == active) return;
            active = document;
            if (document == null) return;
            if (Tabs.SelectedTab != document.Page) Tabs.SelectedTab = document.Page;
            var e = new DocumentEventArgs(document);
            if (ActiveDocumentChanged != null) ActiveDocumentChanged(this, e);
            if (DocumentActivated != null) DocumentActivated(this, e);
        }

        void OnTabMouseUp(object sender, MouseEventArgs e)
        {
            int i = Tabs.TabCount - 1;
            while (i >= 0 && !Tabs.GetTabRect(i).Contains(e.Location)) i--;
            if (i < 0) return;
            menuDocument = (NUIDocument)Tabs.TabPages[i].Tag;
            if (e.Button == MouseButtons.Middle) Close(menuDocument);
            else if (e.Button == MouseButtons.Right) tabMenu.Show(Tabs, e.Location);
        }

        /// <summary>
        /// After a layout load, once the program has given the restored tabs their clients, drops
        /// those left without one and announces the active tab again, now with its client.
        /// </summary>
        internal void DropEmptyLater()
        {
            if (!Tabs.IsHandleCreated) return;
            Tabs.BeginInvoke((MethodInvoker)(() =>
            {
                foreach (NUIDocument d in documents.Where(d => d.Client == null).ToList()) RemoveDocument(d);
                active = null;
                Activate(SelectedDocument());
            }));
        }
    }

    /// <summary>
    /// Saves the open tabs (text and client name, in order, and which is active) to an XML file;
    /// Load adds back the saved tabs not open yet, without clients, for the program to fill in.
    /// </summary>
    public class NDockingFrameworkState
    {
        readonly NDockManager manager;

        public NDockingFrameworkState(NDockManager manager) { this.manager = manager; }

        public PersistencyFormat Format { get; set; }

        public void Save(string file)
        {
            NDocumentManager docs = manager.DocumentManager;
            new XElement("Layout", docs.Documents.Select(d => new XElement("Document",
                new XAttribute("Text", d.Text),
                new XAttribute("Client", d.Client == null ? "" : d.Client.Name),
                new XAttribute("Active", d == docs.ActiveDocument)))).Save(file);
        }

        public void Load(string file)
        {
            NDocumentManager docs = manager.DocumentManager;
            NUIDocument active = null;
            foreach (XElement saved in XElement.Load(file).Elements("Document"))
            {
                string text = (string)saved.Attribute("Text");
                NUIDocument document = docs.Documents.FirstOrDefault(d => d.Text == text);
                if (document == null) docs.AddDocument(document = new NUIDocument(text, -1, null));
                if ((bool?)saved.Attribute("Active") == true) active = document;
            }
            if (active != null) docs.ActiveDocument = active;
            docs.DropEmptyLater();
        }
    }
}
