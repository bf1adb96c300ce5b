// Stand-in for Nevron.UI.WinForm.Controls (commercial Nevron UI suite, not served): replaces
// Nevron's form, menu bar, commands, panels, status bar, button, text box, grid and label with the
// plain WinForms classes they stand for. Only the members quarovel calls exist; palette, scheme and
// frame members only record the value (the looks stay those of WinForms).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Nevron.UI
{
    public enum BorderStyle3D { Flat, Single }
    public enum TabAlign { Top }
}

namespace Nevron.Serialization
{
    public enum PersistencyFormat { Xml }
}

namespace Nevron.Presentation
{
    // Only named by a using in BackendErrorMsg.cs; a namespace exists only with a type in it.
    internal static class NamespaceMarker { }
}

namespace Nevron.UI.WinForm.Controls
{
    public enum ColorScheme { Office2010_Silver, Blue }
    public enum PredefinedFrame { Office2010 }
    public enum BackgroundType { SolidFill }
    public enum CommandStyle { Text }
    public enum ShowArrowStyle { Popup }

    public class NPalette
    {
        public ColorScheme Scheme { get; set; }
    }

    public static class NUIManager
    {
        static readonly NPalette palette = new NPalette();
        public static NPalette Palette { get { return palette; } }
        public static void SetPredefinedFrame(PredefinedFrame frame) { }
        public static void ApplyPalette() { }
    }

    public class NForm : Form
    {
        readonly NPalette palette = new NPalette();
        public NPalette Palette { get { return palette; } }
    }

    public class NUIPanel : Panel
    {
        readonly NPalette palette = new NPalette();
        public NPalette Palette { get { return palette; } }
    }

    public class NButton : Button
    {
        readonly NPalette palette = new NPalette();
        public NPalette Palette { get { return palette; } }
    }

    public class NTextBox : TextBox { }

    public class NDataGridView : DataGridView
    {
        public NPalette Palette { get; set; }
    }

    public class NStatusBar : StatusBar
    {
        readonly NPalette palette = new NPalette();
        public NPalette Palette { get { return palette; } }
    }

    // StatusBarPanel already implements ISupportInitialize.
    public class NStatusBarPanel : StatusBarPanel { }

    public class NDrawInfo
    {
        public bool Draw { get; set; }
    }

    public class NRichTextLabel : Label, ISupportInitialize
    {
        readonly NDrawInfo fill = new NDrawInfo(), shadow = new NDrawInfo(), stroke = new NDrawInfo();
        public NDrawInfo FillInfo { get { return fill; } }
        public NDrawInfo ShadowInfo { get { return shadow; } }
        public NDrawInfo StrokeInfo { get { return stroke; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CommandEventArgs : EventArgs { }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    /// <summary>Adds commands to the menu items of a menu bar or of a parent command's drop-down.</summary>
    public class NCommandCollection
    {
        readonly ToolStripItemCollection items;
        internal NCommandCollection(ToolStripItemCollection items) { this.items = items; }

        public void AddRange(NCommand[] commands)
        {
            foreach (NCommand command in commands) items.Add(command.Item);
        }
    }

    public class NCommandProperties
    {
        readonly ToolStripMenuItem item;
        internal NCommandProperties(ToolStripMenuItem item) { this.item = item; }

        public string Name { get { return item.Name; } set { item.Name = value; } }
        public string Text { get { return item.Text; } set { item.Text = value; } }
        public string TooltipText { get { return item.ToolTipText; } set { item.ToolTipText = value; } }
        public bool Visible { get { return item.Available; } set { item.Available = value; } }
        public ShowArrowStyle ShowArrowStyle { get; set; }
    }

    /// <summary>A menu command: a ToolStripMenuItem whose sub-commands are its drop-down items.</summary>
    public class NCommand
    {
        internal readonly ToolStripMenuItem Item = new ToolStripMenuItem();

        public NCommand()
        {
            Commands = new NCommandCollection(Item.DropDownItems);
            Properties = new NCommandProperties(Item);
            Item.Click += (s, e) => PerformClick();
        }

        public NCommandCollection Commands { get; private set; }
        public NCommandProperties Properties { get; private set; }
        public event CommandEventHandler Click;

        public void PerformClick()
        {
            if (Click != null) Click(this, new CommandEventArgs());
        }
    }

    /// <summary>The menu bar: a MenuStrip showing the commands, sub-commands as drop-downs.</summary>
    public class NMenuBar : MenuStrip
    {
        readonly NPalette palette = new NPalette();

        public NMenuBar() { Commands = new NCommandCollection(Items); }

        public NCommandCollection Commands { get; private set; }
        public NPalette Palette { get { return palette; } }
        public bool AutoDropDownDelay { get; set; }
        public BackgroundType BackgroundType { get; set; }
        public CommandStyle DefaultCommandStyle { get; set; }
        public System.Drawing.Point DefaultLocation { get; set; }
        public bool HasPendantCommand { get; set; }
        public bool ShowTooltips { get { return ShowItemToolTips; } set { ShowItemToolTips = value; } }
    }
}
