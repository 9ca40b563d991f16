using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	internal sealed class Uniscribe
	{
		private Uniscribe()
		{
		}

		//// wraps ExtTextOut
		// SSYS_API BOOL WINAPI ExtTextOut(
		//	HDC hdc,  // handle of device context
		//	int X,  // x-coordinate of reference point
		//	int Y,  // y-coordinate of reference point
		//	UINT fuOptions,  // text-output options
		//	CONST RECT *lprc,  // optional dimensions
		//	LPCSTR lpString,  // string
		//	UINT cbCount,  // number of characters in string
		//	CONST INT *lpDx  // array of spacing values
		//	);
		[DllImport("gdi32.dll")]
		internal static extern System.Int16 ExtTextOut(
		    nint hdc, int X, int Y, ScriptOutOptions fuOptions,
		    [In] ref RECT lprc, nint lpString, uint cbCount, nint lpDx);

		// wraps ScriptLayout
		// SCRIPT_LAYOUT(
		//	IN int cRuns,
		//	const __in_ecount(cRuns) BYTE *pbLevel,
		//	__out_ecount_opt(cRuns) int *piVisualToLogical,
		//	__out_ecount_opt(cRuns) int *piLogicalToVisual
		//	);
		[DllImport("usp10.dll")]
		internal static extern int ScriptLayout(
		       int cRuns,
		       byte[] pbLevel,
		       nint piVisualToLogical,
		       [Out] int[] piLogicalToVisual);


		/// <summary>
		/// The SCRIPT_STRING_ANALYSIS data type is an analysis of a UNICODE string that the ScriptString*
		/// functions use. Applications obtain a SCRIPT_STRING_ANALYSIS with a call to
		/// ScriptStringAnalyse and release it with a call to ScriptStringFree when it is no longer needed.
		/// </summary>
		internal struct SCRIPT_STRING_ANALYSIS
		{
			public SCRIPT_STRING_ANALYSIS(nint ptr)
			{
				// Wraps the handle returned by ScriptStringAnalyse; pass it to ScriptStringFree
				// exactly once.
				Ptr = ptr;
			}

			public nint Ptr;
		}

		/// <summary>
		/// Describes the text that is to be analyzed and laid out. Rather than directly making a
		/// call to ScriptStringAnalysis and ScriptStringOut usually use ScriptStringAnalysis to analyse
		/// how the specified text should be laid out and call ScriptStringOut to actually displaye the text
		/// </summary>
		/// <param name="hdc">[in] Handle to device context to be used. If hDC is NULL, the function calculates
		/// using the specifications of the standard VGA device.
		/// To produce accurate results for a multi-lingual string, it is recommended to pass an hDC.
		/// If an application has a device context available, it should pass it.</param>
		/// <param name="pString">[in] Unicode string to be analyzed."</param>
		/// <param name="cString">[in] Number of unicode characters in pString that are to be rendered"</param>
		/// <param name="cGlyphs">[in] Maximum number of glyphs to store. Typically set to 1.5 * length of input plus 16.
		/// This is enough for most Latin languages.</param>
		/// <param name="iCharset">[in] Initial font charset. This parameter is an integer identifier for the character
		/// set. If the string to be analyzed is Unicode, this parameter is ignored and can be zero.</param>
		/// <param name="dwFlags">[in] The enumSSAFlags which define how the string to be analysed should be laid out</param>
		/// <param name="iReqWidth">[in] For methods with CLIP or FIT, the control is to be clipped or fitted to the size.
		/// iReqWidth is the requested device units of <c>pString</c> which is returned as the analysis is used
		/// to track the glyph used by Uniscribe</param>
		/// <param name="psControl">[in] Pointer to a SCRIPT_CONTROL structure.
		/// This value can be NULL.</param>
		/// <param name="psState">[in] "Pointer to SCRIPT_STATE structure. This value can be NULL."</param>
		/// <param name="piDx">[in] Pointer to the requested logical dx array. This value can be NULL.</param>
		/// <param name="pTabdef">[in] The SCRIPT_TABDEF which specifies the tab width and present position within a string
		/// that can be used for arranging text in columns. Its struct member pTabStops can be NULL.</param>
		/// <param name="pbInClass">[in] Coded interpretation of each character's line break setting - can be NULL</param>
		/// <param name="pssa">[out] Pointer to memory location that receives a pointer to an analysis of the string.</param>
		/// <returns>HRESULT of the analysis call.</returns>
		[DllImport("usp10.dll")]
		internal static extern HRESULT ScriptStringAnalyse(
				nint hdc,
				[MarshalAs(UnmanagedType.LPWStr)] string pString,
				int cString,
				int cGlyphs,
				int iCharset,
				AnalyseFlags dwFlags,
				int iReqWidth,
				nint psControl,
				nint psState,
				nint piDx,
				ref SCRIPT_TABDEF pTabdef,
				nint pbInClass,
				out SCRIPT_STRING_ANALYSIS pssa);

		// wraps ScriptString_pSize
		// const SIZE*
		// WINAPI
		// ScriptString_pSize(
		//     __in_opt SCRIPT_STRING_ANALYSIS ssa
		//     );

		[DllImport("usp10.dll")]
		internal static extern nint ScriptString_pSize(
				SCRIPT_STRING_ANALYSIS pssa);

		// wraps ScriptStringCPtoX
		// HRESULT
		// WINAPI
		// ScriptStringCPtoX(
		//     __in SCRIPT_STRING_ANALYSIS ssa,
		//     __in int icp,
		//     __in BOOL fTrailing,
		//     __out int * pX
		//     );
		[DllImport("usp10.dll")]
		internal static extern HRESULT ScriptStringCPtoX(
		    SCRIPT_STRING_ANALYSIS pssa,
		    int icp,
		    [MarshalAs(UnmanagedType.Bool)] bool fTrailing,
		    out int pX);

		// wraps ScriptStringXtoCP
		// HRESULT
		// WINAPI
		// ScriptStringXtoCP(
		//     __in SCRIPT_STRING_ANALYSIS ssa,
		//     __in int iX,
		//     __out int * piCh
		//     __out int * piTrailing
		//     );
		[DllImport("usp10.dll")]
		internal static extern HRESULT ScriptStringXtoCP(
		    SCRIPT_STRING_ANALYSIS pssa,
		    int iX,
		    out int piCh,
		    out int piTrailing);

		/// <summary>
		/// Takes the analysis by reference so the native side can clear the handle once the memory
		/// is released.
		/// </summary>
		[DllImport("usp10.dll")]
		internal static extern HRESULT ScriptStringFree(
		        ref SCRIPT_STRING_ANALYSIS pssa);

		// wraps ScriptIsComplex
		[DllImport("usp10.dll")]
		internal static extern HRESULT ScriptIsComplex(
		    [MarshalAs(UnmanagedType.LPWStr)] string pwcInChars,
		    int cInChars,
		    IsComplex dwFlags);

		/// <summary>
		/// Returns the object that was selected before, which should be put back once drawing ends.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern nint SelectObject(nint hdc, nint hgdiobj);

		internal struct COLORREF
		{
			internal COLORREF(Color c)
			{
				// ToArgb packs the colour as 0xAARRGGBB; the mask drops alpha so only the red,
				// green and blue bytes remain.
				uint c1 = (uint)c.ToArgb() & 0x00FFFFFF;
				// GDI expects 0x00BBGGRR, so the blue byte moves up to bits 16-23; for example
				// 0x00112233 becomes 0x00332211.
				color = (c1 & 0x000000FF) << 16;
				// Green sits in the same byte in both layouts and is copied as it is.
				color |= c1 & 0x0000FF00;
				// Red moves down from bits 16-23 to bits 0-7, completing the byte swap.
				color |= (c1 & 0x00FF0000) >> 16;
			}

			public readonly uint color;
		}

		/// <summary>
		/// Returns the text colour that was set before, so the caller can restore it afterwards.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern COLORREF SetTextColor(nint hdc, COLORREF color);

		/// <summary>
		/// Returns the background colour that was set before, so the caller can restore it
		/// afterwards.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern COLORREF SetBkColor(nint hdc, COLORREF color);

		/// <summary>
		/// Only objects that are no longer selected into a device context should be deleted.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern bool DeleteObject(nint hgdiobj);

		// wraps ScriptStringOut
		[DllImport("usp10.dll", ExactSpelling = false)]
		internal static extern HRESULT ScriptStringOut(
		    SCRIPT_STRING_ANALYSIS pssa,
		    int iX,
		    int iY,
		    ScriptOutOptions uOptions,
		    [In] ref RECT prc,
		    int iMinSel,
		    int iMaxSel,
		    bool fDisabled);

		// wraps ScriptItemize
		[DllImport("usp10.dll")]
		internal static extern int ScriptItemize(
		    [MarshalAs(UnmanagedType.LPWStr), In] string pwcInChars,
		    int cInChars,
		    int cMaxItems,
		    [In] SCRIPT_CONTROL psControl,
		    [In] SCRIPT_STATE psState,
		    nint pItems,
		    ref int pcItems);

		/// <summary>
		/// The cache handle is passed by reference because Uniscribe fills it on first use and
		/// reuses it on later calls; release it with ScriptFreeCache.
		/// </summary>
		[DllImport("usp10.dll")]
		internal static extern int ScriptShape(nint hdc,
		        ref nint psc, // opaque structure to a structure describing the shape cache and default font
		        [MarshalAs(UnmanagedType.LPWStr), In] string pwcChars,
		        int cChars,
		        int cMaxGlyphs,
		        ref SCRIPT_ANALYSIS psa,
		        nint pwOutGlyphs,
		        nint pwLogClust,
		        nint psva,  // opaque structure - array of SCRIPT_VISATTRs
		        ref int pcGlyphs);  // Number of glyphs generated

		/// <summary>
		/// pwGlyphs and psva must come from a ScriptShape call on the same run with the same cache,
		/// and cGlyphs must equal the glyph count it returned.
		/// </summary>
		[DllImport("usp10.dll")]
		internal static extern int ScriptPlace(nint hdc,
		                 ref nint psc,
		                 nint pwGlyphs,
		                 int cGlyphs,
		                 nint psva,
		                 ref SCRIPT_ANALYSIS psa,
		                 nint piAdvance,
		                 nint pGoffset,
		                 ref ABC pABC);

		[DllImport("usp10.dll")]
		internal static extern int ScriptTextOut(
		    nint hdc,
		    ref nint psc,
		    int x,
		    int y,
		    ScriptOutOptions fuOptions,
		    [In] ref RECT lprc,
		    [In] ref SCRIPT_ANALYSIS psa,
		    nint pwcReserved,
		    int iReserved,
		    nint pwGlyphs,
		    int cGlyphs,
		    nint piAdvance,
		    nint piJustify,
		    nint pGoffset);

		/// <summary>
		/// The cluster, attribute and advance arrays must match those produced by ScriptShape and
		/// ScriptPlace for the same run.
		/// </summary>
		[DllImport("usp10.dll")]
		internal static extern int ScriptXtoCP(int iX, int cChars, int cGlyphs, nint pwLogClust, nint psva,
			IntPtr piAdvance, ref SCRIPT_ANALYSIS psa, ref int piCP, ref int piTrailing);

		/// <summary>
		/// fTrailing picks the leading or the trailing edge of the character at iCP, which matters
		/// for right-to-left runs.
		/// </summary>
		[DllImport("usp10.dll")]
		internal static extern int ScriptCPtoX(int iCP, bool fTrailing, int cChars, int cGlyphs,
			IntPtr pwLogClust, IntPtr psva, IntPtr piAdvance, ref SCRIPT_ANALYSIS psa, ref int piX);

		/// <summary>
		/// TRANSPARENT leaves the background untouched behind the glyphs, while OPAQUE fills the
		/// cell with the background colour.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern BkMode SetBkMode(nint hdc, BkMode iBkMode);

		/// <summary>
		/// The right and bottom edges of the rectangle are excluded from the fill.
		/// </summary>
		[DllImport("User32.dll")]
		internal static extern int FillRect(nint hDC, ref RECT lprc, HBRUSH hbr);

		/// <summary>
		/// The brush is a GDI object and has to be released with DeleteObject once it is no longer
		/// needed.
		/// </summary>
		[DllImport("Gdi32.dll")]
		internal static extern HBRUSH CreateSolidBrush(COLORREF crColor);
		
		/// <summary>
		/// psla must hold at least cChars entries, because one attribute byte is written for each
		/// character.
		/// </summary>
		[DllImport("usp10.dll", ExactSpelling = false)]
		internal static extern int ScriptBreak ([MarshalAs(UnmanagedType.LPWStr), In] string pwcChars, int cChars, ref SCRIPT_ANALYSIS psa, SCRIPT_LOGATTR[] psla);

		/// <summary>
		/// Frees the font cache filled by ScriptShape and ScriptPlace; the handle passed in is
		/// cleared.
		/// </summary>
		[DllImport("usp10.dll", ExactSpelling = false)]
		internal static extern int ScriptFreeCache(ref nint psc);

		/// <summary>
		/// ScriptShape returns this HRESULT when the selected font lacks glyphs for the script, so
		/// the caller can retry with a fallback font.
		/// </summary>
		internal const int USP_E_SCRIPT_NOT_IN_FONT = unchecked((int)0x80040200);

		// wraps our dummy SIZE type to replace System.Drawing.Size in this file
		// (note: used with marshalling, so must be a value type, not a class)
		// SIZE: {cx=int cy=int} 8 bytes
		internal struct SIZE
		{
			public int cx;
			public int cy;
		}

		// wraps our dummy RECT type to replace System.Drawing.Rectangle in this file
		// (note: least memory usage of all methods, so used a lot, hence a value type)
		// RECT: {left=int top=int right=int bottom=int} 16 bytes
		internal struct RECT
		{
			/// <summary>
			/// Rectangle.Right and Bottom already hold the exclusive edge values, so no width or
			/// height arithmetic is needed here.
			/// </summary>
			internal RECT(Rectangle r)
			{
				this.left = r.Left;
				this.top = r.Top;
				this.right = r.Right;
				this.bottom = r.Bottom;
			}

			internal RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}

			/// <summary>
			/// Casting to int truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
			/// </summary>
			internal RECT(float left, float top, float right, float bottom)
			{
				this.left = (int)left;
				this.top = (int)top;
				this.right = (int)right;
				this.bottom = (int)bottom;
			}
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		[SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		internal enum ScriptOutOptions : uint
		{
			/// <summary>
			/// Fills the clip rectangle with the background colour before the text is drawn.
			/// </summary>
			ETO_OPAQUE = 0x0002,
			/// <summary>
			/// Text is clipped to the rectangle that is passed in.
			/// </summary>
			ETO_CLIPPED = 0x0004
		}

		//maximum of 1.5 * n
		//	+ 16 characters in the user interface language to be displayed.
		// The maximum number of glyphs needed for a run is such that there has been 1 shaping call per run.
		// The return value in cMaxGlyphs is the number of glyphs required.

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		internal enum AnalyseFlags : uint //SSA_flags
		{
			/// <summary>
			/// SSA_BREAK makes the analysis also return break information for each character.
			/// </summary>
			SSA_BREAK = 0x0040,
			SSA_CLIP = 0x0004,
			SSA_DZWG = 0x0010,
			SSA_FALLBACK = 0x0020,
			/// <summary>
			/// SSA_FIT fits the text to iReqWidth, and SSA_CLIP cuts it off at that width.
			/// </summary>
			SSA_FIT = 0x0008,
			SSA_GLYPHS = 0x0080,
			SSA_GCP = 0x0200,
			SSA_HIDEHOTKEY = 0x2000,
			SSA_HOTKEY = 0x0400,
			/// <summary>
			/// This is the combination of SSA_HOTKEY and SSA_HIDEHOTKEY.
			/// </summary>
			SSA_HOTKEYONLY = 0x2400,
			SSA_LINK = 0x1000,
			SSA_METAFILE = 0x0800,
			SSA_PASSWORD = 0x0001,
			SSA_RTL = 0x0100,
			SSA_TAB = 0x0002
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct SCRIPT_ITEM
		{
			public int iCharPos;
			public SCRIPT_ANALYSIS a;
		}

		internal struct SCRIPT_ANALYSIS
		{
			public SCRIPT_ANALYSIS_FLAGS flags;

#pragma warning disable 649
			public SCRIPT_STATE s;
#pragma warning restore 649
		}

		internal struct SCRIPT_CACHE
		{
			public nint Ptr;
		}

		// SCRIPT_TABDEF: {cTabStops=int pTabStops=int* iScale=int iTabOrigin=int}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		internal enum IsComplex : uint
		{
			SIC_COMPLEX = 0x01,
			SIC_ASCIIDIGIT = 0x02,
			SIC_NEUTRAL = 0x04
		}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		[SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		internal enum SCRIPT_CONTROL : uint
		{
			/// <summary>
			/// The low 16 bits hold a language identifier rather than a single flag.
			/// </summary>
			uDefaultLanguage = 0xFFFF,
			fContextDigits = 0x10000,
			fInvertPreBoundDir = 0x20000,
			fInvertPostBoundDir = 0x40000,
			fLinkStringBefore = 0x80000,
			fLinkStringAfter = 0x100000,
			fNeutralOverride = 0x200000,
			fNumericOverride = 0x400000,
			fLegacyBidiClass = 0x800000,
			fReserved = 0xFF000000
		}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		[SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		internal enum SCRIPT_STATE : ushort
		{
			/// <summary>
			/// The low five bits hold the bidi embedding level; odd levels are right-to-left.
			/// </summary>
			uBidiLevel = 0x001F,
			fOverrideDirection = 0x0020,
			fInhibitSymSwap = 0x0040,
			fCharShape = 0x0080,
			fDigitSubstitute = 0x0100,
			fInhibitLigate = 0x0200,
			fDisplayZWG = 0x0400,
			fArabicNumContext = 0x0800,
			fGcpClusters = 0x1000,
			fReserved = 0x2000,
			fEngineReserved = 0xC000
		}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		[SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		internal enum SCRIPT_ANALYSIS_FLAGS : ushort
		{
			/// <summary>
			/// The low ten bits hold the script identifier rather than a single flag.
			/// </summary>
			eScript = 0x03FF,
			fRTL = 0x0400,
			fLayoutRTL = 0x0800,
			fLinkBefore = 0x1000,
			fLinkAfter = 0x2000,
			fLogicalOrder = 0x4000,
			fNoGlyphIndex = 0x8000
		}

		internal struct ABC
		{
			public int abcA;
			public uint abcB;
			public int abcC;
		}

		internal enum BkMode : int
		{
			TRANSPARENT = 1,
			OPAQUE = 2,
		}

		internal struct GOFFSET
		{
			/// <summary>
			/// Declared as long, so each field takes eight bytes.
			/// </summary>
			public long du;
			public long dv;
		}

		internal struct HBRUSH
		{
			public nint Ptr;
		}

		internal enum HRESULT : uint
		{
			S_OK = 0x00000000,
			S_FALSE = 0x00000001,
		}

		[Flags]
		[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
		[SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		internal enum SCRIPT_LOGATTR : byte
		{
			fSoftBreak = 0x01,
			fWhiteSpace = 0x02,
			fCharStop = 0x04,
			fWordStop = 0x08,
			fInvalid = 0x10,
			fReserved = 0xE0
		}

		/// <summary>
		/// Must be disposed after the analysis that uses it has been made, because the native call
		/// reads the tab stops through pTabStops.
		/// </summary>
		internal struct SCRIPT_TABDEF : IDisposable
		{
			public int cTabStops;

			public int iScale;
			// 0 to use a character as the unit, or 4 to indicate that the values in pTabStops are in
			// units of 0.1 mm.

			public nint pTabStops;
			// 4 * cTabStops bytes indexed by cTabStops
			// These are relative to the origin (which is iTabOrigin * (10^^iScale)
			// or, when iScale = 0 in cell.
			// Each tab stop is an offset from the origin; 
			// (when iScale == 0, SCRIPT_TABDEF uses an integer represeting the number of characters).
			// These entries must be in increasing order.

			public int iTabOrigin;
			// logical origin offset, measured in multiples of 10^iScale.
			// Therefore if iScale is zero, the origin is measured in number of characters.

			public SCRIPT_TABDEF(int tabWidthInCharacters)
			{
				// One tab stop is repeated at equal intervals across the line, which gives evenly
				// spaced columns.
				this.cTabStops = 1;
				// A scale of zero makes the tab width and origin count in average character
				// widths.
				this.iScale = 0;
				// Each tab stop is one 32-bit int, so a single stop needs four bytes of unmanaged
				// memory; it stays allocated until Dispose is called.
				this.pTabStops = Marshal.AllocHGlobal(4);
				Marshal.WriteInt32(this.pTabStops, tabWidthInCharacters);

				this.iTabOrigin = 0;
			}

			public SCRIPT_TABDEF(int tabWidth, int tabStart)
			{
				this.cTabStops = 1;
				// A scale of 4 makes the tab width and origin count in tenths of a millimetre, so
				// a tabWidth of 127 gives stops about 12.7 mm apart.
				this.iScale = 4; // in 0.1mm
				this.pTabStops = Marshal.AllocHGlobal(4);
				Marshal.WriteInt32(this.pTabStops, tabWidth);
				// The origin is given in the same units as the tab width, so stops are measured
				// from tabStart rather than from the start of the string.
				this.iTabOrigin = tabStart;
			}

			public void Dispose()
			{
				// Releases the block from either constructor; a copy of this struct points at the
				// same block, so only one copy may be disposed.
				Marshal.FreeHGlobal(this.pTabStops);
			}
		}

		internal struct SCRIPT_VISATTR
		{
			public nint Ptr;
		}
	}
}
