/*
 * Parses the rest of a large method header at the reader's position: the maximum stack depth, the
 * code size and the local signature token. It then copies the code and, when flagged, the
 * exception sections after it into separate arrays for MethodBody to decode.
 */
namespace Reflector.CodeModel.Assembly
{
    internal class MethodBodyReader
    {
        private int localVariableSignatureToken;
        private ushort maxStack;
        private byte[] code;
        private byte[] exceptionClauses;

        public MethodBodyReader(ByteArrayReader reader, int flags)
        {
            this.maxStack = reader.ReadUInt16();
            int length = reader.ReadInt32();
            this.localVariableSignatureToken = reader.ReadInt32();
            // Bit 0x10 clears the token's high byte, which InitializeLocalVariables reads as true;
            // without the bit, the high byte is kept and reads as false unless it is zero.
            if ((flags & 0x10) != 0)
            {
                this.localVariableSignatureToken &= 0xffffff;
            }
            // Code running past the buffer leaves Code and ExceptionClauses null and zeroes the
            // stack depth and token.
            if ((reader.Position + length) > reader.Length)
            {
                this.maxStack = 0;
                this.localVariableSignatureToken = 0;
            }
            else
            {
                this.code = reader.ReadBytes(length);
                if ((flags & 8) != 0)
                {
                    // Aligns to 4 bytes: position 13 moves to 16, and 16 stays.
                    reader.Position += (4 - (reader.Position & 3)) & 3;
                    int position = reader.Position;
                    int num4 = 0;
                    byte num;
                    do
                    {
                        int num3 = 0;
                        num = reader.ReadByte();
                        if ((num & 0x40) == 0)
                        {
                            num3 = reader.ReadByte();
                            reader.SkipBytes(2 + num3);
                        }
                        else
                        {
                            byte[] buffer = reader.ReadBytes(3);
                            num3 = (buffer[2] << 16) | (buffer[1] << 8);
                            num3 |= buffer[0];
                            reader.SkipBytes(num3);
                        }
                        // Each section adds its size field plus 4 to the copy length: one small
                        // section of size 28 gives 32 bytes.
                        num4 = (num4 + num3) + 4;
                    }
                    while ((num & 0x80) != 0);
                    // Rewinds so that all sections are copied as one array.
                    reader.Position = position;
                    this.exceptionClauses = reader.ReadBytes(num4);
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
                return ((this.localVariableSignatureToken & 0xff000000) == 0);
            }
        }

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
