/*
 * Fixed binary layouts for reading or writing records as raw bytes. Every struct is sequential
 * with Pack = 1, so fields sit back to back in declaration order with no padding, and a struct's
 * size is the plain sum of its field sizes. OffsetLengthPair is the shared building block:
 * HeadTable and MaxpTable each embed it sixteen times, and VersionedHeader puts a four-byte Marker
 * in front of MetricsHeader. The structs have no methods or checks, so their values are whatever
 * the bytes hold.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds nothing itself; the nested structs are reached as FontTableLayouts.X or, with using
/// static, by their bare names.
/// </summary>
internal class FontTableLayouts
{
	/// <summary>
	/// An 8-byte record of two unsigned 32-bit values; other structs embed it by value, so changing
	/// it moves their offsets too.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct OffsetLengthPair
	{
		public uint Offset;

		public uint Length;
	}

	/// <summary>
	/// 20 bytes (2 + 2 + 4 + 4 + 4 + 2 + 2): RecordCount sits at offset 8 and Tag fills the last
	/// two bytes, 18 and 19.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct MetricsHeader
	{
		public ushort MajorVersion;

		public ushort MinorVersion;

		public uint ChecksumValue;

		public uint RecordCount;

		public uint DataLength;

		public ushort StringCount;

		public ushort Tag;
	}

	/// <summary>
	/// 24 bytes: Marker takes offsets 0 to 3 and the whole MetricsHeader follows at offset 4, so
	/// its RecordCount lands at offset 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct VersionedHeader
	{
		public uint Marker;

		public FontTableLayouts.MetricsHeader Header;
	}

	/// <summary>
	/// 64 bytes: thirty ushort fields fill 60 bytes and CodePageRange1 starts at offset 60.
	/// Reordering or retyping any field moves every later offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Os2Table
	{
		public ushort AverageCharWidth;

		public ushort WeightClass;

		public ushort WidthClass;

		public ushort FsType;

		public ushort SubscriptXSize;

		public ushort SubscriptYSize;

		public ushort SubscriptXOffset;

		public ushort SubscriptYOffset;

		public ushort SuperscriptXSize;

		public ushort SuperscriptYSize;

		public ushort SuperscriptXOffset;

		public ushort SuperscriptYOffset;

		public ushort StrikeoutSize;

		public ushort StrikeoutPosition;

		public ushort FamilyClass;

		public ushort Panose1;

		public ushort Panose2;

		public ushort Panose3;

		public ushort Panose4;

		public ushort Panose5;

		public ushort Panose6;

		public ushort Panose7;

		public ushort Panose8;

		public ushort Panose9;

		public ushort Panose10;

		public ushort UnicodeRange1;

		public ushort UnicodeRange2;

		public ushort UnicodeRange3;

		public ushort UnicodeRange4;

		public ushort FsSelection;

		public uint CodePageRange1;
	}

	/// <summary>
	/// 240 bytes in all; the sixteen OffsetLengthPair entries fill the last 128 bytes, starting at
	/// offset 112.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct HeadTable
	{
		public ushort MajorVersion;

		public byte FlagsByte;

		public byte LocaFormat;

		public uint CreatedLow;

		public uint CreatedHigh;

		public uint ModifiedLow;

		public uint ModifiedHigh;

		public uint ChecksumAdjustment;

		/// <summary>
		/// With no padding, this 8-byte field starts at offset 24, right after the five uints that
		/// begin at offset 4.
		/// </summary>
		public ulong MagicNumber;

		public uint XMin;

		public uint YMin;

		public ushort XMax;

		public ushort YMax;

		public ushort MacStyle;

		public ushort LowestRecPpem;

		public ushort FontDirectionHint;

		public ushort GlyphDataFormat;

		public uint FirstCharIndex;

		public uint LastCharIndex;

		public uint Ascender;

		public uint Descender;

		public ushort LineGap;

		public ushort AdvanceWidthMax;

		/// <summary>
		/// These four ulongs take offsets 72 to 103.
		/// </summary>
		public ulong MinLeftBearing;

		public ulong MinRightBearing;

		public ulong MaxExtentSum;

		public ulong CaretSlope;

		public uint CaretOffset;

		public uint MetricDataFormat;

		public FontTableLayouts.OffsetLengthPair SubtableOffset1;

		public FontTableLayouts.OffsetLengthPair SubtableOffset2;

		public FontTableLayouts.OffsetLengthPair SubtableOffset3;

		public FontTableLayouts.OffsetLengthPair SubtableOffset4;

		public FontTableLayouts.OffsetLengthPair SubtableOffset5;

		public FontTableLayouts.OffsetLengthPair SubtableOffset6;

		public FontTableLayouts.OffsetLengthPair SubtableOffset7;

		public FontTableLayouts.OffsetLengthPair SubtableOffset8;

		public FontTableLayouts.OffsetLengthPair SubtableOffset9;

		public FontTableLayouts.OffsetLengthPair SubtableOffset10;

		public FontTableLayouts.OffsetLengthPair SubtableOffset11;

		public FontTableLayouts.OffsetLengthPair SubtableOffset12;

		public FontTableLayouts.OffsetLengthPair SubtableOffset13;

		public FontTableLayouts.OffsetLengthPair SubtableOffset14;

		public FontTableLayouts.OffsetLengthPair SubtableOffset15;

		public FontTableLayouts.OffsetLengthPair SubtableOffset16;
	}

	/// <summary>
	/// 224 bytes; the sixteen GlyphOffset pairs fill offsets 96 to 223.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct MaxpTable
	{
		public ushort Version;

		public byte FlagsA;

		public byte FlagsB;

		public uint Tag;

		public uint TableLength;

		public uint TableOffset;

		public uint MaxPoints;

		public uint MaxContours;

		public uint MaxCompositePoints;

		public uint MaxCompositeContours;

		public uint MaxZones;

		public uint MaxTwilightPoints;

		/// <summary>
		/// These six ushorts at offsets 40 to 51 break the run of uints, so MaxComponentDepth
		/// starts at 52.
		/// </summary>
		public ushort MaxStorage;

		public ushort MaxFunctionDefs;

		public ushort MaxInstructionDefs;

		public ushort MaxStackElements;

		public ushort MaxSizeOfInstructions;

		public ushort MaxComponentElements;

		public uint MaxComponentDepth;

		public uint MinTimestamp;

		public uint MaxTimestamp;

		public uint Reserved;

		public ushort Flags;

		public ushort Ppem;

		public uint Width;

		public uint Height;

		public uint Ascent;

		public uint Leading;

		public uint Weight;

		public uint Style;

		public FontTableLayouts.OffsetLengthPair GlyphOffset1;

		public FontTableLayouts.OffsetLengthPair GlyphOffset2;

		public FontTableLayouts.OffsetLengthPair GlyphOffset3;

		public FontTableLayouts.OffsetLengthPair GlyphOffset4;

		public FontTableLayouts.OffsetLengthPair GlyphOffset5;

		public FontTableLayouts.OffsetLengthPair GlyphOffset6;

		public FontTableLayouts.OffsetLengthPair GlyphOffset7;

		public FontTableLayouts.OffsetLengthPair GlyphOffset8;

		public FontTableLayouts.OffsetLengthPair GlyphOffset9;

		public FontTableLayouts.OffsetLengthPair GlyphOffset10;

		public FontTableLayouts.OffsetLengthPair GlyphOffset11;

		public FontTableLayouts.OffsetLengthPair GlyphOffset12;

		public FontTableLayouts.OffsetLengthPair GlyphOffset13;

		public FontTableLayouts.OffsetLengthPair GlyphOffset14;

		public FontTableLayouts.OffsetLengthPair GlyphOffset15;

		public FontTableLayouts.OffsetLengthPair GlyphOffset16;
	}

	/// <summary>
	/// 40 bytes: two uints, two ushorts, then seven uints, with Offset at offset 20 and the four
	/// Reserved fields at 24 to 39.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct ResourceHeader
	{
		public uint Signature;

		public uint Version;

		public ushort Major;

		public ushort Minor;

		public uint Size;

		public uint Crc;

		public uint Offset;

		public uint ReservedA;

		public uint ReservedB;

		public uint ReservedC;

		public uint ReservedD;
	}
}
