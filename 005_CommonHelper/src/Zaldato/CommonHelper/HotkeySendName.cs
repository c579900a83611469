/*
 * Hotkey names whose numeric values serve as RegisterHotKey ids.
 */
namespace Zaldato.CommonHelper
{
    public enum HotkeySendName
    {
        Minimize = 101
    }
}
