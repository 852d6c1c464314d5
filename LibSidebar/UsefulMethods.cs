using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Applications.Sidebar
{
    public static class UsefulMethods
    {
        /// <summary>
        /// The folder of the assembly that calls this method, e.g. a tile's folder under Tiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getTileDllPath()
        {
            return Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
        }
    }
}
