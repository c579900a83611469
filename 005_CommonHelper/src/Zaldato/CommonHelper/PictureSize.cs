namespace Zaldato.CommonHelper
{
    /// <summary>
    /// The size of a stored photo that FileHelper asks the photo store for, smallest first.
    /// </summary>
    public enum PictureSize
    {
        Thumbnail,
        ThumbnailMedium2,
        EstimateMediumSize,
        NewSize,
        HD,
        SIZE_2560,
        Original
    }
}
