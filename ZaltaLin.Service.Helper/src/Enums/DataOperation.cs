/*
 * Numbers the three kinds of row change, starting at 1.
 */
namespace ZaltaLin.Service.Helper.Enums
{
    public enum DataOperation
    {
        Insert = 1,
        Update = 2,
        Delete = 3,
    }
}
