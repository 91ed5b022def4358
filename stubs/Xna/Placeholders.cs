// Stand-in for the XNA Framework 4.0: empty namespaces. The project names these namespaces in using
// lines but takes no type from them; each placeholder is only there so that those lines compile.
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class GamerServicesPlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.Net
{
    public static class NetPlaceholder
    {
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public static class StoragePlaceholder
    {
    }
}
