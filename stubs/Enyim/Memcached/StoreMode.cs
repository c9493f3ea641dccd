// Stand-in for the Enyim memcached client (not served here), written from 004's calls: how a value is stored.
namespace Enyim.Caching.Memcached
{
    /// <summary>
    /// The name, in lower case, is the memcached command that stores the value.
    /// </summary>
    public enum StoreMode
    {
        /// <summary>
        /// Stores only when the key holds nothing yet.
        /// </summary>
        Add,

        /// <summary>
        /// Stores whether or not the key holds a value.
        /// </summary>
        Set
    }
}
