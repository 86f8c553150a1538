namespace Manage.Core.Windows
{
    /// <summary>
    /// Declares the Manage.Core.Windows namespace that IUserManagerService imports; it uses no
    /// member of it.
    /// </summary>
    public static class WindowsNamespace
    {
    }
}
