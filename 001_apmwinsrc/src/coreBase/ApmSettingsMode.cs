/*
 * Run modes checked by ApmSettings; the Builder defaults to RELEASE.
 */
namespace apm_win.src.coreBase
{
    public enum ApmSettingsMode
    {
        DEV, RELEASE, TEST, ALPHA
    }
}
