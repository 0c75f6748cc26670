/*
 * The three states a recording can be in: recording, paused or stopped.
 */
namespace Docu_Generator.Common.Enums
{
    public enum RecordingStateType
    {
        Recording,
        Paused,
        Stoped
    }
}
