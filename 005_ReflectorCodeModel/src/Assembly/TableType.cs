/*
 * Numbers the metadata tables and column kinds that a module reader works with, and describes
 * coded tokens, which point into one of several tables. Constants 0 to 44 number tables, 64 to 82
 * name coded token kinds, and 97 to 112 name further column kinds, so the three ranges never
 * overlap and one int can carry any of them. GetCodedTokenList maps a coded token kind to its
 * candidate tables. GetCodedTokenBits gives how many bits it takes to choose among that many
 * tables.
 */
namespace Reflector.CodeModel.Assembly {
	/// <summary>
	/// A struct used only as a holder of constants and static lookups; no member reads instance
	/// state.
	/// </summary>
	internal struct TableType {
		public const int Module = 0;
		public const int TypeReference = 1;
		public const int TypeDeclaration = 2;
		public const int FieldDeclarationPointer = 3;
		public const int FieldDeclaration = 4;
		public const int MethodDeclarationPointer = 5;
		public const int MethodDeclaration = 6;
		public const int ParameterDeclarationPointer = 7;
		public const int ParameterDeclaration = 8;
		public const int InterfaceImplementation = 9;
		public const int MemberReference = 10;
		public const int Literal = 11;
		public const int CustomAttribute = 12;
		public const int MarshalAs = 13;
		public const int Permission = 14;
		public const int ClassLayout = 15;
		public const int FieldOffset = 16;
		public const int LocalVariableSignature = 17;
		public const int EventMap = 18;
		public const int EventDeclarationPointer = 19;
		public const int EventDeclaration = 20;
		public const int PropertyMap = 21;
		public const int PropertyDeclarationPointer = 22;
		public const int PropertyDeclaration = 23;
		public const int MethodSemantics = 24;
		public const int MethodImplementation = 25;
		public const int ModuleReference = 26;
		public const int TypeSpecification = 27;
		public const int DllImport = 28;
		public const int FieldInitialData = 29;
		public const int EncodingLog = 30;
		public const int EncodingMap = 31;
		public const int Assembly = 32;
		public const int AssemblyProcessor = 33;
		public const int AssemblyOperatingSystem = 34;
		public const int AssemblyReference = 35;
		public const int AssemblyReferenceProcessor = 36;
		public const int AssemblyReferenceOperatingSystem = 37;
		public const int File = 38;
		public const int ExportedType = 39;
		public const int Resource = 40;
		public const int NestedClass = 41;
		public const int GenericParameter = 42;
		public const int MethodSpecification = 43;
		public const int GenericParameterConstraint = 44;

		// The module reader names the tables as the metadata specification does.
		public const int TypeRef = TypeReference;
		public const int TypeDef = TypeDeclaration;
		public const int FieldPointer = FieldDeclarationPointer;
		public const int Field = FieldDeclaration;
		public const int MethodPointer = MethodDeclarationPointer;
		public const int Method = MethodDeclaration;
		public const int ParamPointer = ParameterDeclarationPointer;
		public const int Param = ParameterDeclaration;
		public const int InterfaceImpl = InterfaceImplementation;
		public const int MemberRef = MemberReference;
		public const int Constant = Literal;
		public const int FieldMarshal = MarshalAs;
		public const int DeclSecurity = Permission;
		public const int FieldLayout = FieldOffset;
		public const int StandAloneSig = LocalVariableSignature;
		public const int EventPointer = EventDeclarationPointer;
		public const int Event = EventDeclaration;
		public const int PropertyPointer = PropertyDeclarationPointer;
		public const int Property = PropertyDeclaration;
		public const int MethodImpl = MethodImplementation;
		public const int ModuleRef = ModuleReference;
		public const int TypeSpec = TypeSpecification;
		public const int ImplMap = DllImport;
		public const int FieldRVA = FieldInitialData;
		public const int EncLog = EncodingLog;
		public const int EncMap = EncodingMap;
		public const int AssemblyOS = AssemblyOperatingSystem;
		public const int AssemblyRef = AssemblyReference;
		public const int AssemblyRefProcessor = AssemblyReferenceProcessor;
		public const int AssemblyRefOS = AssemblyReferenceOperatingSystem;
		public const int ManifestResource = Resource;
		public const int GenericParam = GenericParameter;
		public const int MethodSpec = MethodSpecification;
		public const int GenericParamConstraint = GenericParameterConstraint;
		/// <summary>
		/// Coded token kinds start at 64, above the highest table number 44. GetCodedTokenList
		/// accepts only the thirteen values from here to TypeOrMethod.
		/// </summary>
		public const int TypeOrTypeReference = 64;
		public const int HasLiteral = 65;
		public const int CustomAttributeType = 66;
		public const int HasSemantic = 67;
		public const int ResolutionScope = 68;
		public const int HasFieldMarshal = 69;
		public const int HasDeclSecurity = 70;
		public const int MemberReferenceParent = 71;
		public const int MethodOrMethodReference = 72;
		public const int MemberForwarded = 73;
		public const int Implementation = 80;
		public const int HasCustomAttribute = 81;
		public const int TypeOrMethod = 82;
		/// <summary>
		/// These column kinds lie above the coded token kinds, and GetCodedTokenList rejects them
		/// with InvalidOperationException.
		/// </summary>
		public const int UInt16 = 97;
		public const int UInt32 = 99;
		public const int String = 101;
		public const int Blob = 102;
		public const int Guid = 103;
		public const int UserString = 112;

		/// <summary>
		/// Each array lists, as table numbers, the tables that one coded token kind can point into.
		/// GetCodedTokenList returns these arrays themselves, so changing an element changes it for
		/// every caller.
		/// </summary>
		private static int[] typeOrTypeReference = new int[] { 0x02/*TypeDefinition*/, 0x01/*TypeReference*/, 0x1B/*TypeSpecification*/ };
		private static int[] hasLiteral = new int[] { 0x04/*ParameterDefinition*/, 0x08/*FieldDefinition*/, 0x17/*PropertyDefinition*/ };
		private static int[] customAttributeType = new int[] { 0x01, 0x02, 0x06/*MethodDefinition*/, 0x0A/*MemberReference*/, 0x70 };
		private static int[] hasSemantic = new int[] { 0x14/*Event*/, 0x17/*PropertyDefinition*/ };
		private static int[] resolutionScope = new int[] { 0x00/*Module*/, 0x1A/*ModuleReference*/, 0x23/*AssemblyReference*/, 0x01/*TypeReference*/ };
		private static int[] hasFieldMarshal = new int[] { 0x04/*ParameterDefinition*/, 0x08/*FieldDefinition*/ };
		private static int[] hasDeclSecurity = new int[] { 0x02/*TypeDefinition*/, 0x06/*MethodDefinition*/, 0x20/*Assembly*/ };
		private static int[] memberReferenceParent = new int[] { 0x02/*TypeDefinition*/, 0x01/*TypeReference*/, 0x1A/*ModuleReference*/, 0x06/*MethodDefinition*/, 0x1B/*TypeSpecification*/ };
		private static int[] methodOrMethodReference = new int[] { 0x06/*MethodDefinition*/, 0x0A/*MemberReference*/ };
		private static int[] memberForwarded = new int[] { 0x04/*ParameterDefinition*/, 0x06/*MethodDefinition*/ };
		private static int[] implementation = new int[] { 0x26/*File*/, 0x23/*AssemblyReference*/, 0x27/*ExportedType*/ };
		/// <summary>
		/// The longest list has twenty entries, and GetCodedTokenBits(20) turns it into 5 bits.
		/// </summary>
		private static int[] hasCustomAttribute = new int[] {
			0x06/*MethodDefinition*/, 0x04/*ParameterDefinition*/, 0x01/*TypeReference*/, 0x02/*TypeDefinition*/, 0x08/*FieldDefinition*/, 0x09/*InterfaceImplementation*/,
			0x0A/*MemberReference*/,  0x00/*Module*/, 0x0E/*Permission*/, 0x17/*PropertyDefinition*/, 0x14/*Event*/, 0x11/*LocalVariableSignature*/, 0x1A/*ModuleReference*/,
			0x1B/*TypeSpecification*/, 0x20/*Assembly*/, 0x23/*AssemblyReference*/, 0x26/*File*/, 0x27/*ExportedType*/, 0x28/*Resource*/, 0x2A/*GenericParameter*/
		};
		private static int[] typeOrMethod = new int[] { 0x02/*TypeDefinition*/, 0x06/*MethodDefinition*/ };

		/// <summary>
		/// Indexed by the number of candidate tables n, each entry is the fewest bits that tell n
		/// values apart: the ceiling of log2 n for n of 2 and above, while n = 1 gives 1 and n = 0
		/// gives 0. The 33 entries cover n from 0 to 32; for example, n = 5 falls in the 5:8 group
		/// and gives 3 bits.
		/// </summary>
		private static int[] codedTokenBits = new int[] {
			0, // 0
			1, // 1
			1, // 2
			2, // 3:4
			2, // 3:4
			3, // 5:8
			3, // 5:8
			3, // 5:8
			3, // 5:8
			4, // 9:16
			4, // 9:16
			4, // 9:16
			4, // 9:16
			4, // 9:16
			4, // 9:16
			4, // 9:16
			4, // 9:16
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5, // 17:32
			5  // 17:32
		};

		/// <summary>
		/// Maps a coded token kind to its shared candidate list with a plain switch; any other
		/// value, table numbers included, throws. The message prints the value as two hex digits,
		/// so the undefined kind 74 reads as Invalid coded token type '4A'.
		/// </summary>
		public static int[] GetCodedTokenList(int codedTokenType) {
			switch (codedTokenType) {
				case TableType.TypeOrTypeReference: return typeOrTypeReference;
				case TableType.HasLiteral: return hasLiteral;
				case TableType.CustomAttributeType: return customAttributeType;
				case TableType.HasSemantic: return hasSemantic;
				case TableType.ResolutionScope: return resolutionScope;
				case TableType.HasFieldMarshal: return hasFieldMarshal;
				case TableType.HasDeclSecurity: return hasDeclSecurity;
				case TableType.MemberReferenceParent: return memberReferenceParent;
				case TableType.MethodOrMethodReference: return methodOrMethodReference;
				case TableType.MemberForwarded: return memberForwarded;
				case TableType.Implementation: return implementation;
				case TableType.HasCustomAttribute: return hasCustomAttribute;
				case TableType.TypeOrMethod: return typeOrMethod;
				default: throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid coded token type '{0}'.", codedTokenType.ToString("X2", System.Globalization.CultureInfo.InvariantCulture)));
			}
		}

		/// <summary>
		/// Indexes the table with no range check, so length must be 0 to 32; any other value makes
		/// the array access throw IndexOutOfRangeException. For the three-entry TypeOrTypeReference
		/// list, GetCodedTokenBits(3) returns 2.
		/// </summary>
		public static int GetCodedTokenBits(int length) {
			return codedTokenBits[length];
		}
	}
}
