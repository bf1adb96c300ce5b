using System.Windows.Forms;
using CortexUtility;
using System.Timers;

using DataReceiver;


namespace quarovel.UserControls
{
    /// <summary>
    /// Parameterless callback with no return value, used to update a check box.
    /// </summary>
    public delegate void UpdateCheckBox();
}
