namespace Manage.Model.Common
{
    /// <summary>
    /// Declares the Manage.Model.Common namespace that CustomerController imports; it uses no
    /// member of it.
    /// </summary>
    public static class ModelCommonNamespace
    {
    }
}
