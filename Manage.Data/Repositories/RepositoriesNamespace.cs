namespace Manage.Data.Repositories
{
    /// <summary>
    /// Declares the Manage.Data.Repositories namespace that IXenServerStateService imports; the
    /// repositories themselves are in Manage.Data.Repository.
    /// </summary>
    public static class RepositoriesNamespace
    {
    }
}
