// Stand-in for the image and sound resource assembly that the code names (Zaldato.CommonAssets),
// whose files are not here: every resource is a blank placeholder (see the README).
using System.IO;

namespace Zaldato.CommonAssets.Properties
{
    /// <summary>
    /// The sounds the code plays from this assembly (blank placeholders: a short silence).
    /// </summary>
    public static class Resource
    {
        public static UnmanagedMemoryStream music_vibelong_confirm =>
            (UnmanagedMemoryStream)typeof(Resource).Assembly.GetManifestResourceStream("Zaldato.CommonAssets.Sounds.music_vibelong_confirm.wav");
    }
}
