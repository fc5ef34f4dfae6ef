namespace Networking
{
    /// <summary>
    /// Contains the properties which are accessible from all places in the app
    /// </summary>
    public static class GLOBALVARS
    {
        /// <summary>
        /// The trailing slash is part of the value, so an image key is appended directly.
        /// </summary>
        public readonly static string IMAGE_URL = "http://game-server.example/api/Items/getImage/";
    }
}
