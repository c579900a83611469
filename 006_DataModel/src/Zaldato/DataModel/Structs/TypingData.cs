/*
 * Carries one typing event: the chat's Buid, the UserModel in Typer and a message text. Being a
 * struct, it is copied on each handoff.
 */
using Zaldato.DataModel.Models;

namespace Zaldato.DataModel.Structs
{
    public struct TypingData
    {
        private string _chatKeyId;
        private UserModel _user;
        private string _buid;
        private long _typedtime;

        /// <summary>
        /// The chat the typing is in.
        /// </summary>
        public string Buid
        {
            get { return _buid; }
            set { _buid = value; }
        }

        public UserModel Typer
        {
            get { return _user; }
            set { _user = value; }
        }

        public string TypingMessage { get; set; }
    }
}
