/*
 * The static constructor builds one native table, which the Instance property then returns. It
 * allocates an 8-byte holder and a 56-byte implementation block, builds the block with Module1.mcy
 * and passes holder and block to Module1.mdv. Finally it registers OnDomainUnload for domain
 * unload.
 */
using System;

namespace djinni
{
	internal partial class SingletonHolderIu
	{
		#region Static Fields

		private static unsafe std.NativeHandleTable* _instance;

		#endregion

		#region Static Constructors

		static unsafe SingletonHolderIu()
		{
			std.NativeHandleTable* holder = (std.NativeHandleTable*)Module1.@new(8u);
			bool holderBuilt = false;
			std.NativeHandleTable* instance;
			try
			{
				if (holder != null)
				{
					fp.Pimpl* impl = (fp.Pimpl*)Module1.@new(56u);
					bool implBuilt = false;
					fp.Pimpl* constructed;
					try
					{
						constructed = impl != null ? Module1.mcy(impl) : null;
						implBuilt = true;
					}
					finally
					{
						// implBuilt stays false only if mcy threw, so the 56-byte block is freed
						// only on that failure.
						if (!implBuilt)
						{
							Module1.delete((void*)impl, 56u);
						}
					}
					instance = Module1.mdv(holder, constructed);
				}
				else
				{
					// If allocating the holder returned null, Instance stays null.
					instance = null;
				}
				holderBuilt = true;
			}
			finally
			{
				if (!holderBuilt)
				{
					Module1.delete((void*)holder, 8u);
				}
			}
			_instance = instance;
			AppDomain.CurrentDomain.DomainUnload += new EventHandler(OnDomainUnload);
		}

		#endregion

		#region Properties

		public static unsafe std.NativeHandleTable* Instance
		{
			get { return _instance; }
		}

		#endregion
	}
}
