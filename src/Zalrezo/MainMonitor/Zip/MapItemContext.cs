/*
 * Bundles a file's full path, its ZipMapItem and its internal archive path into one value that is
 * set once in the constructor.
 */
namespace Zalrezo.MainMonitor.Zip
{
    internal class MapItemContext
    {
        internal string FullPath { get; }
        internal ZipMapItem ZipMapItem { get; }
        internal string InternalPath { get; }

        internal MapItemContext(string fullPath,
                                ZipMapItem zipMapItem,
                                string internalPath)
        {
            this.FullPath = fullPath;
            this.ZipMapItem = zipMapItem;
            this.InternalPath = internalPath;
        }
    }
}
