/*
 * Supplies status icons from the assembly's embedded resources; each property read goes through
 * Load and builds a new Icon, so callers get a separate object each time.
 */
using System.Drawing;

namespace quarovel.Properties
{
    /// <summary>
    /// The status icons, embedded from Resources/ (blank placeholder art).
    /// </summary>
    internal static class Resources
    {
        internal static Icon green
        {
            get { return Load("green.ico"); }
        }

        internal static Icon disconnected
        {
            get { return Load("disconnected.ico"); }
        }

        private static Icon Load(string name)
        {
            // The resource name is the prefix plus the file name, so "green.ico" is looked up as
            // "quarovel.Resources.green.ico".
            return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("quarovel.Resources." + name));
        }
    }
}
