/*
 * Enumerates three mention kinds, None, AtAll and AtMe, with fixed values 0 to 2.
 */
namespace Zaldato.DataModel.Enums
{
    public enum ChatAtType
    {
        None = 0,

        AtAll = 1,

        AtMe = 2
    }
}
