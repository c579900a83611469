using System;
using Zaldato.CommonHelper;
using Zaldato.CommonHelper.CommonHelpers;
using Zaldato.DataModel;
using Zaldato.DataModel.Models;

namespace Zaldato.DataCommon
{
	/// <summary>
	/// Shared session holder, created lazily; the user is null until set.
	/// </summary>
	public class ZALDATO
	{
		private static readonly Lazy<ZALDATO> lazy;

		private User _user = null;
    }
}
