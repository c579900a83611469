using System;
using System.Threading;
using Zaldato.CommonHelper;
using Zaldato.DataModel;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// Shared session holder, created lazily; until a user is set, User is an empty one.
	/// </summary>
	public class ZALDATO
	{
		private static readonly Lazy<ZALDATO> lazy = new Lazy<ZALDATO>(() => new ZALDATO());

		private User _user = null;

		public static ZALDATO Instance => lazy.Value;

		/// <summary>
		/// The signed-in user; before sign-in an empty User whose Uid is null.
		/// </summary>
		public User User
		{
			get
			{
				if (_user == null)
				{
					Interlocked.CompareExchange(ref _user, new User(), null);
				}
				return _user;
			}
			set { _user = value; }
		}
    }
}
