/*
 * Declares the CDO message COM interface members used to turn a web page into a MIME message.
 * MimeFormatted is the MIME flag. CreateMHTMLBody builds the body from a URL. GetStream returns
 * the whole message as an ADODB stream.
 */
using ADODB;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CDO
{
    [ComImport]
    [TypeIdentifier]
    [Guid("CD000020-8B95-11D1-82DB-00C04FB1625D")]
    public interface IMessage
    {
        [DispId(110)]
        bool MimeFormatted { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// Flags defaults to cdoSuppressNone, which keeps every page part. UserName and Password
        /// may be left out and are marshalled as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(152)]
        void CreateMHTMLBody(
      [In][MarshalAs(UnmanagedType.BStr)] string URL,
      [In][Optional][DefaultParameterValue(CdoMHTMLFlags.cdoSuppressNone)] CdoMHTMLFlags Flags,
      [In][Optional][MarshalAs(UnmanagedType.BStr)] string UserName,
      [In][Optional][MarshalAs(UnmanagedType.BStr)] string Password);

        /// <summary>
        /// The stream comes back as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(159)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Stream GetStream();
    }
}
