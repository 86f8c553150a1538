// Stand-in for the permission library's OpenAuth.App.firstApp (no registry serves the library):
// DataAuthorityController holds one as a property and calls nothing on it.
namespace OpenAuth.App
{
    public class firstApp
    {
    }
}
