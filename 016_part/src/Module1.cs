internal partial class Module1 {
    /// <summary>
    /// Reads the 32-bit value at offset 4 of the object that starts 4 bytes into k, so it reads
    /// k+8. The value is passed to bih only when it is nonzero; a zero value means nothing is held,
    /// and the call is skipped.
    /// </summary>
    internal static unsafe void dxx(std.acb* k) {
        uint l;
        bp_stat.aq.__l2.vf* m = (bp_stat.aq.__l2.vf*)((nint)k + 4);
        l = (uint)(*(int*)((nint)m + 4));
        if (l != 0u) {
            bih(l);
        }
    }
    /// <summary>
    /// Ignores its argument and returns true; the attribute marshals the result as a single byte.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dxy(bp_stat.aq.__l2.ve* _Arg) {
        return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dya(bp_stat.aq.__l2.vf* _Arg) {
        return true;
    }
    /// <summary>
    /// Returns its argument unchanged; the neighbouring one-line methods that return _Arg or _Val
    /// behave the same way.
    /// </summary>
    internal static unsafe sbyte** dyc(sbyte** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// memmove is used, so overlapping source and destination ranges copy correctly, and
    /// _Object_count is not read. The result points just past the copied bytes: with _Dest at 0x100
    /// and 12 bytes, it returns 0x10C.
    /// </summary>
    internal static unsafe sbyte* dyd(sbyte* _First_ch, sbyte* _Dest, uint _Byte_count, uint _Object_count) {
        memmove((void*)_Dest, (void*)_First_ch, _Byte_count);
        return (sbyte*)((nint)_Dest + (int)_Byte_count);
    }
    internal static unsafe sbyte* dye(sbyte* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Copies the single byte at k into _Ptr; the first parameter is not used.
    /// </summary>
    internal static unsafe void dyf(std.fl* __unnamed000, sbyte* _Ptr, sbyte* k) {
        *_Ptr = *k;
    }
    internal static unsafe bp_stat.aq.__l2.vf* dyh(bp_stat.aq.__l2.vf* _Val) {
        return _Val;
    }
    /// <summary>
    /// Dereferences both int pointers and passes their values, along with _Obj and l, to cyz.
    /// </summary>
    internal static unsafe void dyi(bp_stat.aq.__l2.vf* _Obj, int* _Arg1, int* k, std.dy* l) {
        cyz(_Obj, *_Arg1, *k, l);
    }
    internal static unsafe bp_stat.aq.__l2.vf* dyj(bp_stat.aq.__l2.vf* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.aq.__l2.ve* dyl(bp_stat.aq.__l2.ve* _Val) {
        return _Val;
    }
    /// <summary>
    /// Dereferences _Arg1 and passes its value with _Obj to cyx.
    /// </summary>
    internal static unsafe void dym(bp_stat.aq.__l2.ve* _Obj, int* _Arg1) {
        cyx(_Obj, *_Arg1);
    }
    internal static unsafe bp_stat.aq.__l2.ve* dyn(bp_stat.aq.__l2.ve* _Arg) {
        return _Arg;
    }
    internal static unsafe std.abx* dyp(std.abx* k) {
        return k;
    }
    internal static unsafe std.abw* dyq(std.abw* k) {
        return k;
    }
    /// <summary>
    /// Copies only the first 32-bit word of A_0 into k and returns k, so calls can be chained like
    /// an assignment.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe bp_stat.aq.__l2.ve* cyy(bp_stat.aq.__l2.ve* k, bp_stat.aq.__l2.ve* A_0) {
        *(int*)k = *(int*)A_0;
        return k;
    }
    internal static unsafe bp_stat.aq.__l2.vf* dyr(bp_stat.aq.__l2.vf* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.aq.__l2.ve* dys(bp_stat.aq.__l2.ve* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Placement form of new: it allocates nothing, ignores the size and returns _Where so the
    /// caller constructs in memory it already owns.
    /// </summary>
    internal static unsafe void* @new(uint __unnamed000, void* _Where, e.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Returns the 32-bit field at offset 4 of the block; the first word is not read.
    /// </summary>
    internal static unsafe int dyu(std._Ref_count_base* k) {
        return *(int*)((nint)k + 4);
    }
    /// <summary>
    /// Has an empty body, so calling it has no effect.
    /// </summary>
    internal static unsafe void dzg(basex.ILogger* k) {
    }
    /// <summary>
    /// Sets both 32-bit words of the two-word object to zero and returns it; the move and swap
    /// methods below treat the all-zero pair as empty. dzp, dzq, dac and daa do the same for their
    /// own types.
    /// </summary>
    internal static unsafe std.uu* czy(std.uu* k) {
        *(int*)k = 0;
        *(int*)((nint)k + 4) = 0;
        return k;
    }
    internal static unsafe std.afh* dzp(std.afh* k) {
        *(int*)k = 0;
        *(int*)((nint)k + 4) = 0;
        return k;
    }
    internal static unsafe std.afi* dzq(std.afi* k) {
        *(int*)k = 0;
        *(int*)((nint)k + 4) = 0;
        return k;
    }
    internal static unsafe std.us* dac(std.us* k) {
        *(int*)k = 0;
        *(int*)((nint)k + 4) = 0;
        return k;
    }
    internal static unsafe std.ut* daa(std.ut* k) {
        *(int*)k = 0;
        *(int*)((nint)k + 4) = 0;
        return k;
    }
    /// <summary>
    /// Same test as dxx, but reads the word at offset 8 of k directly and passes it to bih only
    /// when it is nonzero.
    /// </summary>
    internal static unsafe void dzz(bp_stat.ap.__l2.afk* k) {
        uint l = (uint)(*(int*)((nint)k + 4 + 4));
        if (l != 0u) {
            bih(l);
        }
    }
    /// <summary>
    /// Takes the word stored at offset 36 of the StatImpl and passes it to cyd together with
    /// newReportUrl.
    /// </summary>
    internal static unsafe void eaa(bp_stat.StatImpl* k, std.dy* newReportUrl) {
        cyd(*(int*)((nint)k + 36), newReportUrl);
    }
    /// <summary>
    /// Fills the two-word object: the first word gets _This and the second gets the value l points
    /// to. It returns k.
    /// </summary>
    internal static unsafe bp_stat.al.__l2.afl* ead(bp_stat.al.__l2.afl* k, bp_stat.StatImpl* _This, int* l) {
        *(int*)k = _This;
        *(int*)((nint)k + 4) = *l;
        return k;
    }
    /// <summary>
    /// Passes the second word of the pair to bih only when it is nonzero; the first word is left as
    /// it is.
    /// </summary>
    internal static unsafe void eaf(std.afh* k) {
        uint l = (uint)(*(int*)((nint)k + 4));
        if (l != 0u) {
            bih(l);
        }
    }
    /// <summary>
    /// Moves the two-word pair: both words are read from _Right into k, and only then is _Right
    /// zeroed. Afterwards only k holds the pair. For example, _Right {p, c} becomes k {p, c} and
    /// _Right {0, 0}. If the same object is passed as both arguments, it ends up zeroed.
    /// </summary>
    internal static unsafe std.lj* fdf(std.lj* k, std.lj* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Same move as fdf for this type: k takes both words and _Right is left as {0, 0}.
    /// </summary>
    internal static unsafe std.cw* fdh(std.cw* k, std.cw* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Same move pattern: it copies both words, then clears _Right.
    /// </summary>
    internal static unsafe std.iq* fcu(std.iq* k, std.iq* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Same move pattern for this type; it returns k.
    /// </summary>
    internal static unsafe std.mj* fdn(std.mj* k, std.mj* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Swaps the two pairs by viewing them as afi and handing them to eao; the layouts must match
    /// word for word for this reinterpretation to hold.
    /// </summary>
    internal static unsafe void eaj(std.afh* k, std.afh* _Other) {
        eao((std.afi*)k, (std.afi*)_Other);
    }
    /// <summary>
    /// This overload of dzp takes a source and moves it, unlike the one-argument form, which only
    /// zeroes. _Right is left as {0, 0}.
    /// </summary>
    internal static unsafe std.afh* dzp(std.afh* k, std.afh* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Passes the second word of the pair to bih only when it is nonzero.
    /// </summary>
    internal static unsafe void eak(std.afi* k) {
        uint l = (uint)(*(int*)((nint)k + 4));
        if (l != 0u) {
            bih(l);
        }
    }
    /// <summary>
    /// Swaps through ear by viewing both objects as xs.
    /// </summary>
    internal static unsafe void eal(std.uu* k, std.uu* _Other) {
        ear((std.xs*)k, (std.xs*)_Other);
    }
    /// <summary>
    /// Move pattern: k receives both words and _Right is cleared.
    /// </summary>
    internal static unsafe std.uu* fdk(std.uu* k, std.uu* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Swaps through eap by viewing both objects as xt.
    /// </summary>
    internal static unsafe void eam(std.ut* k, std.ut* _Other) {
        eap((std.xt*)k, (std.xt*)_Other);
    }
    internal static unsafe std.ut* fdl(std.ut* k, std.ut* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Swaps through eaq by viewing both objects as xu.
    /// </summary>
    internal static unsafe void ean(std.us* k, std.us* _Other) {
        eaq((std.xu*)k, (std.xu*)_Other);
    }
    internal static unsafe std.us* fdm(std.us* k, std.us* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return k;
    }
    /// <summary>
    /// Exchanges both words between k and _Right, using m and l as temporaries. Nothing is zeroed
    /// and nothing else is called. For example, k {A, a} and _Right {B, b} become k {B, b} and
    /// _Right {A, a}.
    /// </summary>
    internal static unsafe void eao(std.afi* k, std.afi* _Right) {
        std._Ref_count_base* l;
        bp_stat.SendManager* m = *(int*)k;
        *(int*)k = *(int*)_Right;
        *(int*)_Right = m;
        l = *(int*)((nint)k + 4);
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = l;
    }
    /// <summary>
    /// Same two-word exchange as eao, with the first word typed as a StatLogger pointer.
    /// </summary>
    internal static unsafe void eap(std.xt* k, std.xt* _Right) {
        std._Ref_count_base* l;
        bp_stat.StatLogger* m = *(int*)k;
        *(int*)k = *(int*)_Right;
        *(int*)_Right = m;
        l = *(int*)((nint)k + 4);
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = l;
    }
    /// <summary>
    /// Same two-word exchange, with the first word typed as a DataFactory pointer.
    /// </summary>
    internal static unsafe void eaq(std.xu* k, std.xu* _Right) {
        std._Ref_count_base* l;
        bp_stat.DataFactory* m = *(int*)k;
        *(int*)k = *(int*)_Right;
        *(int*)_Right = m;
        l = *(int*)((nint)k + 4);
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = l;
    }
    /// <summary>
    /// Same two-word exchange, with the first word typed as a MsgHandler pointer; eal and egg both
    /// reach this method.
    /// </summary>
    internal static unsafe void ear(std.xs* k, std.xs* _Right) {
        std._Ref_count_base* l;
        basex.MsgHandler* m = *(int*)k;
        *(int*)k = *(int*)_Right;
        *(int*)_Right = m;
        l = *(int*)((nint)k + 4);
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = l;
    }
    /// <summary>
    /// Returns the first word of the pair as a Logger pointer; the second word is not read.
    /// </summary>
    internal static unsafe bp_stat.Logger* eas(std.mj* k) {
        return *(int*)k;
    }
    /// <summary>
    /// Returns the first word of the pair as a SendManager pointer.
    /// </summary>
    internal static unsafe bp_stat.SendManager* eay(std.afh* k) {
        return *(int*)k;
    }
    internal static unsafe std.afh* ebc(std.afh* _Arg) {
        return _Arg;
    }
    internal static unsafe std.uu* ebd(std.uu* _Arg) {
        return _Arg;
    }
    internal static unsafe std.ut* ebe(std.ut* _Arg) {
        return _Arg;
    }
    internal static unsafe std.lj* ebf(std.lj* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Move that returns nothing: k takes both words and _Right is zeroed. ebj, ebl, ebn, ebo, ebp,
    /// ebq and ebr repeat this for their own types.
    /// </summary>
    internal static unsafe void ebg(std.lr* k, std.lr* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe std.us* ebh(std.us* _Arg) {
        return _Arg;
    }
    internal static unsafe std.cw* ebi(std.cw* _Arg) {
        return _Arg;
    }
    internal static unsafe void ebj(std.fi* k, std.fi* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe std.iq* ebk(std.iq* _Arg) {
        return _Arg;
    }
    internal static unsafe void ebl(std.jh* k, std.jh* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe std.mj* ebm(std.mj* _Arg) {
        return _Arg;
    }
    internal static unsafe void ebn(std.mm* k, std.mm* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe void ebo(std.afi* k, std.afi* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe void ebp(std.xs* k, std.xs* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe void ebq(std.xt* k, std.xt* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe void ebr(std.xu* k, std.xu* _Right) {
        *(int*)k = *(int*)_Right;
        *(int*)((nint)k + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Swaps the two pointer slots through the temporary k. Only the pointers change places; the
    /// objects they point to are untouched.
    /// </summary>
    internal static unsafe void ebs(bp_stat.SendManager** _Left, bp_stat.SendManager** _Right) {
        bp_stat.SendManager* k = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = k;
    }
    internal static unsafe void ebt(bp_stat.StatLogger** _Left, bp_stat.StatLogger** _Right) {
        bp_stat.StatLogger* k = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = k;
    }
    internal static unsafe void ebu(bp_stat.DataFactory** _Left, bp_stat.DataFactory** _Right) {
        bp_stat.DataFactory* k = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = k;
    }
    internal static unsafe void ebv(basex.MsgHandler** _Left, basex.MsgHandler** _Right) {
        basex.MsgHandler* k = *(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = k;
    }
    /// <summary>
    /// Runs eeh on the object placed 12 bytes into the block. eee uses eeh on a SendManager in the
    /// same way before freeing it.
    /// </summary>
    internal static unsafe void ebx(std.afm* k) {
        eeh((bp_stat.SendManager*)((nint)k + 12));
    }
    /// <summary>
    /// Runs eei on the object placed 12 bytes into the block.
    /// </summary>
    internal static unsafe void eca(std.afo* k) {
        eei((bp_stat.DataFactory*)((nint)k + 12));
    }
    /// <summary>
    /// Runs eyt on the object placed 12 bytes into the block.
    /// </summary>
    internal static unsafe void ecd(std.afq* k) {
        eyt((basex.MsgHandler*)((nint)k + 12));
    }
    /// <summary>
    /// Stores _Ptr_ in the first word and returns k; no other word is written.
    /// </summary>
    internal static unsafe std.afv* ecm(std.afv* k, bp_stat.StatImpl* _Ptr_) {
        *(int*)k = _Ptr_;
        return k;
    }
    internal static unsafe bp_stat.SendManager* ecn(std.afi* k) {
        return *(int*)k;
    }
    internal static unsafe void ect(std.afu* k) {
    }
    /// <summary>
    /// Fills the pair with the object pointer and the _Ref_count_base pointer, in that order.
    /// Neither value is checked, and nothing already in k is released first. ecy, edi and edp do
    /// the same for their types.
    /// </summary>
    internal static unsafe void ecu(std.qc* k, bp_stat.StatImpl* _Px, std._Ref_count_base* _Rx) {
        *(int*)k = _Px;
        *(int*)((nint)k + 4) = _Rx;
    }
    internal static unsafe std.mj* ecv(std.mj* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.StatLogger* ecx(bp_stat.StatLogger* _Val) {
        return _Val;
    }
    internal static unsafe void ecy(std.ut* k, bp_stat.StatLogger* _Px, std._Ref_count_base* _Rx) {
        *(int*)k = _Px;
        *(int*)((nint)k + 4) = _Rx;
    }
    internal static unsafe a.sd* ecz(a.sd* _Arg) {
        return _Arg;
    }
    internal static unsafe basex.MsgHandler* edb(basex.MsgHandler* _Val) {
        return _Val;
    }
    internal static unsafe std.dy* edd(std.dy* _Arg) {
        return _Arg;
    }
    internal static unsafe std.iq* ede(std.iq* _Arg) {
        return _Arg;
    }
    internal static unsafe std.cw* edf(std.cw* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.DataFactory* edh(bp_stat.DataFactory* _Val) {
        return _Val;
    }
    internal static unsafe void edi(std.us* k, bp_stat.DataFactory* _Px, std._Ref_count_base* _Rx) {
        *(int*)k = _Px;
        *(int*)((nint)k + 4) = _Rx;
    }
    internal static unsafe std.us* edj(std.us* _Arg) {
        return _Arg;
    }
    internal static unsafe std.lj* edk(std.lj* _Arg) {
        return _Arg;
    }
    internal static unsafe std.ut* edl(std.ut* _Arg) {
        return _Arg;
    }
    internal static unsafe std.uu* edm(std.uu* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.SendManager* edo(bp_stat.SendManager* _Val) {
        return _Val;
    }
    internal static unsafe void edp(std.afh* k, bp_stat.SendManager* _Px, std._Ref_count_base* _Rx) {
        *(int*)k = _Px;
        *(int*)((nint)k + 4) = _Rx;
    }
    internal static unsafe bp_stat.an.__l2.afj* edq(bp_stat.an.__l2.afj* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Stores the result of efo(_Val) at offset 36 of k; the other fields are left alone.
    /// </summary>
    internal static unsafe void edr(std.wr* k, bp_stat.an.__l2.afj* _Val) {
        *(int*)((nint)k + 36) = efo(_Val);
    }
    internal static unsafe bp_stat.ap.__l2.afk* eds(bp_stat.ap.__l2.afk* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.al.__l2.afl* edu(bp_stat.al.__l2.afl* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.SendManager** edw(bp_stat.SendManager** _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.StatLogger** edx(bp_stat.StatLogger** _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.DataFactory** edy(bp_stat.DataFactory** _Arg) {
        return _Arg;
    }
    internal static unsafe basex.MsgHandler** edz(basex.MsgHandler** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Forwards to eeh; eeb and eec forward to eei and eyt in the same way.
    /// </summary>
    internal static unsafe void eea(bp_stat.SendManager* _Obj) {
        eeh(_Obj);
    }
    internal static unsafe void eeb(bp_stat.DataFactory* _Obj) {
        eei(_Obj);
    }
    internal static unsafe void eec(basex.MsgHandler* _Obj) {
        eyt(_Obj);
    }
    /// <summary>
    /// Always runs eeh first. Bit 0 of A_0 then decides whether the 84 bytes at k are also freed.
    /// With A_0 = 1, the object is torn down and freed; with A_0 = 0, it is only torn down and the
    /// memory stays with the caller. Other bits are ignored, and k is returned either way.
    /// </summary>
    internal static unsafe void* eee(bp_stat.SendManager* k, uint A_0) {
        eeh(k);
        if ((A_0 & 1u) != 0u) {
            delete((void*)k, 84u);
        }
        return (void*)k;
    }
    /// <summary>
    /// Same pattern as eee: eei runs first, and the 40-byte DataFactory is freed only when bit 0 of
    /// A_0 is set.
    /// </summary>
    internal static unsafe void* eef(bp_stat.DataFactory* k, uint A_0) {
        eei(k);
        if ((A_0 & 1u) != 0u) {
            delete((void*)k, 40u);
        }
        return (void*)k;
    }
    /// <summary>
    /// Same pattern: eyt runs first, and the 16 bytes are freed only when bit 0 of A_0 is set.
    /// </summary>
    internal static unsafe void* eeg(basex.MsgHandler* k, uint A_0) {
        eyt(k);
        if ((A_0 & 1u) != 0u) {
            delete((void*)k, 16u);
        }
        return (void*)k;
    }
    /// <summary>
    /// Runs no teardown and only frees the 12-byte block when _Dealloc is true.
    /// </summary>
    internal static unsafe void eej(std.afx* k, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        if (_Dealloc) {
            delete((void*)k, 12u);
        }
    }
    /// <summary>
    /// Returns the address 4 bytes into the block, where the stored value begins; eeq and eew use
    /// the same offset.
    /// </summary>
    internal static unsafe void* eek(std.afx* k) {
        return (void*)((nint)k + 4);
    }
    /// <summary>
    /// Calls efc with 0, so efc only runs its teardown and does not free. The block is then freed
    /// here, once, when _Dealloc is true, which keeps the 20 bytes from being freed twice.
    /// </summary>
    internal static unsafe void eep(std.afy* k, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        efc(k, 0u);
        if (_Dealloc) {
            delete((void*)k, 20u);
        }
    }
    internal static unsafe void* eeq(std.afy* k) {
        return (void*)((nint)k + 4);
    }
    /// <summary>
    /// Runs dzv on the payload 4 bytes in before the optional free of the 68-byte block; the free
    /// must come second because the payload lives inside that block.
    /// </summary>
    internal static unsafe void eev(std.afz* k, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc) {
        dzv((bp_stat.an.__l2.afj*)((nint)k + 4));
        if (_Dealloc) {
            delete((void*)k, 68u);
        }
    }
    internal static unsafe void* eew(std.afz* k) {
        return (void*)((nint)k + 4);
    }
    /// <summary>
    /// Runs dzt on the payload at offset 4; unlike eev, it never frees.
    /// </summary>
    internal static unsafe void eey(std.afz* k) {
        dzt((bp_stat.an.__l2.afj*)((nint)k + 4));
    }
    /// <summary>
    /// Returns null whatever the arguments are.
    /// </summary>
    internal static unsafe std.yr* eez(std.afz* k, void* _Where) {
        return 0;
    }
    /// <summary>
    /// Returns what ege gives for the payload at offset 4; _Where is not used.
    /// </summary>
    internal static unsafe std.yr* efa(std.afz* k, void* _Where) {
        return (std.yr*)ege((bp_stat.an.__l2.afj*)((nint)k + 4));
    }
    /// <summary>
    /// The payload at k+4 is treated as an afk, and its word at offset 8 (k+12 overall) is passed
    /// to bih when nonzero, which is the same step as dzz. After that, bit 0 of A_0 decides whether
    /// the 20-byte block is freed, and k is returned.
    /// </summary>
    internal static unsafe void* efc(std.afy* k, uint A_0) {
        uint l;
        bp_stat.ap.__l2.afk* m = (bp_stat.ap.__l2.afk*)((nint)k + 4);
        l = (uint)(*(int*)((nint)m + 4 + 4));
        if (l != 0u) {
            bih(l);
        }
        if ((A_0 & 1u) != 0u) {
            delete((void*)k, 20u);
        }
        return (void*)k;
    }
    /// <summary>
    /// Runs dzv on the payload, then frees the 68-byte block only when bit 0 of A_0 is set.
    /// </summary>
    internal static unsafe void* efd(std.afz* k, uint A_0) {
        dzv((bp_stat.an.__l2.afj*)((nint)k + 4));
        if ((A_0 & 1u) != 0u) {
            delete((void*)k, 68u);
        }
        return (void*)k;
    }
    /// <summary>
    /// Same teardown as efc: the word at k+12 goes to bih when nonzero, and there is never a free.
    /// </summary>
    internal static unsafe void efe(std.afy* k) {
        uint l;
        bp_stat.ap.__l2.afk* m = (bp_stat.ap.__l2.afk*)((nint)k + 4);
        l = (uint)(*(int*)((nint)m + 4 + 4));
        if (l != 0u) {
            bih(l);
        }
    }
    /// <summary>
    /// Runs dzv on the payload at offset 4 without freeing.
    /// </summary>
    internal static unsafe void eff(std.afz* k) {
        dzv((bp_stat.an.__l2.afj*)((nint)k + 4));
    }
    /// <summary>
    /// Forwards to dyv with the same arguments.
    /// </summary>
    internal static unsafe void efh(bp_stat.StatLogger* _Obj, std.mj* k) {
        dyv(_Obj, k);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool efn(bp_stat.an.__l2.afj* _Arg) {
        return true;
    }
    /// <summary>
    /// Reads the guarded pointer from the first word and frees 68 bytes there only when it is
    /// nonzero. 68 matches the block size that eev and efd free. A guard whose word has been
    /// cleared frees nothing.
    /// </summary>
    internal static unsafe void efp(std.bm.__l2._Guard_type* k) {
        uint l = (uint)(*(int*)k);
        if (l != 0u) {
            delete(l, 68u);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool efq(bp_stat.ap.__l2.afk* _Arg) {
        return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool efs(bp_stat.al.__l2.afl* _Arg) {
        return true;
    }
    internal static unsafe bp_stat.al.__l2.afl* efu(bp_stat.al.__l2.afl* _Val) {
        return _Val;
    }
    internal static unsafe bp_stat.al.__l2.afl* efw(bp_stat.al.__l2.afl* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.ap.__l2.afk* efy(bp_stat.ap.__l2.afk* _Val) {
        return _Val;
    }
    internal static unsafe bp_stat.ap.__l2.afk* ega(bp_stat.ap.__l2.afk* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.an.__l2.afj* egc(bp_stat.an.__l2.afj* _Val) {
        return _Val;
    }
    internal static unsafe void egd(bp_stat.an.__l2.afj* _Obj) {
        dzt(_Obj);
    }
    /// <summary>
    /// Same as efp: a nonzero first word is freed as a 68-byte block.
    /// </summary>
    internal static unsafe void egf(std.bl.__l2._Guard_type* k) {
        uint l = (uint)(*(int*)k);
        if (l != 0u) {
            delete(l, 68u);
        }
    }
    /// <summary>
    /// This overload of ead copies both words from A_0 into k. Unlike the move methods, it leaves
    /// A_0 as it was.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe bp_stat.al.__l2.afl* ead(bp_stat.al.__l2.afl* k, bp_stat.al.__l2.afl* A_0) {
        *(int*)k = *(int*)A_0;
        *(int*)((nint)k + 4) = *(int*)((nint)A_0 + 4);
        return k;
    }
    /// <summary>
    /// Swaps by viewing both objects as xs and calling ear.
    /// </summary>
    internal static unsafe void egg(std.aga* k, std.aga* _Other) {
        ear((std.xs*)k, (std.xs*)_Other);
    }
    /// <summary>
    /// Hands the object, viewed as xs, to egi.
    /// </summary>
    internal static unsafe void egh(std.aga* k) {
        egi((std.xs*)k);
    }
    internal static unsafe bp_stat.al.__l2.afl* egm(bp_stat.al.__l2.afl* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.ap.__l2.afk* egn(bp_stat.ap.__l2.afk* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_stat.an.__l2.afj* ego(bp_stat.an.__l2.afj* _Arg) {
        return _Arg;
    }
    internal static unsafe void* @new(uint __unnamed000, void* _Where, d.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Works on the member 8 bytes into the callback and calls egz with resCode only when egy
    /// reports that member as non-empty. An empty member means the result is dropped without a
    /// call.
    /// </summary>
    internal static unsafe void egu(bp_stat.StatSendCallback* k, int resCode) {
        bp_stat.StatSendCallback* l = (bp_stat.StatSendCallback*)((nint)k + 8);
        if (egy((std.abn*)l)) {
            egz((std.abv*)l, resCode);
        }
    }
    /// <summary>
    /// Works on the member 48 bytes into the callback and passes resCode, errCode and errMsg to egx
    /// only when egw reports that member as non-empty.
    /// </summary>
    internal static unsafe void egv(bp_stat.StatSendCallback* k, int resCode, int errCode, std.dy* errMsg) {
        bp_stat.StatSendCallback* l = (bp_stat.StatSendCallback*)((nint)k + 48);
        if (egw((std.abm*)l)) {
            egx((std.abu*)l, resCode, errCode, errMsg);
        }
    }
    /// <summary>
    /// The double comparison yields true exactly when the word at offset 36 is nonzero. A value of
    /// 0 gives 1, then 0, so false; a value of 5 gives 0, then 1, so true. egy applies the same
    /// test.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool egw(std.abm* k) {
        return (byte)((byte)(*(int*)((nint)k + 36) == 0 ? 1 : 0) == 0 ? 1 : 0) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool egy(std.abn* k) {
        return (byte)((byte)(*(int*)((nint)k + 36) == 0 ? 1 : 0) == 0 ? 1 : 0) != 0;
    }
    internal static unsafe void* @new(uint __unnamed000, void* _Where, q.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Counts the wide characters needed for _count bytes and adds one for the terminator; for a
    /// three-byte ASCII input this returns 4. Counts above int.MaxValue are rejected because the
    /// call takes an int. A zero count returns 1 without throwing, since zero is then not a
    /// failure.
    /// </summary>
    internal static unsafe uint eha(sbyte* _str, uint _count) {
        if (_count > 2147483647u) {
            throw new System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        uint k = (uint)MultiByteToWideChar(3u, 0u, _str, (int)_count, 0, 0);
        if (k == 0u && _count != 0u) {
            throw new System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        return k + 1u;
    }
    /// <summary>
    /// _size must leave room for the terminator, so a result k equal to or greater than _size
    /// throws. A zero result is accepted only when _size is 1. With _size 4 and three ASCII bytes,
    /// k is 3 and _dest[3] is set to zero. eha gives a matching size.
    /// </summary>
    internal static unsafe void ehb(char* _dest, uint _size, sbyte* _src, uint _count) {
        if (_size > 2147483647u || _count > 2147483647u) {
            throw new System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        uint k = (uint)MultiByteToWideChar(3u, 0u, _src, (int)_count, _dest, (int)_size);
        if (k >= _size || (k == 0u && _size != 1u)) {
            throw new System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        *(short*)((int)(k * 2u) + (nint)_dest) = 0;
    }
    /// <summary>
    /// Returns the buffer pointer held in the first word.
    /// </summary>
    internal static unsafe char* ehf(msclr.interop.details.ev* k) {
        return (char*)*(int*)k;
    }
    /// <summary>
    /// Passes the buffer pointer held in the first word to eyj.
    /// </summary>
    internal static unsafe void ehg(msclr.interop.details.ev* k) {
        eyj(*(int*)k);
    }
    /// <summary>
    /// Converts a character count into a byte count at two bytes per char, so 5 becomes 10. Sizes
    /// above int.MaxValue saturate to uint.MaxValue instead of wrapping when doubled. The result of
    /// eyh for that byte count is stored in the first word.
    /// </summary>
    internal static unsafe msclr.interop.details.ev* ehh(msclr.interop.details.ev* k, uint _size) {
        uint l;
        if (_size <= 2147483647u) {
            l = _size << 1;
        } else {
            l = uint.MaxValue;
        }
        *(int*)k = eyh(l);
        return k;
    }
    /// <summary>
    /// A null pointer in the slot yields a null string. Otherwise, the loop scans to the first zero
    /// byte and the distance becomes the length, so "hi" gives 2. An empty string skips the loop
    /// and passes a length of 0 to ehc.
    /// </summary>
    internal static unsafe string ehi(sbyte** _from_object) {
        sbyte* k = (sbyte*)*(int*)_from_object;
        sbyte* l;
        string m;
        if (k == null) {
            m = null;
        } else {
            l = k;
            if (*k != 0) {
                do {
                    l = (sbyte*)((nint)l + 1);
                } while (*l != 0);
            }
            int r = (int)((nint)l - (nint)k);
            m = ehc(k, (uint)r);
        }
        return m;
    }
    /// <summary>
    /// Same scan as ehi, but the pointer is passed directly; the first parameter is not used.
    /// </summary>
    internal static unsafe string ehj(std.agv __unnamed000, sbyte* _from_object) {
        if (_from_object == null) {
            return null;
        }
        sbyte* k = _from_object;
        if (*_from_object != 0) {
            do {
                k = (sbyte*)((nint)k + 1);
            } while (*k != 0);
        }
        int l = (int)((nint)k - (nint)_from_object);
        return ehc(_from_object, (uint)l);
    }
    internal static unsafe void* @new(uint __unnamed000, void* _Where, c.__clr_placement_new_t __unnamed002) {
        return _Where;
    }
    /// <summary>
    /// Placement form of delete with an empty body; it frees nothing.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, c.__clr_placement_new_t A_2) {
    }
    /// <summary>
    /// Hashes the type_info data found 4 bytes into the object.
    /// </summary>
    internal static unsafe uint ehk(type_info* k) {
        return __std_type_info_hash((__std_type_info_data*)((nint)k + 4));
    }
    /// <summary>
    /// The two types are equal when __std_type_info_compare returns 0 for their data at offset 4.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ehl(type_info* k, type_info* _Other) {
        return (byte)(__std_type_info_compare((__std_type_info_data*)((nint)k + 4), (__std_type_info_data*)((nint)_Other + 4)) == 0 ? 1 : 0) != 0;
    }
    /// <summary>
    /// The type_index holds a type_info pointer in its first word, and the hash is taken from that
    /// type_info's data at offset 4.
    /// </summary>
    internal static unsafe uint ehm(std.type_index* k) {
        return __std_type_info_hash(*(int*)k + 4);
    }
    /// <summary>
    /// Equality compares the data at offset 4 of the type_info pointers held by the two indexes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ehn(std.type_index* k, std.type_index* _Right) {
        type_info* l = *(int*)_Right;
        return (byte)(__std_type_info_compare(*(int*)k + 4, (__std_type_info_data*)((nint)l + 4)) == 0 ? 1 : 0) != 0;
    }
    /// <summary>
    /// Returns true once the object that ejt returns for this reference reports IsAlive as false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ehp(djinni.WeakCsRef* k) {
        return (byte)(!ejt((eo*)k).IsAlive ? 1 : 0) != 0;
    }
    /// <summary>
    /// Returns the 32-bit field at offset 4.
    /// </summary>
    internal static unsafe uint ehq(djinni.WeakCsRef* k) {
        return (uint)(*(int*)((nint)k + 4));
    }
    /// <summary>
    /// Prepares the critical section in place. It must run before eht or ehu, and ehs must be the
    /// last call on it.
    /// </summary>
    internal static unsafe Mutex* ehr(Mutex* k) {
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)k);
        return k;
    }
    internal static unsafe void ehs(Mutex* k) {
        // Releases the resources of the critical section; after this it cannot be entered until
        // ehr runs again.
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)k);
    }
    internal static unsafe void eht(Mutex* k) {
        // Blocks until this thread owns the critical section. The owning thread may enter again,
        // and each entry needs its own ehu.
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)k);
    }
    internal static unsafe void ehu(Mutex* k) {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)k);
    }
    /// <summary>
    /// Combines the type hash from the first word with ekd of the field at offset 4 using XOR; the
    /// KeyHash argument is not used.
    /// </summary>
    internal static unsafe uint ehx(djinni.cz.Pimpl.KeyHash* l, std.ahj* k) {
        uint m = __std_type_info_hash(*(int*)k + 4);
        return ekd((void**)((nint)k + 4)) ^ m;
    }
}
