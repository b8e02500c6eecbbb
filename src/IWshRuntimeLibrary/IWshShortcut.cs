/*
 * Declares a late-bound COM dispatch interface for a shell shortcut object: callers set TargetPath
 * and Arguments through their dispatch IDs, call Save to write it, and can read FullName.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    ///    The Shortcut object. For detailed information refer to the 
    ///    MSDN documentation.
    /// </summary>
    [ComImport, DefaultMember("FullName"), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        /// <summary>
        /// Dispatch ID 0 marks the default member, matching the DefaultMember attribute on the
        /// interface.
        /// </summary>
        [DispId(0)]
        string FullName{ [DispId(0)][return: MarshalAs(UnmanagedType.BStr)]get; }

        [DispId(1000)]
        string Arguments { [DispId(1000)][return: MarshalAs(UnmanagedType.BStr)]get; [param: In, MarshalAs(UnmanagedType.BStr)][DispId(1000)]set; }

        [DispId(1005)]
        string TargetPath { [DispId(1005)][return: MarshalAs(UnmanagedType.BStr)]get; [param: In, MarshalAs(UnmanagedType.BStr)][DispId(1005)]set; }

        [DispId(2001)]
        void Save();
    }
}
