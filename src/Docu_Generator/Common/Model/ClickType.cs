/*
 * Enumerates the two click kinds, single and double.
 */
namespace Docu_Generator.Common.Model
{
    public enum ClickType
    {
        Click,
        DoubleClcik
    }
}
