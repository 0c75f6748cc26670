/*
 * Output formats a save dialog can offer: Html, Word, WordX and Dscn.
 */
namespace Docu_Generator.Common.Enums
{
    public enum SaveDialogType
    {
        Html,
        Word,
        WordX,
        Dscn
    }
}
