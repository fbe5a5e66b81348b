namespace Alsaren.UnitTest.Helper
{
    /// <summary>
    /// Imported by AlsarenIOTest.4.cs with <c>using static</c>; every helper that file calls is a
    /// member of AlsarenIOTest itself, so this class holds none.
    /// </summary>
    internal static class FileHelper
    {
    }
}

namespace MsTestDataSourceDefinition
{
    /// <summary>
    /// Imported by AlsarenIOTest.6.cs; the FilePath and DirectoryPath data sources it uses are
    /// declared beside the test class, so this namespace only has to exist.
    /// </summary>
    internal static class DataSourceDefinition
    {
    }
}
