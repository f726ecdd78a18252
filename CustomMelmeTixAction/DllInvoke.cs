/*
 * Loads a native library by path through Kernel32 and exposes its exports as .NET delegates; the
 * finalizer frees the library.
 */
using System;
using System.Runtime.InteropServices;

namespace CustomMelmeTixAction
{
    public class DllInvoke
    {
        private IntPtr libr;

        [DllImport("Kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib, String FunName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr lib);

        public DllInvoke(String path)
        {
            libr = LoadLibrary(path);
        }

        /// <summary>
        /// Looks the export up by name and wraps its address in a delegate of the given type, which
        /// must match the export's native signature.
        /// </summary>
        public Delegate Invoke(String funName, Type type)
        {
            IntPtr p_use = GetProcAddress(libr, funName);
            return Marshal.GetDelegateForFunctionPointer(p_use, type);
        }


        /// <summary>
        /// Runs on garbage collection, so no delegate from Invoke may be called after this object
        /// becomes unreachable.
        /// </summary>
        ~DllInvoke()
        {
            FreeLibrary(libr);
        }
    }
}
