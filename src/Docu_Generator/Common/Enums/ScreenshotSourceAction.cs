/*
 * Identifies which user action started a screenshot, such as print screen or snipping.
 */
namespace Docu_Generator.Common.Enums
{
    public enum ScreenshotSourceAction
    {
        FreeSnapshot,
        PrintScreen,
        SnipRegion,
        Close,
        Button
    }
}
