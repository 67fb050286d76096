namespace Dorrovo.Dialog.Conditions
{
    /// <summary>
    /// Both symbolic and word operators are accepted, per the example below.
    /// </summary>
    public interface IConditionParser
    {
        /// <summary>
        /// Пример синтаксиса:
        /// seen(another) && bagIndex(456) == 0 || !seen(wary)
        /// and
        /// seen(hello) or bagStackCount(123, 456) > 0
        /// </summary>
        ConditionParseResult TryParse(string condition, IWorldContext context);
    }
}
