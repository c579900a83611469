namespace Zaldato.DataModel.Enums
{
    /// <summary>
    /// The member names are lowercase format keys that must match the incoming strings exactly.
    /// Changing a name or number breaks how existing values map.
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// nanogif
        /// </summary>
        nanogif = 0,

        /// <summary>
        /// tinywebm
        /// </summary>
        tinywebm = 1,

        /// <summary>
        /// tinygifpreview
        /// </summary>
        tinygifpreview = 2,

        /// <summary>
        /// tinygif
        /// </summary>
        tinygif = 3,

        /// <summary>
        /// mediumgif
        /// </summary>
        mediumgif = 4,

        /// <summary>
        /// tinymp4
        /// </summary>
        tinymp4 = 5,

        /// <summary>
        /// loopedmp4
        /// </summary>
        loopedmp4 = 6,

        /// <summary>
        /// gifpreview
        /// </summary>
        gifpreview = 7,

        /// <summary>
        /// nanowebm
        /// </summary>
        nanowebm = 8,

        /// <summary>
        /// nanogifpreview
        /// </summary>
        nanogifpreview = 9,

        /// <summary>
        /// webm
        /// </summary>
        webm = 10,

        /// <summary>
        /// nanomp4
        /// </summary>
        nanomp4 = 11,

        /// <summary>
        /// gif
        /// </summary>
        gif = 12,

        /// <summary>
        /// mp4
        /// </summary>
        mp4 = 13
    }
}
