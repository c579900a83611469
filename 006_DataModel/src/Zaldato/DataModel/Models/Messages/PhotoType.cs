/*
 * The two kinds of stream object; Photo.Type picks Video only for the type "video".
 */
namespace Zaldato.DataModel.Models.Messages
{
    public enum PhotoType
    {
        Photo = 0,
        Video = 1
    }
}
