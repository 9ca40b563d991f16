/*
 * Holds integer constants named after Win32 window messages, for code that handles raw message
 * numbers. Only const fields and a private constructor are declared, so members are read by name
 * and the class cannot be created from outside. Several names share a value, and First and Last
 * pairs bound blocks of codes, so a range test such as WmKeyFirst <= msg && msg <= WmKeyLast
 * checks a whole block at once.
 */
namespace App.Graph
{
	internal class WindowMessages
	{
		/// <summary>
		/// Zero; in Win32 this message asks the receiver to do nothing.
		/// </summary>
		public const int WmNull = 0;

		public const int WmCreate = 1;

		public const int WmDestroy = 2;

		public const int WmMove = 3;

		public const int WmSize = 5;

		public const int WmActivate = 6;

		public const int WmSetFocus = 7;

		public const int WmKillFocus = 8;

		public const int WmEnable = 10;

		public const int WmSetRedraw = 11;

		public const int WmSetText = 12;

		public const int WmGetText = 13;

		public const int WmGetTextLength = 14;

		public const int WmPaint = 15;

		public const int WmClose = 16;

		public const int WmQueryEndSession = 17;

		public const int WmQueryOpen = 19;

		public const int WmEndSession = 22;

		/// <summary>
		/// Declared after 22 although its value is 18; declaration order means nothing here, only
		/// the values do.
		/// </summary>
		public const int WmQuit = 18;

		public const int WmEraseBkgnd = 20;

		public const int WmSysColorChange = 21;

		public const int WmShowWindow = 24;

		/// <summary>
		/// WmSettingChange and WmWinIniChange below are both 26, so a switch can use only one of
		/// them as a case label, because C# rejects duplicate case values.
		/// </summary>
		public const int WmSettingChange = 26;

		public const int WmWinIniChange = 26;

		public const int WmDevModeChange = 27;

		public const int WmActivateApp = 28;

		public const int WmFontChange = 29;

		public const int WmTimeChange = 30;

		public const int WmCancelMode = 31;

		public const int WmSetCursor = 32;

		public const int WmMouseActivate = 33;

		public const int WmChildActivate = 34;

		public const int WmQueueSync = 35;

		public const int WmGetMinMaxInfo = 36;

		public const int WmPaintIcon = 38;

		public const int WmIconEraseBkgnd = 39;

		public const int WmNextDlgCtl = 40;

		public const int WmSpoolerStatus = 42;

		public const int WmDrawItem = 43;

		public const int WmMeasureItem = 44;

		public const int WmDeleteItem = 45;

		public const int WmVKeyToItem = 46;

		public const int WmCharToItem = 47;

		public const int WmSetFont = 48;

		public const int WmGetFont = 49;

		public const int WmSetHotKey = 50;

		public const int WmGetHotKey = 51;

		public const int WmQueryDragIcon = 55;

		public const int WmCompareItem = 57;

		public const int WmGetObject = 61;

		public const int WmCompacting = 65;

		public const int WmCommNotify = 68;

		public const int WmWindowPosChanging = 70;

		public const int WmWindowPosChanged = 71;

		public const int WmPower = 72;

		public const int WmCopyData = 74;

		public const int WmCancelJournal = 75;

		public const int WmNotify = 78;

		public const int WmInputLangChangeRequest = 80;

		public const int WmInputLangChange = 81;

		public const int WmTCard = 82;

		public const int WmHelp = 83;

		public const int WmUserChanged = 84;

		public const int WmNotifyFormat = 85;

		public const int WmContextMenu = 123;

		public const int WmStyleChanging = 124;

		public const int WmStyleChanged = 125;

		public const int WmDisplayChange = 126;

		public const int WmGetIcon = 127;

		/// <summary>
		/// WmSetIcon at 128 is followed by codes 129 to 136 with no gaps, from WmNcCreate to
		/// WmSyncPaint.
		/// </summary>
		public const int WmSetIcon = 128;

		public const int WmNcCreate = 129;

		public const int WmNcDestroy = 130;

		public const int WmNcCalcSize = 131;

		public const int WmNcHitTest = 132;

		public const int WmNcPaint = 133;

		public const int WmNcActivate = 134;

		public const int WmGetDlgCode = 135;

		public const int WmSyncPaint = 136;

		/// <summary>
		/// Non-client mouse codes run from 160 to 169 for the left, right and middle buttons and
		/// from 171 to 173 for extra buttons; no constant here uses 170.
		/// </summary>
		public const int WmNcMouseMove = 160;

		public const int WmNcLButtonDown = 161;

		public const int WmNcLButtonUp = 162;

		public const int WmNcLButtonDblClk = 163;

		public const int WmNcRButtonDown = 164;

		public const int WmNcRButtonUp = 165;

		public const int WmNcRButtonDblClk = 166;

		public const int WmNcMButtonDown = 167;

		public const int WmNcMButtonUp = 168;

		public const int WmNcMButtonDblClk = 169;

		public const int WmNcXButtonDown = 171;

		public const int WmNcXButtonUp = 172;

		public const int WmNcXButtonDblClk = 173;

		public const int WmInput = 255;

		/// <summary>
		/// WmKeyFirst and WmKeyDown are both 256; the keyboard block runs to WmKeyLast at 264, so
		/// WmChar at 258 is inside it.
		/// </summary>
		public const int WmKeyFirst = 256;

		public const int WmKeyDown = 256;

		public const int WmKeyUp = 257;

		public const int WmChar = 258;

		public const int WmDeadChar = 259;

		public const int WmSysKeyDown = 260;

		public const int WmSysKeyUp = 261;

		public const int WmSysChar = 262;

		public const int WmSysDeadChar = 263;

		/// <summary>
		/// WmUniChar and WmUniCharAlt share 265, one above WmKeyLast, so a WmKeyFirst to WmKeyLast
		/// range test does not include them.
		/// </summary>
		public const int WmUniChar = 265;

		public const int WmUniCharAlt = 265;

		public const int WmKeyLast = 264;

		/// <summary>
		/// IME composition codes run from 269 to 271; WmImeKeyLast equals WmImeComposition, the
		/// last of them.
		/// </summary>
		public const int WmImeStartComposition = 269;

		public const int WmImeEndComposition = 270;

		public const int WmImeComposition = 271;

		public const int WmImeKeyLast = 271;

		public const int WmInitDialog = 272;

		public const int WmCommand = 273;

		public const int WmSysCommand = 274;

		public const int WmTimer = 275;

		public const int WmHScroll = 276;

		public const int WmVScroll = 277;

		public const int WmInitMenu = 278;

		public const int WmInitMenuPopup = 279;

		public const int WmMenuSelect = 287;

		public const int WmMenuChar = 288;

		public const int WmEnterIdle = 289;

		public const int WmMenuRButtonUp = 290;

		public const int WmMenuDrag = 291;

		public const int WmMenuGetObject = 292;

		public const int WmUnInitMenuPopup = 293;

		public const int WmMenuCommand = 294;

		public const int WmChangeUiState = 295;

		public const int WmUpdateUiState = 296;

		public const int WmQueryUiState = 297;

		/// <summary>
		/// The control-colour codes are consecutive, from WmCtlColorMsgBox at 306 through
		/// WmCtlColorStatic at 312.
		/// </summary>
		public const int WmCtlColorMsgBox = 306;

		public const int WmCtlColorEdit = 307;

		public const int WmCtlColorListBox = 308;

		public const int WmCtlColorButton = 309;

		public const int WmCtlColorDlg = 310;

		public const int WmCtlColorScrollBar = 311;

		public const int WmCtlColorStatic = 312;

		/// <summary>
		/// WmMouseMove and WmMouseFirst are both 512; the button, wheel and extra-button codes
		/// follow up to 526.
		/// </summary>
		public const int WmMouseMove = 512;

		public const int WmMouseFirst = 512;

		public const int WmLButtonDown = 513;

		public const int WmLButtonUp = 514;

		public const int WmLButtonDblClk = 515;

		public const int WmRButtonDown = 516;

		public const int WmRButtonUp = 517;

		public const int WmRButtonDblClk = 518;

		public const int WmMButtonDown = 519;

		public const int WmMButtonUp = 520;

		public const int WmMButtonDblClk = 521;

		public const int WmMouseWheel = 522;

		public const int WmXButtonDown = 523;

		public const int WmXButtonUp = 524;

		public const int WmXButtonDblClk = 525;

		/// <summary>
		/// Follows WmXButtonDblClk (525) as the next code, 526.
		/// </summary>
		public const int WmMouseHWheel = 526;

		/// <summary>
		/// These are aliases: WmMouseWheelAlt equals WmMouseWheel at 522, and WmMButtonDblClkAlt
		/// below equals WmMButtonDblClk at 521.
		/// </summary>
		public const int WmMouseWheelAlt = 522;

		public const int WmMButtonDblClkAlt = 521;

		public const int WmParentNotify = 528;

		public const int WmEnterMenuLoop = 529;

		public const int WmExitMenuLoop = 530;

		public const int WmNextMenu = 531;

		public const int WmSizing = 532;

		public const int WmCaptureChanged = 533;

		public const int WmMoving = 534;

		public const int WmPowerBroadcast = 536;

		public const int WmDeviceChange = 537;

		/// <summary>
		/// MDI codes run from 544 to 553 with no gaps, then WmMdiSetMenu and WmMdiRefreshMenu sit
		/// at 560 and 564.
		/// </summary>
		public const int WmMdiCreate = 544;

		public const int WmMdiDestroy = 545;

		public const int WmMdiActivate = 546;

		public const int WmMdiRestore = 547;

		public const int WmMdiNext = 548;

		public const int WmMdiMaximize = 549;

		public const int WmMdiTile = 550;

		public const int WmMdiCascade = 551;

		public const int WmMdiIconArrange = 552;

		public const int WmMdiGetActive = 553;

		public const int WmMdiSetMenu = 560;

		public const int WmEnterSizeMove = 561;

		public const int WmExitSizeMove = 562;

		public const int WmDropFiles = 563;

		public const int WmMdiRefreshMenu = 564;

		/// <summary>
		/// IME codes run from 641 to 646, then 648, 656 and 657; 647 has no constant.
		/// </summary>
		public const int WmImeSetContext = 641;

		public const int WmImeNotify = 642;

		public const int WmImeControl = 643;

		public const int WmImeCompositionFull = 644;

		public const int WmImeSelect = 645;

		public const int WmImeChar = 646;

		public const int WmImeRequest = 648;

		public const int WmImeKeyDown = 656;

		public const int WmImeKeyUp = 657;

		public const int WmMouseHover = 673;

		public const int WmMouseLeave = 675;

		/// <summary>
		/// Each non-client hover and leave code is one below its client-area counterpart: 672 and
		/// 673, 674 and 675.
		/// </summary>
		public const int WmNcMouseHover = 672;

		public const int WmNcMouseLeave = 674;

		public const int WmWtsSessionChange = 689;

		/// <summary>
		/// Only the first tablet code is declared; this class has no WmTabletLast.
		/// </summary>
		public const int WmTabletFirst = 704;

		/// <summary>
		/// Pairs with WmHandheldLast at 863 further down, bounding eight codes, 856 to 863.
		/// </summary>
		public const int WmHandheldFirst = 856;

		/// <summary>
		/// Clipboard-related codes run from 768 to 782 with no gaps, WmCut through
		/// WmHScrollClipboard.
		/// </summary>
		public const int WmCut = 768;

		public const int WmCopy = 769;

		public const int WmPaste = 770;

		public const int WmClear = 771;

		public const int WmUndo = 772;

		public const int WmRenderFormat = 773;

		public const int WmRenderAllFormats = 774;

		public const int WmDestroyClipboard = 775;

		public const int WmDrawClipboard = 776;

		public const int WmPaintClipboard = 777;

		public const int WmVScrollClipboard = 778;

		public const int WmSizeClipboard = 779;

		public const int WmAskCbFormatName = 780;

		public const int WmChangeCbChain = 781;

		public const int WmHScrollClipboard = 782;

		public const int WmQueryNewPalette = 783;

		public const int WmPaletteIsChanging = 784;

		public const int WmPaletteChanged = 785;

		public const int WmHotKey = 786;

		public const int WmPrint = 791;

		public const int WmPrintClient = 792;

		public const int WmAppCommand = 793;

		public const int WmThemeChanged = 794;

		public const int WmHandheldLast = 863;

		/// <summary>
		/// WmAfxFirst and WmAfxFirstAlt are both 864; this block ends at WmAfxLast, 895, spanning
		/// 32 codes, and the pen block from 896 to 911 follows directly.
		/// </summary>
		public const int WmAfxFirst = 864;

		public const int WmAfxFirstAlt = 864;

		public const int WmAfxLast = 895;

		public const int WmPenWinFirst = 896;

		public const int WmPenWinLast = 911;

		/// <summary>
		/// WmApp, 0x8000, starts the range Win32 leaves for application-defined messages; WmUser,
		/// 0x400, starts the range for messages private to a window class. Codes below WmUser
		/// belong to the system.
		/// </summary>
		public const int WmApp = 32768;

		public const int WmUser = 1024;

		/// <summary>
		/// Private, so the class serves only as a container for its constants.
		/// </summary>
		private WindowMessages()
		{ }
	}
}
