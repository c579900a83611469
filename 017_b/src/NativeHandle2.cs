/*
 * Wraps a native block pointer so that it is released once. An explicit Dispose runs DestroyBlock
 * and suppresses the finalizer, while the finalizer runs FinalizeBlock instead. op_MemberSelection
 * hands out the pointer and throws ObjectDisposedException once it has been cleared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/**
 * Owns a native block pointer and frees it on dispose or finalization.
 */
internal class NativeHandle2 : IDisposable
{
	private unsafe djinni.fp.TitancppBlock* _ptr;

	public unsafe NativeHandle2(djinni.fp.TitancppBlock* ptr)
	{
		_ptr = ptr;
	}

	~NativeHandle2()
	{
		Dispose(false);
	}

	private unsafe void DestroyBlock()
	{
		djinni.fp.TitancppBlock* block = _ptr;
		if (block != null)
		{
			Module1.gtf(block);
			Module1.delete((void*)block, 16u);
		}
		// Clearing the pointer makes later op_MemberSelection calls throw and makes a repeated
		// Dispose skip the release.
		_ptr = null;
	}

	private unsafe void FinalizeBlock()
	{
		djinni.fp.TitancppBlock* block = _ptr;
		if (block != null)
		{
			Module1.gtf(block);
			Module1.delete((void*)block, 16u);
		}
		GC.KeepAlive(this);
	}

	[SpecialName]
	public unsafe djinni.fp.TitancppBlock* op_MemberSelection()
	{
		djinni.fp.TitancppBlock* block = _ptr;
		if (block == null)
		{
			throw new ObjectDisposedException(string.Empty);
		}
		return block;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DestroyBlock();
		}
		else
		{
			FinalizeBlock();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		// Suppressing finalization stops FinalizeBlock from running again on the block that
		// DestroyBlock already released.
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
