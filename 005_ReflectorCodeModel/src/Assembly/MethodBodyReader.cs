/*
 * Parses a method body header from a byte reader plus separately supplied flags. It reads the max
 * stack, code size and local signature token, then copies out the instruction bytes. When flag 0x8
 * is set it also copies out the exception sections that follow. MethodBody reads the results
 * through this class's properties.
 */
namespace Reflector.CodeModel.Assembly
{
    internal class MethodBodyReader
    {
        private byte[] code;
        private byte[] exceptionClauses;
        private int localVariableSignatureToken;
        private ushort maxStack;

        public MethodBodyReader(ByteArrayReader reader, int flags)
        {
            this.maxStack = reader.ReadUInt16();
            int codeSize = reader.ReadInt32();
            this.localVariableSignatureToken = reader.ReadInt32();
            // Flag 0x10 clears the token's high byte, which makes InitializeLocalVariables report
            // true. Without the flag, a nonzero high byte in the stored token makes that property
            // false.
            if ((flags & 0x10) != 0)
            {
                this.localVariableSignatureToken &= 0xffffff;
            }
            // A code size past the end leaves Code and ExceptionClauses null and zeroes both max
            // stack and the token.
            if (reader.Position + codeSize > reader.Length)
            {
                this.maxStack = 0;
                this.localVariableSignatureToken = 0;
            }
            else
            {
                this.code = reader.ReadBytes(codeSize);
                if ((flags & 8) != 0)
                {
                    // Aligns to the next four-byte boundary: position 13 advances by 3 to 16, and
                    // 16 stays where it is.
                    reader.Position += (4 - (reader.Position & 3)) & 3;
                    int position = reader.Position;
                    int totalSize = 0;
                    byte sectionKind;
                    // A first pass walks the section headers only to total their length. Each
                    // section adds its size plus the 4 header bytes read or skipped.
                    do
                    {
                        sectionKind = reader.ReadByte();
                        int count = 0;
                        if ((sectionKind & 0x40) == 0)
                        {
                            count = reader.ReadByte();
                            reader.SkipBytes(2 + count);
                        }
                        else
                        {
                            byte[] buffer = reader.ReadBytes(3);
                            count = (buffer[2] << 16) | (buffer[1] << 8) | buffer[0];
                            reader.SkipBytes(count);
                        }
                        totalSize += count + 4;
                    }
                    while ((sectionKind & 0x80) != 0);
                    // Rewinds so all sections, headers included, are copied as one array for
                    // ExceptionHandlers to parse.
                    reader.Position = position;
                    this.exceptionClauses = reader.ReadBytes(totalSize);
                }
            }
        }

        public byte[] Code
        {
            get
            {
                return this.code;
            }
        }

        public byte[] ExceptionClauses
        {
            get
            {
                return this.exceptionClauses;
            }
        }

        public bool InitializeLocalVariables
        {
            get
            {
                return ((this.localVariableSignatureToken & 0xff000000L) == 0L);
            }
        }

        /// <summary>
        /// Only the low 24 bits are returned, so the high byte tested by InitializeLocalVariables
        /// is never part of the token.
        /// </summary>
        public int LocalVariableSignatureToken
        {
            get
            {
                return (this.localVariableSignatureToken & 0xffffff);
            }
        }

        public ushort MaxStack
        {
            get
            {
                return this.maxStack;
            }
        }
    }
}
