/*
 * The save options COM enum passed to _Stream.SaveToFile.
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
    [TypeIdentifier("b691e011-1797-432e-907a-4d8c69339129", "ADODB.SaveOptionsEnum")]
    [Guid("0000057C-0000-0010-8000-00AA006D2EA4")]
    public enum SaveOptionsEnum
    {
        adSaveCreateNotExist = 1,
        /// <summary>
        /// Value 2 replaces an existing file, while value 1 creates the file only if it does not
        /// exist.
        /// </summary>
        adSaveCreateOverWrite = 2
    }
}
