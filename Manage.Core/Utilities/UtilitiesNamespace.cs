namespace Manage.Core.Utilities
{
    /// <summary>
    /// Declares the Manage.Core.Utilities namespace that AccessuserService imports; it uses no
    /// member of it.
    /// </summary>
    public static class UtilitiesNamespace
    {
    }
}
