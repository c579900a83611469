using Zaldato.DataModel.Enums;

namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// Ties a group key id to a user key id, plus the user object itself.
    /// </summary>
    public class GroupMemberModel : BaseModel
    {
        private string _groupKeyId;
        private string _userKeyId;
        private UserModel _user;
        private bool _hasChanged;
    }
}
