/*
 * Declares the two members of the ADODB stream COM interface that this program calls: saving the
 * stream's contents to a file, and closing the stream.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ADODB
{
    [ComImport]
    [TypeIdentifier]
    [Guid("00000565-0000-0010-8000-00AA006D2EA4")]
    public interface _Stream
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Close();

        /// <summary>
        /// When Options is left out, adSaveCreateNotExist is passed, so an existing file at
        /// FileName is not overwritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void SaveToFile([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In] SaveOptionsEnum Options = SaveOptionsEnum.adSaveCreateNotExist);
    }
}
