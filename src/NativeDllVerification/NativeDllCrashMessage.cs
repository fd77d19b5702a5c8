/*
 * Holds one settable string: the path of a minidump file.
 */
namespace NativeDllVerification
{
    public class NativeDllCrashMessage
    {
        public string MinidumpFilePath { get; set; }
    }
}
