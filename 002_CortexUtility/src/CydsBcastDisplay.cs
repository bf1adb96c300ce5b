namespace CortexUtility
{
    /// <summary>
    /// Where a token is shown and how its prices are scaled; no constructor, so the strings start
    /// null.
    /// </summary>
    public struct CydsBcastDisplay
    {
        public EXCHANGE Exchange;
        public int Token;
        public int DisplayIndex;
        public int CurrencyDivisor;
        public string CurDivisorFormat;
        public StContract ContractDetails;
    }

}
