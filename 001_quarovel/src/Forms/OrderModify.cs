/*
 * New has the value 0 and Modify has the value 1.
 */
namespace quarovel.Forms
{
    public enum OrderModify
    {
        New,
        Modify
    }
}
