/*
 * Static helpers that manage raw two-word and three-word records, with every pointer stored as a
 * 32-bit int at 4-byte offsets. The two-word records hold an object pointer at offset 0 and a
 * control-block word at offset 4. The Set helpers fill both words. The Move helpers copy both
 * words and zero the source. The Init helpers zero them, and the Release helpers pass the offset-4
 * word to dzc. The three-word address vector is appended to through InsertAddress and
 * AdvanceAddressSlot, which move the offset-4 word forward by 52 bytes per element and hand off to
 * lwu when it reaches the offset-8 word. The remaining helpers return their argument unchanged,
 * read one word, or forward an object and an argument to a single named helper.
 */
using System;
using System.Linq;
using std;

internal partial class Module1 {
	// MOVE SHARED pair
	internal static unsafe bnr* MoveConstructHandle01(bnr* e, bnp* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// The destination takes both source words, and the source is left as two zeros, which
		// every Release helper here skips. e and _Right must be different slots: with one address,
		// the zeroing after the copy wipes the pair just copied. Whatever e held before is
		// overwritten, not released.
		return e;
	}
	// MOVE SHARED pair
	internal static unsafe bns* MoveConstructHandle02(bns* e, bnq* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Same copy-then-zero sequence as MoveConstructHandle01, here from a bnq slot into a bns
		// slot. Both types use the same two words at offsets 0 and 4.
		return e;
	}
	// strong release
	internal static unsafe void ReleaseHandle01(bnt* e) {
		// Only the word at offset 4 is read, and the object word at offset 0 plays no part. A
		// zeroed or moved-from pair skips the dzc call entirely, and the pair's words are not
		// cleared after the call.
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle02(bnq* e) {
		// Same body as ReleaseHandle01, with a different slot type. Every ReleaseHandle helper in
		// this class reads offset 4 and calls dzc only when that word is nonzero.
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle03(bnp* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle04(bnj* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle05(bni* e) {
		// The unsigned cast keeps the word's bits as they are. Only the zero test decides whether
		// dzc runs.
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle06(bnh* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle07(bng* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle08(bnf* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// strong release
	internal static unsafe void ReleaseHandle09(bnd* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// append an address
	internal static unsafe void AddAddress(VectorBase* e, zensalio_protox_djinni.MediaAddress* _Val) {
		// The element pointer that InsertAddress returns is dropped here. A caller that needs the
		// address of the stored element calls InsertAddress directly.
		InsertAddress(e, _Val);
	}
	// clear
	internal static unsafe void ClearAddresses(VectorBase* e) {
		// Emptying the vector is done entirely by lvv, which receives the same vector pointer.
		lvv(e);
	}
	// MOVE address vector
	internal static unsafe VectorBase* MoveConstructAddresses(VectorBase* e, VectorBase* _Right) {
		zensalio_protox_djinni.MediaAddress* _First1;
		// All three source words are read and zeroed before any destination word is written. A
		// call with e equal to _Right therefore writes the same three values back instead of
		// losing them.
		zensalio_protox_djinni.MediaAddress* _Last1 = (zensalio_protox_djinni.MediaAddress*) * (int*) ((nint) _Right + 8);
		* (int*) ((nint) _Right + 8) = 0;
		// The offset-4 word is the running end that InsertAddress compares against the offset-8
		// word and that AdvanceAddressSlot moves forward.
		_First1 = (zensalio_protox_djinni.MediaAddress*) * (int*) ((nint) _Right + 4);
		* (int*) ((nint) _Right + 4) = 0;
		zensalio_protox_djinni.MediaAddress* _Ptr2 = (zensalio_protox_djinni.MediaAddress*) * (int*) _Right;
		* (int*) _Right = 0;
		// steal resources
		* (int*) e = (int) _Ptr2;
		* (int*) ((nint) e + 4) = (int) _First1;
		* (int*) ((nint) e + 8) = (int) _Last1;
		// The source now holds three zeros, the same state InitAddresses produces, so appending to
		// it again starts from empty.
		return e;
	}
	// INIT address vector
	internal static unsafe VectorBase* InitAddresses(VectorBase* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		* (int*) ((nint) e + 8) = 0;
		// With the end word at offset 4 equal to the bound word at offset 8 (both zero), the first
		// InsertAddress on this vector skips AdvanceAddressSlot and goes straight to lwu.
		return e;
	}
	// second field
	internal static unsafe bp_titancpp.MediaAddress* ReadSecondField(AddressVector* e) {
		// Reads the raw int at offset 4 and casts it back to a pointer. No bounds or null check is
		// made.
		return (bp_titancpp.MediaAddress*) * (int*) ((nint) e + 4);
	}
	// first field
	internal static unsafe bp_titancpp.MediaAddress* ReadFirstField(AddressVector* e) {
		// Reads the raw int at offset 0, the word in front of the one ReadSecondField returns.
		return (bp_titancpp.MediaAddress*) * (int*) e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle10(bne* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// INIT
	internal static unsafe bne* InitEmpty01(bne* e, void* A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Two zero words make the empty pair that the Release helpers pass over without calling
		// dzc.
		return e;
	}
	// INIT
	internal static unsafe bnv* InitEmpty02(bnv* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Same zeroed pair for a bnv slot. ReleaseHandle39 reads this slot type.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle11(bnw* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// INIT
	internal static unsafe bnw* InitEmpty03(bnw* e, void* A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnw. ReleaseHandle11 skips dzc for it while the words remain zero.
		return e;
	}
	// INIT
	internal static unsafe bnx* InitEmpty04(bnx* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle12(bny* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// INIT
	internal static unsafe bny* InitEmpty05(bny* e, void* A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bny, the slot type ReleaseHandle12 reads.
		return e;
	}
	// INIT
	internal static unsafe bnz* InitEmpty06(bnz* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle13(bnu* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle14(bns* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle15(bnr* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle16(boa* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// INIT
	internal static unsafe boa* InitEmpty07(boa* e, void* A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for boa. ReleaseHandle16 reads its offset-4 word.
		return e;
	}
	// INIT
	internal static unsafe bob* InitEmpty08(bob* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle17(bno* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle18(bnn* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle19(bnm* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle20(bnl* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle21(bnk* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// INIT [aqa]
	internal static unsafe aqa* InitEmpty09(aqa* e, void* A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// The same zero pair that MoveConstructProtoX leaves behind in its source.
		return e;
	}
	// COPY byte range
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe NativeByteArray* CopyRange(NativeByteArray* e, NativeByteArray* _Right) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		* (int*) ((nint) e + 8) = 0;
		// last addresses the source's second word at offset 4. The length handed to ltx is that
		// word minus the first word; for example, begin 0x1000 and end 0x1030 give 48 bytes. e is
		// zeroed beforehand, so ltx starts from an empty destination.
		NativeByteArray* last = (NativeByteArray*) ((nint) _Right + 4);
		// ltx receives the destination, the byte count, and the addresses of the two source words
		// rather than their values.
		ltx(e, (uint) (* (int*) last - * (int*) _Right), (byte**) _Right, (byte**) last);
		return e;
	}
	// INIT [bnd]
	internal static unsafe bnd* InitEmpty10(bnd* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnd, later filled by SetStatManagerPointer or MoveConstructSlot12.
		return e;
	}
	// INIT [boc]
	internal static unsafe boc* InitEmpty11(boc* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnf]
	internal static unsafe bnf* InitEmpty12(bnf* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnf, the slot SetAddressProviderPointer and MoveConstructSlot11 write.
		return e;
	}
	// INIT [bod]
	internal static unsafe bod* InitEmpty13(bod* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bng]
	internal static unsafe bng* InitEmpty14(bng* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bng, filled by SetAuthInfoProviderPointer.
		return e;
	}
	// INIT [boe]
	internal static unsafe boe* InitEmpty15(boe* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnh]
	internal static unsafe bnh* InitEmpty16(bnh* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnh, filled by SetEnvironmentInfoProviderPointer.
		return e;
	}
	// INIT [bof]
	internal static unsafe bof* InitEmpty17(bof* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bni]
	internal static unsafe bni* InitEmpty18(bni* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bog]
	internal static unsafe bog* InitEmpty19(bog* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnj]
	internal static unsafe bnj* InitEmpty20(bnj* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [boh]
	internal static unsafe boh* InitEmpty21(boh* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [boi]
	internal static unsafe boi* InitEmpty22(boi* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [boj]
	internal static unsafe boj* InitEmpty23(boj* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bok]
	internal static unsafe bok* InitEmpty24(bok* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bol]
	internal static unsafe bol* InitEmpty25(bol* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bom]
	internal static unsafe bom* InitEmpty26(bom* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnp]
	internal static unsafe bnp* InitEmpty27(bnp* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnp, the slot type that SetJsonDelegatePointer and MoveConstructSlot06
		// write.
		return e;
	}
	// INIT [bon]
	internal static unsafe bon* InitEmpty28(bon* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnq]
	internal static unsafe bnq* InitEmpty29(bnq* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [boo]
	internal static unsafe boo* InitEmpty30(boo* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bop]
	internal static unsafe bop* InitEmpty31(bop* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [boq]
	internal static unsafe boq* InitEmpty32(boq* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bnt]
	internal static unsafe bnt* InitEmpty33(bnt* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		// Zeroed pair for bnt, filled by SetStateListenerPointer and moved by MoveConstructSlot04.
		return e;
	}
	// INIT [bor]
	internal static unsafe bor* InitEmpty34(bor* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	// INIT [bos]
	internal static unsafe bos* InitEmpty35(bos* e) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		return e;
	}
	/// <summary>
	/// Identity helper that returns its argument untouched. Every PassThrough helper below follows
	/// the same pattern for its own pointer type.
	/// </summary>
	internal static unsafe titancpp.ProtoXStatManager* PassThroughStatManager(titancpp.ProtoXStatManager* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnd]
	internal static unsafe void SetStatManagerPointer(bnd* e, titancpp.ProtoXStatManager* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe bnd* PassThroughSlot(bnd* _Arg) {
		// Returns the bnd slot address unchanged, so a caller can chain it into
		// SetStatManagerPointer or a Move helper.
		return _Arg;
	}
	// MOVE SHARED pair [bnv]
	internal static unsafe void MoveConstructSlot01(bnv* e, boc* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe MediaAddressHandleSlot* PassThroughAddressProvider(MediaAddressHandleSlot* _Arg) {
		// Returns the slot pointer as given, with no copy and no dereference.
		return _Arg;
	}
	internal static unsafe titancpp.MediaAddressProviderWrapper* PassThroughAddressProviderWrapper(titancpp.MediaAddressProviderWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnf]
	internal static unsafe void SetAddressProviderPointer(bnf* e, titancpp.MediaAddressProviderWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe AuthBuffer* PassThroughAuthInfoProvider(AuthBuffer* _Arg) {
		// Identity for an AuthBuffer pointer; the buffer's contents are not touched.
		return _Arg;
	}
	internal static unsafe titancpp.MediaAuthInfoProviderWrapper* PassThroughAuthInfoProviderWrapper(titancpp.MediaAuthInfoProviderWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bng]
	internal static unsafe void SetAuthInfoProviderPointer(bng* e, titancpp.MediaAuthInfoProviderWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe EnvBuffer* PassThroughEnvironmentInfoProvider(EnvBuffer* _Arg) {
		// Identity for an EnvBuffer pointer, matching the other PassThrough helpers.
		return _Arg;
	}
	internal static unsafe titancpp.MediaEnvironmentInfoProviderWrapper* PassThroughEnvironmentInfoProviderWrapper(titancpp.MediaEnvironmentInfoProviderWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnh]
	internal static unsafe void SetEnvironmentInfoProviderPointer(bnh* e, titancpp.MediaEnvironmentInfoProviderWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe titancpp.MediaEventListenerWrapper* PassThroughEventListenerWrapper(titancpp.MediaEventListenerWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bni]
	internal static unsafe void SetEventListenerPointer(bni* e, titancpp.MediaEventListenerWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe NativeMediaSeqParseDelegate* PassThroughSeqParseDelegate(NativeMediaSeqParseDelegate* _Arg) {
		// Identity for the delegate pointer, paired with PassThroughSeqParseDelegateWrapper.
		return _Arg;
	}
	internal static unsafe titancpp.MediaSeqParseDelegateWrapper* PassThroughSeqParseDelegateWrapper(titancpp.MediaSeqParseDelegateWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnj]
	internal static unsafe void SetSeqParseDelegatePointer(bnj* e, titancpp.MediaSeqParseDelegateWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe JsonHandleSlot* PassThroughJsonDelegate(JsonHandleSlot* _Arg) {
		return _Arg;
	}
	internal static unsafe titancpp.MediaJSONDelegateWrapper* PassThroughJsonDelegateWrapper(titancpp.MediaJSONDelegateWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnp]
	internal static unsafe void SetJsonDelegatePointer(bnp* e, titancpp.MediaJSONDelegateWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe titancpp.MediaSendParamsWrapper* PassThroughSendParamsWrapper(titancpp.MediaSendParamsWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnq]
	internal static unsafe void SetSendParamsPointer(bnq* e, titancpp.MediaSendParamsWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	internal static unsafe bnp* PassThroughSlot02(bnp* _Arg) {
		// Identity for bnp, the slot type written by SetJsonDelegatePointer.
		return _Arg;
	}
	// MOVE SHARED pair [bop]
	internal static unsafe void MoveConstructSlot02(bop* e, bon* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bnq* PassThroughSlot03(bnq* _Arg) {
		// Identity for bnq, the slot type written by SetSendParamsPointer.
		return _Arg;
	}
	// MOVE SHARED pair [boq]
	internal static unsafe void MoveConstructSlot03(boq* e, boo* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe titancpp.MediaStateListenerWrapper* PassThroughStateListenerWrapper(titancpp.MediaStateListenerWrapper* _Val) {
		return _Val;
	}
	// SET pointer and control block [bnt]
	internal static unsafe void SetStateListenerPointer(bnt* e, titancpp.MediaStateListenerWrapper* _Px, _Ref_count_base* _Rx) {
		* (int*) e = (int) _Px;
		* (int*) ((nint) e + 4) = (int) _Rx;
	}
	// append, growing the buffer when it is full
	internal static unsafe zensalio_protox_djinni.MediaAddress* InsertAddress(VectorBase* e, zensalio_protox_djinni.MediaAddress* h) {
		// k is the end word, and comparing it with the offset-8 word picks the path. For example,
		// end 2000 with bound 2104 leaves room, so AdvanceAddressSlot stores at 2000. An end of
		// 2104 equals the bound, so lwu receives k and h.
		uint k = (uint) (* (int*) ((nint) e + 4));
		if (k != (uint) * (int*) ((nint) e + 8)) {
			// VALUE IN BUFFER
			return AdvanceAddressSlot(e, h);
		}
		// ALLOCATE AND VALUE
		return lwu(e, k, h);
	}
	internal static unsafe Allocator* PassThroughIterator01(Allocator* _Arg) {
		// Identity for an Allocator pointer.
		return _Arg;
	}
	// exchange, returning the old value
	internal static unsafe zensalio_protox_djinni.MediaAddress* ExchangePointer2(zensalio_protox_djinni.MediaAddress** _Val, void** _New_val) {
		// A plain read followed by a plain write with no interlocked operation. Concurrent callers
		// on the same slot need their own ordering.
		int _Result = * (int*) _Val;
		* (int*) _Val = * (int*) _New_val;
		// Returns the old value. For example, a slot holding 0x40 given a new value of 0x80
		// returns 0x40 and now holds 0x80.
		return (zensalio_protox_djinni.MediaAddress*) _Result;
	}
	// INIT from three pointers
	internal static unsafe AllocatorRef* ConstructTripleAddress(AllocatorRef* e, _One_then_variadic_args_t _unnamed000, Allocator* _Val1, zensalio_protox_djinni.MediaAddress** h, zensalio_protox_djinni.MediaAddress** k, zensalio_protox_djinni.MediaAddress** l) {
		* (int*) e = * (int*) h;
		* (int*) ((nint) e + 4) = * (int*) k;
		* (int*) ((nint) e + 8) = * (int*) l;
		// The words follow argument order: h goes to offset 0, k to 4 and l to 8. The values are
		// read through the three pointers, not the pointers themselves.
		return e;
	}
	// INIT
	internal static unsafe AllocatorRef* InitEmpty36(AllocatorRef* e, _Zero_then_variadic_args_t A_0) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		* (int*) ((nint) e + 8) = 0;
		// Three zero words, the same empty triple InitAddresses writes.
		return e;
	}
	internal static unsafe bp_titancpp.MediaAddress* PassThroughMediaAddress(bp_titancpp.MediaAddress* _Ptr) {
		// Identity for a bp_titancpp.MediaAddress pointer.
		return _Ptr;
	}
	internal static unsafe aqa* PassThroughProtoX(aqa* _Arg) {
		return _Arg;
	}
	// INIT
	internal static unsafe ir* InitEmpty37(ir* e, _One_then_variadic_args_t _unnamed000, iq* _Val1) {
		* (int*) e = 0;
		* (int*) ((nint) e + 4) = 0;
		* (int*) ((nint) e + 8) = 0;
		// Zeroes the three-word ir record in the same layout as InitEmpty36.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle22(bos* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			// Called only for a nonzero control-block word, as in every Release helper here.
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle23(bor* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnt]
	internal static unsafe bnt* MoveConstructSlot04(bnt* e, bnt* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Returns e after moving the bnt pair. _Right is left as zeros, so a later ReleaseHandle01
		// on it does nothing.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle24(boq* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle25(bop* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle26(boo* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnq]
	internal static unsafe bnq* MoveConstructSlot05(bnq* e, bnq* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Same move for bnq, whose source ReleaseHandle02 then skips.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle27(bon* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnp]
	internal static unsafe bnp* MoveConstructSlot06(bnp* e, bnp* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Same move for bnp, whose zeroed source ReleaseHandle03 then skips.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle28(bob* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle29(bom* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle30(bol* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle31(bok* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle32(boj* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle33(boi* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle34(boh* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnj]
	internal static unsafe bnj* MoveConstructSlot07(bnj* e, bnj* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bnj pair and leaves the source for ReleaseHandle04 to skip.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle35(bog* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bni]
	internal static unsafe bni* MoveConstructSlot08(bni* e, bni* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bni pair; ReleaseHandle05 ignores the zeroed source.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle36(bof* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnh]
	internal static unsafe bnh* MoveConstructSlot09(bnh* e, bnh* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bnh pair; ReleaseHandle06 ignores the zeroed source.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle37(boe* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bng]
	internal static unsafe bng* MoveConstructSlot10(bng* e, bng* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bng pair; ReleaseHandle07 ignores the zeroed source.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle38(bod* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnf]
	internal static unsafe bnf* MoveConstructSlot11(bnf* e, bnf* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bnf pair; ReleaseHandle08 ignores the zeroed source.
		return e;
	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle39(bnv* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle40(bnx* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle41(bnz* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// SHARED PTR DELETER
	internal static unsafe void ReleaseHandle42(boc* e) {
		uint n = (uint) (* (int*) ((nint) e + 4));
		if (n != 0U) { // release
			dzc(n);
		}

	}
	// MOVE SHARED pair [bnd]
	internal static unsafe bnd* MoveConstructSlot12(bnd* e, bnd* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Moves a bnd pair; ReleaseHandle09 ignores the zeroed source.
		return e;
	}
	internal static unsafe Allocator* ViewAsRange(VectorBase* e) {
		// Same address with only the pointer type changed; no offset is added.
		return (Allocator*) e;
	}
	internal static unsafe zensalio_protox_djinni.MediaProtoX* ReadProtoXPointer(SharedPointerPair* e) {
		// Reads the offset-0 word, the half the Set helpers fill from _Px. The control-block word
		// at offset 4 is not read.
		return (zensalio_protox_djinni.MediaProtoX*) * (int*) e;
	}
	// SWAP SHARED pair [aqa]
	internal static unsafe void AssignProtoX(aqa* e, aqa* _Other) {
		// Both aqa slots are reinterpreted as SharedPointerPair and handed to SwapSharedPairs. No
		// other work is done here.
		SwapSharedPairs((SharedPointerPair*) e, (SharedPointerPair*) _Other);
	}
	// MOVE SHARED pair [aqa]
	internal static unsafe aqa* MoveConstructProtoX(aqa* e, aqa* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
		// Unlike AssignProtoX, this leaves _Right as two zeros instead of holding e's former
		// words.
		return e;
	}
	internal static unsafe iq* ReturnFirstArgument(iq* e, iq* _Al) {
		// Returns e unchanged whatever _Al holds.
		return e;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe Allocator* ReturnSelf(Allocator* e, Allocator* _Right) {
		// Returns e unchanged; _Right's words are not read.
		return e;
	}
	internal static unsafe void ForwardStatManagerCall(titancpp.ProtoXStatManager* _Obj, AfqCell* e) {
		// Each Forward helper passes the object first and the argument second to a single helper
		// and returns nothing.
		lnr(_Obj, e);
	}
	internal static unsafe void ForwardAddressProviderCall(titancpp.MediaAddressProviderWrapper* _Obj, MediaAddressHandleSlot* e) {
		// lky receives the wrapper and the address-provider slot in that order.
		lky(_Obj, e);
	}
	internal static unsafe void ForwardAuthInfoProviderCall(titancpp.MediaAuthInfoProviderWrapper* _Obj, AuthBuffer* e) {
		llg(_Obj, e);
	}
	internal static unsafe void ForwardEnvironmentProviderCall(titancpp.MediaEnvironmentInfoProviderWrapper* _Obj, EnvBuffer* e) {
		llo(_Obj, e);
	}
	internal static unsafe void ForwardEventListenerCall(titancpp.MediaEventListenerWrapper* _Obj, ListenerBase* e) {
		llw(_Obj, e);
	}
	internal static unsafe void ForwardSeqParseCall(titancpp.MediaSeqParseDelegateWrapper* _Obj, NativeMediaSeqParseDelegate* e) {
		lme(_Obj, e);
	}
	internal static unsafe void ForwardJsonDelegateCall(titancpp.MediaJSONDelegateWrapper* _Obj, JsonHandleSlot* e) {
		lnl(_Obj, e);
	}
	internal static unsafe void ForwardSendParamsCall(titancpp.MediaSendParamsWrapper* _Obj, NativePointerPair* e) {
		// lms receives the send-params wrapper and the pointer pair.
		lms(_Obj, e);
	}
	internal static unsafe void ForwardStateListenerCall(titancpp.MediaStateListenerWrapper* _Obj, NativeMediaStateListener* e) {
		lml(_Obj, e);
	}
	internal static unsafe zensalio_protox_djinni.MediaAddress* PassThroughAddress(zensalio_protox_djinni.MediaAddress* _Arg) {
		return _Arg;
	}
	// VALUE IN BUFFER, advance the end by one element
	internal static unsafe zensalio_protox_djinni.MediaAddress* AdvanceAddressSlot(VectorBase* e, zensalio_protox_djinni.MediaAddress* h) {
		// lkx receives the current end as an int together with h, so the element lands at the old
		// end before the end moves.
		lkx(* (int*) ((nint) e + 4), h);
		// The end grows by 52 per element, a 52-byte stride. With end 3000, the element goes to
		// 3000, the end becomes 3052, and 3000 is returned as the stored element's address.
		int k = * (int*) ((nint) e + 4);
		int l = k;
		* (int*) ((nint) e + 4) = k + 52;
		return (zensalio_protox_djinni.MediaAddress*) l;
	}
	internal static unsafe Allocator* PassThroughIterator02(Allocator* _Arg) {
		return _Arg;
	}
	internal static unsafe zensalio_protox_djinni.MediaAddress** PassThroughAddressPointer(zensalio_protox_djinni.MediaAddress** _Arg) {
		// Identity for a pointer to an address pointer.
		return _Arg;
	}
	internal static unsafe byte** PassThroughBytePointer(byte** _Arg) {
		// Identity for a byte pointer-to-pointer, the shape ltx takes for its source words.
		return _Arg;
	}
	internal static unsafe bnt* PassThroughSlot04(bnt* _Arg) {
		// Identity for bnt, the slot type written by SetStateListenerPointer.
		return _Arg;
	}
	// MOVE SHARED pair [bor]
	internal static unsafe void MoveAssignSlot01(bor* e, bor* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	// MOVE SHARED pair [boo]
	internal static unsafe void MoveAssignSlot02(boo* e, boo* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	// MOVE SHARED pair [bon]
	internal static unsafe void MoveAssignSlot03(bon* e, bon* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bnj* PassThroughSlot05(bnj* _Arg) {
		// Identity for bnj, the slot type written by SetSeqParseDelegatePointer.
		return _Arg;
	}
	// MOVE SHARED pair [boh]
	internal static unsafe void MoveAssignSlot04(boh* e, boh* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bni* PassThroughSlot06(bni* _Arg) {
		// Identity for bni, the slot type written by SetEventListenerPointer.
		return _Arg;
	}
	// MOVE SHARED pair [bog]
	internal static unsafe void MoveAssignSlot05(bog* e, bog* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bnh* PassThroughSlot07(bnh* _Arg) {
		// Identity for bnh, the environment-provider slot type.
		return _Arg;
	}
	// MOVE SHARED pair [bof]
	internal static unsafe void MoveAssignSlot06(bof* e, bof* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bng* PassThroughSlot08(bng* _Arg) {
		// Identity for bng, the auth-provider slot type.
		return _Arg;
	}
	// MOVE SHARED pair [boe]
	internal static unsafe void MoveAssignSlot07(boe* e, boe* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	internal static unsafe bnf* PassThroughSlot09(bnf* _Arg) {
		// Identity for bnf, the address-provider slot type. The MoveAssign helpers around it
		// overwrite e's words without releasing them first.
		return _Arg;
	}
	// MOVE SHARED pair [bod]
	internal static unsafe void MoveAssignSlot08(bod* e, bod* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
	// MOVE SHARED pair [boc]
	internal static unsafe void MoveAssignSlot09(boc* e, boc* _Right) {
		* (int*) e = * (int*) _Right;
		* (int*) ((nint) e + 4) = * (int*) ((nint) _Right + 4);
		* (int*) _Right = 0;
		* (int*) ((nint) _Right + 4) = 0;
	}
} // internal partial class Module1
