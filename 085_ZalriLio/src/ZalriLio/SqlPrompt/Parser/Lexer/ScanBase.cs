using System;

namespace ZalriLio.SqlPrompt.Parser.Lexer{
    public abstract class ScanBase{
        public abstract int yylex();
    }

    public abstract class ScanBuff{
        public const int EOF = -1;

        //! Returned by Read() and Peek() if the byte at the current read position 
        //! would not be a proper UTF-8 encoded Unicode code point.
        public const int UnicodeReplacementChar = 0xfffd;

        public abstract int Pos{ get; set; }
        public abstract int Read();
        public abstract int Peek();
        public abstract int ReadPos{ get; }
        public abstract String GetString(int b, int e);
    }
}
