/*
 * A delegate type for callbacks that take no arguments and return nothing.
 */
namespace quarovel.UserControls
{
    public delegate void UpdateCheckBox();
}
