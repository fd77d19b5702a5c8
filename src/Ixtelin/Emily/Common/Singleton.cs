/*
 * Makes the WPF library's singleton base available under this namespace.
 */
namespace Ixtelin.Emily.Common
{
    public class Singleton<T> : Ixtelin.WPF.Library.Singleton<T> where T : class, new()
    {
    }
}
