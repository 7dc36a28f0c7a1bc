#region

using System.IO;

#endregion

namespace Core
{
    /// <summary>
    /// Value type holding desktop paths and objects gathered during setup.
    /// </summary>
    internal struct EnvironmentStructure
    {
        internal string Desktop;
        internal string Filename;
        internal string Directory;
        internal DirectoryInfo DirectoryInfo;
        internal FileStream FileStream;
    }
}
