namespace Alsaren.Infrastructure
{
    /// <summary>
    /// The plain-disk provider. It holds nothing, so disposing it leaves it usable.
    /// </summary>
    public sealed class AlsarenIOProvider : AlsarenIOProviderBase
    {
        public static AlsarenIOProvider Instance { get; } = new AlsarenIOProvider();

        private AlsarenIOProvider()
        {
        }
    }
}
