/*
 * Names alert kinds and match conditions. Both enums start at None = 0, so a default value means
 * no alert or condition.
 */
namespace CortexUtility
{
    public enum AlertType
    {
        None = 0,
        PriceRelJump,
        PriceAbsJump,
        VolmnRelJump,
        VolmnAbsJump,
        PortfolioRelJump,
        PortfolioAbsJump,
    }

    public enum AlertCondition
    {
        None = 0,
        GreaterThan,
        SmallerThan,
        EqualValue,
        KeywordMatch,
    }
}
