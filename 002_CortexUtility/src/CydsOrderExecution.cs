namespace CortexUtility
{
    /// <summary>
    /// PayoffFuntionPointer Used to get Payoff function pointer from CortexAmi.dll
    /// Pass the portpolio Key as function Parameter
    /// </summary>
    /// <param name="cfvPortfolioKey"></param>
    /// <returns></returns>
    public delegate int PayoffFuntionPointer(int cfvPortfolioKey);
}
