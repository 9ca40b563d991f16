/*
 * Splits T-SQL text read from a TextReader into LexerToken values, each carrying a token type
 * code, the byte offset in the underlying stream where the token starts, and its text. Characters
 * pass from a 4096-char buffer into a three-character window (m_Current, m_LA1, m_LA2) that
 * MoveNext shifts by one, counting encoded bytes as it goes. nextToken skips whitespace and
 * comments, records the start offset, and hands off to a Match method chosen by the current
 * character. Words are checked against a static keyword table keyed by a case-insensitive hash.
 * SeekToPosition restarts lexing at a byte offset when the reader is a StreamReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using antlr;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    internal class InsertLexer : IDisposable
    {
        /// <summary>
        /// Token type codes placed in LexerToken. Keyword codes are written as plain numbers in the
        /// static constructor; the keyword "percent" is registered with 801, the same code as the
        /// '%' token.
        /// </summary>
        private const int EOF = 1;
        private const int GO = 721;
        private const int SEMI = 722;
        private const int INT = 725;
        private const int COMMA = 732;
        private const int OPENPAREN = 738;
        private const int CLOSEPAREN = 739;
        private const int VARS_BOUND = 741;
        private const int EQUALS = 756;
        private const int ODBC_ESCAPE = 757;
        private const int COLON = 758;
        private const int PERCENT = 801;
        private const int HEXNUM = 804;
        private const int NUM_FLOAT = 976;
        private const int DOT = 978;
        private const int MINUS = 1014;
        private const int COLONCOLON = 1054;
        private const int STAR = 1163;
        private const int LESS = 1173;
        private const int GREATER = 1174;
        private const int BANGEQ = 1176;
        private const int LJOIN_OP = 1177;
        private const int RJOIN_OP = 1178;
        private const int PLUS = 1179;
        private const int SLASH = 1180;
        private const int BITAND = 1181;
        private const int BITOR = 1182;
        private const int BITXOR = 1183;
        private const int BITNOT = 1184;
        private const int MONEYNUM = 1218;
        private const int ID = 1220;
        private const int STRING_ASCII = 1290;
        private const int STRING = 1291;

        public bool AnsiNulls { get; set; }
        /// <summary>
        /// Read only by MatchDoubleQuoteIdentifier, so it must be set before a double-quoted token
        /// is lexed to take effect for it.
        /// </summary>
        public bool QuotedIdentifiers { get; set; }
        /// <summary>
        /// Keyword table keyed by the case-folded hash that AddLiteral and MatchIdentifier compute
        /// in the same way. A hash maps to at most one literal, so MatchIdentifier must still
        /// compare the text.
        /// </summary>
        public static readonly Dictionary<int, StringLiteral> s_Literals;

        /// <summary>
        /// Raw character buffer refilled in place by MoveNext; the lookahead characters are copied
        /// out into fields, so a refill never loses them.
        /// </summary>
        private readonly char[] m_Input = new char[4096];
        /// <summary>
        /// Used only to count how many bytes each character takes, which keeps token offsets in
        /// stream bytes rather than characters.
        /// </summary>
        private readonly Encoding m_Encoding;
        private readonly TextReader m_TextReader;
        private readonly string m_FileName;
        /// <summary>
        /// Scratch array passed to GetByteCount, holding either one character or a surrogate pair.
        /// </summary>
        private readonly char[] m_LengthBuffer = new char[2];

        /// <summary>
        /// Index in m_Input of the character that will next become m_LA2.
        /// </summary>
        private int m_InputPos;
        private int m_InputLength;
        /// <summary>
        /// How many lookahead characters still need to drain once the stream is exhausted: the
        /// smaller of 2 and the first block's length, fixed in Initialize.
        /// </summary>
        private int m_InputTerminateLength;
        /// <summary>
        /// Byte offset of the first character of the token being built; MakeToken stamps it into
        /// each token.
        /// </summary>
        private int m_TokenStart;
        /// <summary>
        /// m_CurrentOffset is the byte offset of m_Current; m_NextOffset is where the character
        /// after it begins.
        /// </summary>
        private int m_CurrentOffset, m_NextOffset;
        private bool m_EOF;

        /// <summary>
        /// Sliding window: the character being examined and the two after it. Match methods decide
        /// what to consume by peeking at m_LA1 and m_LA2 before calling MoveNext.
        /// </summary>
        private char m_Current, m_LA1, m_LA2;
        /// <summary>
        /// Shared by every Match method, each of which clears it first, so it holds only the token
        /// currently being built.
        /// </summary>
        private readonly StringBuilder m_StringBuilder = new StringBuilder(1000);

        /// <summary>
        /// Builds the keyword table once for the type. Only "go" uses a named constant, because
        /// MatchIdentifier treats it specially.
        /// </summary>
        static InsertLexer()
        {
            s_Literals = new Dictionary<int, StringLiteral>();

            AddLiteral("tcp", 971); AddLiteral("references", 1082); AddLiteral("shutdown", 1087); AddLiteral("catch", 1224);
            AddLiteral("session_user", 1215); AddLiteral("containstable", 1297); AddLiteral("binding", 948); AddLiteral("constraint", 1148);
            AddLiteral("goto", 1316); AddLiteral("serializable", 1274); AddLiteral("change_tracking_context", 1003); AddLiteral("scheme", 984);
            AddLiteral("initiator", 879); AddLiteral("set", 905); AddLiteral("resume", 1104); AddLiteral("for", 727);
            AddLiteral("trigger", 857); AddLiteral("secret", 956); AddLiteral("unique", 781); AddLiteral("start", 817);
            AddLiteral("between", 1170); AddLiteral("force", 1024); AddLiteral("when", 1203); AddLiteral("name", 731);
            AddLiteral("default", 751); AddLiteral("current_timestamp", 1213); AddLiteral("schemabinding", 746); AddLiteral("schema", 796);
            AddLiteral("readpast", 1265); AddLiteral("setuser", 1035); AddLiteral("full", 1109); AddLiteral("current_user", 1214);
            AddLiteral("column_set", 1227); AddLiteral("decryption", 943); AddLiteral("control", 1077); AddLiteral("cursor", 753);
            AddLiteral("rowguidcol", 1151); AddLiteral("application", 979); AddLiteral("cascade", 1098); AddLiteral("errlvl", 1325);
            AddLiteral("proc", 724); AddLiteral("timeout", 1037); AddLiteral("rebuild", 1101); AddLiteral("merge", 1128);
            AddLiteral("ignore_triggers", 1245); AddLiteral("cross", 1292); AddLiteral("anonymous", 950); AddLiteral("pool", 945);
            AddLiteral("max_queue_readers", 887); AddLiteral("xml", 763); AddLiteral("receive", 759); AddLiteral("identity", 955);
            AddLiteral("reorganize", 1105); AddLiteral("work", 1040); AddLiteral("writetext", 1046); AddLiteral("add", 814);
            AddLiteral("aggregate", 985); AddLiteral("option", 863); AddLiteral("except", 1160); AddLiteral("collate", 767);
            AddLiteral("assembly", 939); AddLiteral("read", 1307); AddLiteral("case", 1201); AddLiteral("is", 1167);
            AddLiteral("spatial", 794); AddLiteral("counter", 1007); AddLiteral("executable", 936); AddLiteral("without", 960);
            AddLiteral("tablesample", 1277); AddLiteral("order", 1048); AddLiteral("dump", 1033); AddLiteral("resources", 1072);
            AddLiteral("alter", 762); AddLiteral("ownership", 1091); AddLiteral("repeatableread", 1270); AddLiteral("signature", 1008);
            AddLiteral("default_schema", 961); AddLiteral("sent", 878); AddLiteral("escape", 1169); AddLiteral("output", 1260);
            AddLiteral("algorithm", 775); AddLiteral("end", 744); AddLiteral("updatetext", 1094); AddLiteral("in", 987);
            AddLiteral("column", 894); AddLiteral("connect", 1076); AddLiteral("provider", 982); AddLiteral("foreign", 1306);
            AddLiteral("try", 1282); AddLiteral("precision", 1212); AddLiteral("deallocate", 1314); AddLiteral("from", 813);
            AddLiteral("then", 1204); AddLiteral("language", 994); AddLiteral("open", 1312); AddLiteral("impersonate", 1080);
            AddLiteral("break", 997); AddLiteral("keepidentity", 1248); AddLiteral("top", 1009); AddLiteral("keepdefaults", 1247);
            AddLiteral("include", 786); AddLiteral("having", 1299); AddLiteral("continue", 996); AddLiteral("system_user", 1216);
            AddLiteral("timer", 1281); AddLiteral("by", 776); AddLiteral("if", 859); AddLiteral("select", 1084);
            AddLiteral("or", 761); AddLiteral("into", 1010); AddLiteral("activation", 884); AddLiteral("connection", 1063);
            AddLiteral("enable", 999); AddLiteral("soap", 972); AddLiteral("login", 957); AddLiteral("definition", 1095);
            AddLiteral("commit", 1041); AddLiteral("privileges", 1058); AddLiteral("tablock", 1278); AddLiteral("null", 748);
            AddLiteral("join", 901); AddLiteral("browse", 1302); AddLiteral("distinct", 1162); AddLiteral("coalesce", 1207);
            AddLiteral("clustered", 782); AddLiteral("credential", 954); AddLiteral("on", 749); AddLiteral("dataspace", 1065);
            AddLiteral("execute", 734); AddLiteral("well_formed_xml", 874); AddLiteral("freetext", 1172); AddLiteral("authenticate", 1075);
            AddLiteral("send", 1013); AddLiteral("contract", 877); AddLiteral("freetexttable", 1298); AddLiteral("workload", 946);
            AddLiteral("take", 1090); AddLiteral("update", 826); AddLiteral("right", 953); AddLiteral("revert", 1002);
            AddLiteral("synonym", 864); AddLiteral("subscribe", 1088); AddLiteral("governor", 1143); AddLiteral("administer", 1056);
            AddLiteral("nullif", 1200); AddLiteral("values", 898); AddLiteral("remote", 947); AddLiteral("views", 1288);
            AddLiteral("readuncommitted", 1266); AddLiteral("stop", 1110); AddLiteral("of", 773); AddLiteral("begin_dialog", 942);
            AddLiteral("where", 787); AddLiteral("rowlock", 1273); AddLiteral("use", 1304); AddLiteral("double", 1211);
            AddLiteral("print", 1081); AddLiteral("not", 755); AddLiteral("server", 777); AddLiteral("dialog", 1232);
            AddLiteral("message", 870); AddLiteral("error", 1017); AddLiteral("current_date", 1323); AddLiteral("check", 862);
            AddLiteral("related_conversation", 1268); AddLiteral("object", 1108); AddLiteral("current_time", 1324); AddLiteral("percent", 801);
            AddLiteral("statistics", 798); AddLiteral("asc", 1049); AddLiteral("reconfigure", 1034); AddLiteral("replication", 728);
            AddLiteral("version", 1287); AddLiteral("max", 1250); AddLiteral("noexpand", 1254); AddLiteral("notification", 866);
            AddLiteral("returns", 736); AddLiteral("procedure_name", 886); AddLiteral("load", 1032); AddLiteral("rule", 752);
            AddLiteral("rowcount", 1310); AddLiteral("restrict", 1327); AddLiteral("tran", 1022); AddLiteral("while", 1315);
            AddLiteral("function", 735); AddLiteral("pivot", 1164); AddLiteral("page", 843); AddLiteral("delete", 828);
            AddLiteral("waitfor", 1036); AddLiteral("nowait", 1255); AddLiteral("index", 785); AddLiteral("paglock", 1261);
            AddLiteral("like", 1168); AddLiteral("showplan", 1086); AddLiteral("all", 858); AddLiteral("owner", 889);
            AddLiteral("nonclustered", 783); AddLiteral("identitycol", 1165); AddLiteral("related_conversation_group", 1269); AddLiteral("collection", 876);
            AddLiteral("opendatasource", 1219); AddLiteral("exit", 1326); AddLiteral("file", 937); AddLiteral("caller", 1223);
            AddLiteral("filestream", 779); AddLiteral("fan_in", 868); AddLiteral("holdlock", 1045); AddLiteral("inner", 1294);
            AddLiteral("plan", 1303); AddLiteral("checkpoint", 1001); AddLiteral("transaction", 1023); AddLiteral("tablockx", 1279);
            AddLiteral("target", 880); AddLiteral("row", 842); AddLiteral("queue", 867); AddLiteral("close", 1313);
            AddLiteral("rollback", 1039); AddLiteral("key", 774); AddLiteral("restore", 1020); AddLiteral("settings", 1073);
            AddLiteral("xmlnamespaces", 964); AddLiteral("contains", 1171); AddLiteral("audit", 1060); AddLiteral("route", 935);
            AddLiteral("external", 730); AddLiteral("webmethod", 977); AddLiteral("database_mirroring", 975); AddLiteral("fastfirstrow", 1236);
            AddLiteral("disable", 1000); AddLiteral("nolock", 1253); AddLiteral("endpoint", 969); AddLiteral("save", 1038);
            AddLiteral("desc", 1050); AddLiteral("some", 1175); AddLiteral("at", 1185); AddLiteral("drop", 815);
            AddLiteral("as", 729); AddLiteral("sparse", 1149); AddLiteral("declare", 1305); AddLiteral("return", 737);
            AddLiteral("symmetric", 983); AddLiteral("fulltext", 766); AddLiteral("intersect", 1161); AddLiteral("off", 772);
            AddLiteral("role", 980); AddLiteral("insert", 825); AddLiteral("linked", 1064); AddLiteral("change", 1096);
            AddLiteral("partitions", 845); AddLiteral("revoke", 1083); AddLiteral("range", 951); AddLiteral("called", 750);
            AddLiteral("openquery", 1317); AddLiteral("table", 740); AddLiteral("tracking", 1097); AddLiteral("begin", 742);
            AddLiteral("service_broker", 974); AddLiteral("raiserror", 1052); AddLiteral("using", 795); AddLiteral("xlock", 1289);
            AddLiteral("current", 1129); AddLiteral("authorization", 797); AddLiteral("unsafe", 1092); AddLiteral("with", 726);
            AddLiteral("convert", 1208); AddLiteral("exists", 1099); AddLiteral("valid_xml", 875); AddLiteral("to", 854);
            AddLiteral("dbcc", 1043); AddLiteral("nocheck", 1147); AddLiteral("left", 952); AddLiteral("disk", 1233);
            AddLiteral("change_tracking", 991); AddLiteral("stoplist", 989); AddLiteral("system", 990); AddLiteral("user", 949);
            AddLiteral("truncate", 1051); AddLiteral("remove", 904); AddLiteral("ignore_constraints", 1244); AddLiteral("procedure", 723);
            AddLiteral("any", 881); AddLiteral("validation", 872); AddLiteral("outer", 1293); AddLiteral("http", 970);
            AddLiteral("regenerate", 1127); AddLiteral("tsql", 973); AddLiteral("grant", 1053); AddLiteral("backup", 1025);
            AddLiteral("retention", 883); AddLiteral("forceseek", 1238); AddLiteral("compute", 1301); AddLiteral("status", 882);
            AddLiteral("empty", 873); AddLiteral("readtext", 1044); AddLiteral("readcommitted", 1263); AddLiteral("primary", 764);
            AddLiteral("readcommittedlock", 1264); AddLiteral("apply", 1222); AddLiteral("group", 891); AddLiteral("out", 1259);
            AddLiteral("updlock", 1286); AddLiteral("offsets", 1308); AddLiteral("password", 940); AddLiteral("lifetime", 1249);
            AddLiteral("openrowset", 1318); AddLiteral("changes", 1225); AddLiteral("asymmetric", 959); AddLiteral("certificate", 778);
            AddLiteral("session", 981); AddLiteral("fetch", 1300); AddLiteral("data_compression", 788); AddLiteral("kill", 1015);
            AddLiteral("active", 941); AddLiteral("pause", 1102); AddLiteral("private", 938); AddLiteral("openxml", 1296);
            AddLiteral("partition", 765); AddLiteral("unknown", 1285); AddLiteral("description", 1018); AddLiteral("mirror", 1026);
            AddLiteral("conversation", 1012); AddLiteral("public", 1055); AddLiteral("trace", 1074); AddLiteral("create", 760);
            AddLiteral("cleanup", 1019); AddLiteral("distributed", 1322); AddLiteral("event", 865); AddLiteral("identity_insert", 1309);
            AddLiteral("none", 770); AddLiteral("ddl", 1059); AddLiteral("unpivot", 1295); AddLiteral("fillfactor", 791);
            AddLiteral("log", 1021); AddLiteral("varying", 754); AddLiteral("union", 1159); AddLiteral("resource", 944);
            AddLiteral("catalog", 986); AddLiteral("lineno", 998); AddLiteral("service", 869); AddLiteral("windows", 958);
            AddLiteral("master", 895); AddLiteral("type", 871); AddLiteral("action", 1158); AddLiteral("database", 768);
            AddLiteral("deny", 1078); AddLiteral("exec", 733); AddLiteral("bulk", 1047); AddLiteral("tsequal", 1283);
            AddLiteral("textsize", 1311); AddLiteral("else", 1202); AddLiteral("cast", 1205); AddLiteral("view", 861);
            AddLiteral("and", 860); AddLiteral("over", 1196); AddLiteral("encryption", 745); AddLiteral("national", 1210);
            AddLiteral("go", GO);
        }

        /// <summary>
        /// The starting byte offset is taken from the StreamReader's base stream position, so
        /// offsets stay relative to the stream start even when the reader has already been
        /// advanced; any other TextReader starts counting at 0.
        /// </summary>
        public InsertLexer(TextReader textReader, Encoding encoding, string sourceFileName = null)
        {
            m_TextReader = textReader;
            m_Encoding = encoding;
            m_FileName = sourceFileName;
            
            var streamReader = m_TextReader as StreamReader;
            var byteOffset = streamReader == null ? 0 : (int)streamReader.BaseStream.Position;

            Initialize(byteOffset);
        }

        /// <summary>
        /// Primes the window so that the first MoveNext makes the first character current. The
        /// offsets are chosen so that character gets byteOffset as its offset. Also used by
        /// SeekToPosition to restart after a seek.
        /// </summary>
        private void Initialize(int byteOffset)
        {
            // ReadBlock fills as much of the buffer as it can, so a short count here means the
            // stream is shorter than the buffer.
            m_InputLength = m_TextReader.ReadBlock(m_Input, 0, m_Input.Length);
            m_EOF = m_InputLength <= 0;
            // Example: a first block of 4096 chars gives 2, a one-char input gives 1, and an empty
            // input gives 0, which together with m_EOF makes the first nextToken return EOF.
            m_InputTerminateLength = m_InputLength > 2 ? 2 : m_InputLength;
            // No character is current yet; m_CurrentOffset of -1 marks that until MoveNext runs.
            m_Current = '\0';
            m_LA1 = m_Input[0];
            m_LA2 = m_Input[1];
            // Position 1 is the slot already loaded into m_LA2, so MoveNext's increment reads
            // index 2 next.
            m_InputPos = 1;
            m_CurrentOffset = -1;
            m_NextOffset = byteOffset;
        }

        /// <summary>
        /// Advances the window by one character, refilling the buffer when it is used up, and
        /// updates the byte offsets for the new m_Current. Every Match and Skip method consumes
        /// input only through this method.
        /// </summary>
        private void MoveNext()
        {
            ++m_InputPos;
            // The buffer is spent. If the last read returned data, read again; otherwise the
            // stream has ended and the pending lookahead chars are drained.
            if (m_InputPos >= m_InputLength)
            {
                if (m_InputLength > 0)
                {
                    m_InputLength = m_TextReader.Read(m_Input, 0, m_Input.Length);
                    m_InputPos = 0;

                    // At end of stream the first three slots are zeroed so that the remaining
                    // shifts pull '\0' into the lookahead.
                    if (m_InputLength <= 0)
                    {
                        m_Input[0] = m_Input[1] = m_Input[2] = '\0';
                    }
                }
                else if (m_InputPos >= m_InputTerminateLength)
                {
                    // Trace for input "ab": the refill returns 0 and 'a' becomes current, the next
                    // call makes 'b' current, and the third reaches m_InputTerminateLength and
                    // sets m_EOF. m_InputPos is clamped so that later calls keep reading a zeroed
                    // slot.
                    m_EOF = true;
                    m_InputPos = m_InputTerminateLength;
                }
            }

            m_Current = m_LA1;
            m_LA1 = m_LA2;
            m_LA2 = m_Input[m_InputPos];

            // A low surrogate gets no offset of its own, because its bytes were already counted
            // together with the high surrogate before it.
            if (!char.IsLowSurrogate(m_Current))
            {
                if (char.IsHighSurrogate(m_Current))
                {
                    // A surrogate pair is measured as one unit, since encodings such as UTF-8 size
                    // the pair jointly (4 bytes) and not as two separate chars.
                    m_CurrentOffset = m_NextOffset;
                    m_LengthBuffer[0] = m_Current;
                    m_LengthBuffer[1] = m_LA1;
                    m_NextOffset += m_Encoding.GetByteCount(m_LengthBuffer, 0, 2);
                }
                else
                {
                    // Example in UTF-8 starting at 0: in "Aé1", 'A' is at 0, 'é' at 1 (2 bytes)
                    // and '1' at 3.
                    m_CurrentOffset = m_NextOffset;
                    m_LengthBuffer[0] = m_Current;
                    m_NextOffset += m_Encoding.GetByteCount(m_LengthBuffer, 0, 1);
                }
            }
        }

        /// <summary>
        /// Returns the next token, or an EOF token with empty text once input is exhausted.
        /// Comments are skipped by looping back, and any character that cannot start a token raises
        /// NoViableAltForCharException with line and column 0.
        /// </summary>
        public LexerToken nextToken()
        {
            while (true)
            {
                MoveNext();

                if (m_EOF) { return MakeToken(EOF, ""); }
                // Control characters and the space are skipped; other Unicode whitespace falls
                // through to the switch.
                if (m_Current <= 31 || m_Current == 32) continue;

                // Captured before the switch, so even multi-character tokens report the offset of
                // their first character.
                m_TokenStart = m_CurrentOffset;
            
                switch (m_Current)
                {
                    // N followed by a quote starts a Unicode string such as N'abc'; otherwise N
                    // begins an ordinary word.
                    case 'n':
                    case 'N':
                    {
                        if (m_LA1 == '\'') { return MatchUnicodeStringLiteral(); }
                        return MatchIdentifier();
                    }
                    // A lone '!' also gets the BANGEQ type, with text "!".
                    case '!': if (m_LA1 == '=') { MoveNext(); return MakeToken(BANGEQ, "!="); } return MakeToken(BANGEQ, "!");
                    case '*':
                    {
                        // '*=' and '=*' become the old-style outer-join operator tokens; '*' and
                        // '=' alone stay STAR and EQUALS.
                        if (m_LA1 == '=') { MoveNext(); return MakeToken(LJOIN_OP, "*="); }
                        return MakeToken(STAR, "*");
                    }
                    case '%':
                    {
                        return MakeToken(PERCENT, "%");
                    }
                    case '&':
                    {
                        return MakeToken(BITAND, "&");
                    }
                    case '(':
                    {
                        return MakeToken(OPENPAREN, "(");
                    }
                    case ')':
                    {
                        return MakeToken(CLOSEPAREN, ")");
                    }
                    case '=':
                    {
                        if (m_LA1 == '*') { MoveNext(); return MakeToken(RJOIN_OP, "=*"); }
                        return MakeToken(EQUALS, "=");
                    }
                    case '+':
                    {
                        return MakeToken(PLUS, "+");
                    }
                    case ',':
                    {
                        return MakeToken(COMMA, ",");
                    }
                    case '-':
                    {
                        // Both comment forms are consumed and the loop continues, so a comment
                        // never produces a token and the following token gets its own start
                        // offset.
                        if (m_LA1 == '-') { this.SkipSingleLineComment(); continue; }
                        return MakeToken(MINUS, "-");
                    }
                    case '/':
                    {
                        if (m_LA1 == '*') { this.SkipMultiLineComment(); continue; }
                        return MakeToken(SLASH, "/");
                    }
                    case ';':
                    {
                        return MakeToken(SEMI, ";");
                    }
                    case '<':
                    {
                        return MakeToken(LESS, "<");
                    }
                    case '>':
                    {
                        return MakeToken(GREATER, ">");
                    }
                    // '@' starts a variable name, and '@@' names are included because
                    // MatchVariable accepts '@' inside the name.
                    case '@':
                    {
                        return MatchVariable();
                    }
                    case '[':
                    {
                        return MatchEscapedIdentifier();
                    }
                    case '^':
                    {
                        return MakeToken(BITXOR, "^");
                    }
                    case '{':
                    {
                        return MatchODBCFunction();
                    }
                    case '|':
                    {
                        return MakeToken(BITOR, "|");
                    }
                    case '~':
                    {
                        return MakeToken(BITNOT, "~");
                    }
                    case ':':
                    {
                        if (m_LA1 == ':') { MoveNext(); return MakeToken(COLONCOLON, "::"); }
                        return MakeToken(COLON, ":");
                    }
                    case '\'':
                    {
                        return MatchASCIIStringLiteral();
                    }
                    case '"':
                    {
                        return MatchDoubleQuoteIdentifier();
                    }
                    // A leading '.' goes to MatchNumber too, which returns DOT when no digit
                    // follows.
                    case '.':
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    {
                        return MatchNumber();
                    }
                    default:
                    {
                        // '\\', '$' and the listed code points start a money literal. Because this
                        // test runs first, '$' and those code points never start an identifier,
                        // and a '$' not followed by a number raises an exception in MatchMoney.
                        if (m_Current == '\\' || m_Current == '$' || (m_Current >= 162 && m_Current <= 165) || m_Current == 2546 || m_Current == 2547 || m_Current == 3647 || m_Current == 6107 || (m_Current >= 8352 && m_Current <= 8369) || m_Current == 65020 || m_Current == 65129 || m_Current == 65284 || m_Current == 65504 || m_Current == 65505 || m_Current == 65509 || m_Current == 65510) { return MatchMoney(); }
                        // Accepts ASCII letters, '_', '#' and characters from 128 to 65534 as the
                        // start of a word.
                        if ((m_Current >= 'a' && m_Current <= 'z') || (m_Current >= 'A' && m_Current <= 'Z') || m_Current == '_' || m_Current == '#' || m_Current == '$' || (m_Current >= 128 && m_Current <= 65534)) { return MatchIdentifier(); }
                    }
                        break;
                }

                throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0);
            }
        }

        /// <summary>
        /// Handles hex (0x...), floats (digits with '.', or an exponent) and plain integers. A sign
        /// is never part of the number; '-' is lexed as a separate MINUS token.
        /// </summary>
        private LexerToken MatchNumber()
        {
            m_StringBuilder.Length = 0;

            if (m_Current == '0')
            {
                // Example: 0x1F followed by a backslash, CR, LF and A0 gives HEXNUM "0x1FA0",
                // because the backslash and newline are dropped as a line continuation. "0x" with
                // no digits still yields HEXNUM "0x".
                if (m_LA1 == 'X' || m_LA1 == 'x')
                {
                    m_StringBuilder.Append(m_Current);
                    MoveNext();
                    m_StringBuilder.Append(m_Current);

                    while (true)
                    {
                        if (m_LA1 == '\\')
                        {
                            // Two moves make the character after the backslash current;
                            // SkipNewLine then requires it to be a line break and consumes a CRLF
                            // pair whole.
                            MoveNext();
                            MoveNext();
                            SkipNewLine();
                        }
                        else if (m_LA1 == '0' || m_LA1 == '1' || m_LA1 == '2' || m_LA1 == '3' || m_LA1 == '4' || m_LA1 == '5' || m_LA1 == '6' || m_LA1 == '7' || m_LA1 == '8' || m_LA1 == '9' || m_LA1 == 'A' || m_LA1 == 'B' || m_LA1 == 'C' || m_LA1 == 'D' || m_LA1 == 'E' || m_LA1 == 'F' || m_LA1 == 'a' || m_LA1 == 'b' || m_LA1 == 'c' || m_LA1 == 'd' || m_LA1 == 'e' || m_LA1 == 'f')
                        {
                            MoveNext();
                            m_StringBuilder.Append(m_Current);
                        }
                        else
                        {
                            break;
                        }
                    }
                    return MakeToken(HEXNUM, m_StringBuilder.ToString());
                }
            }

            // A dot with no digit after it is a separator, as in a qualified name like dbo.t.
            if (m_Current == '.' && (m_LA1 < '0' || m_LA1 > '9'))
            {
                return MakeToken(DOT, ".");
            }

            // Example: ".5e-3" yields NUM_FLOAT ".5e-3". The exponent sign and digits are
            // optional, so ".5e" yields ".5e".
            if (m_Current == '.')
            {
                m_StringBuilder.Append(m_Current);
                if (m_LA1 < '0' || m_LA1 > '9') { throw new NoViableAltForCharException(m_LA1, m_FileName, 0, 0); }

                // DOT ( (DIGIT)* )? ( EXPONENT_PART )? ;
                while (m_LA1 >= '0' && m_LA1 <= '9')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                }

                if (m_LA1 == 'E' || m_LA1 == 'e')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                    if (m_LA1 == '+' || m_LA1 == '-')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                    }
                    while (m_LA1 >= '0' && m_LA1 <= '9')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                    }
                }

                return MakeToken(NUM_FLOAT, m_StringBuilder.ToString());
            }

            // Example traces: "42" gives INT, "1." and "1.25" give NUM_FLOAT, and "12e3" gives
            // NUM_FLOAT through the exponent branch with no dot.
            if (m_Current >= '0' && m_Current <= '9')
            {
                m_StringBuilder.Append(m_Current);

                while (m_LA1 >= '0' && m_LA1 <= '9')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                }

                if (m_LA1 == '.')
                {
                    // DOT ( (DIGIT)* ( EXPONENT_PART )? )?
                    MoveNext();
                    m_StringBuilder.Append(m_Current);

                    while (m_LA1 >= '0' && m_LA1 <= '9')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                    }

                    if (m_LA1 == 'E' || m_LA1 == 'e')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                        if (m_LA1 == '+' || m_LA1 == '-')
                        {
                            MoveNext();
                            m_StringBuilder.Append(m_Current);
                        }
                        while (m_LA1 >= '0' && m_LA1 <= '9')
                        {
                            MoveNext();
                            m_StringBuilder.Append(m_Current);
                        }
                    }

                    return MakeToken(NUM_FLOAT, m_StringBuilder.ToString());
                }

                // ( EXPONENT_PART )?
                if (m_LA1 == 'E' || m_LA1 == 'e')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                    if (m_LA1 == '+' || m_LA1 == '-')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                    }
                    while (m_LA1 >= '0' && m_LA1 <= '9')
                    {
                        MoveNext();
                        m_StringBuilder.Append(m_Current);
                    }
                    return MakeToken(NUM_FLOAT, m_StringBuilder.ToString());
                }

                // No dot and no exponent followed the digits, so the text is a whole number.
                return MakeToken(INT, m_StringBuilder.ToString());
            }

            throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0);
        }


        /// <summary>
        /// Called with the opening quote current. Returns the string content without its quotes,
        /// and raises an exception if end of input comes before the closing quote.
        /// </summary>
        private LexerToken MatchASCIIStringLiteral()
        {
            m_StringBuilder.Length = 0;
            while (true)
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

                // A doubled quote adds one quote, so 'it''s' yields it's. A backslash directly
                // before CRLF, LF or CR is dropped together with the line break. Every other
                // character, including other backslashes, is kept.
                if (m_Current == '\'' && m_LA1 == '\'')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                }
                else if (m_Current == '\'') { break; }
                else if (m_Current == '\\' && m_LA1 == '\r' && m_LA2 == '\n') { MoveNext(); MoveNext(); }
                else if (m_Current == '\\' && m_LA1 == '\n') { MoveNext(); }
                else if (m_Current == '\\' && m_LA1 == '\r') { MoveNext(); }
                else { m_StringBuilder.Append(m_Current); }
            }
            return MakeToken(STRING_ASCII, m_StringBuilder.ToString());
        }

        /// <summary>
        /// Same rules as MatchASCIIStringLiteral, but typed STRING. The first MoveNext steps from
        /// the N onto the opening quote.
        /// </summary>
        private LexerToken MatchUnicodeStringLiteral()
        {
            m_StringBuilder.Length = 0;
            MoveNext();
            while (true)
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

                if (m_Current == '\'' && m_LA1 == '\'')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                }
                else if (m_Current == '\'') { break; }
                else if (m_Current == '\\' && m_LA1 == '\r' && m_LA2 == '\n') { MoveNext(); MoveNext(); }
                else if (m_Current == '\\' && m_LA1 == '\n') { MoveNext(); }
                else if (m_Current == '\\' && m_LA1 == '\r') { MoveNext(); }
                else { m_StringBuilder.Append(m_Current); }
            }
            return MakeToken(STRING, m_StringBuilder.ToString());
        }

        /// <summary>
        /// Bracketed name: "]]" stands for one ']', so [a]]b] yields ID "a]b". Any other character,
        /// including a newline, is kept. Raises an exception if no closing bracket comes before end
        /// of input.
        /// </summary>
        private LexerToken MatchEscapedIdentifier()
        {
            m_StringBuilder.Length = 0;
            while (true)
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

                if (m_Current == ']' && m_LA1 == ']')
                {
                    m_StringBuilder.Append(m_Current);
                    MoveNext();
                }
                else if (m_Current == ']') { break; }
                else { m_StringBuilder.Append(m_Current); }
            }
            return MakeToken(ID, m_StringBuilder.ToString());
        }

        /// <summary>
        /// Doubled quotes collapse to one, as in MatchEscapedIdentifier. The token type depends on
        /// QuotedIdentifiers: an identifier when it is set, otherwise an ASCII string.
        /// </summary>
        private LexerToken MatchDoubleQuoteIdentifier()
        {
            m_StringBuilder.Length = 0;
            while (true)
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

                if (m_Current == '"' && m_LA1 == '"')
                {
                    m_StringBuilder.Append(m_Current);
                    MoveNext();
                }
                else if (m_Current == '"') { break; }
                else { m_StringBuilder.Append(m_Current); }
            }
            var tokenType = QuotedIdentifiers ? ID : STRING_ASCII;
            return MakeToken(tokenType, m_StringBuilder.ToString());
        }

        private LexerToken MatchVariable()
        {
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(m_Current);
            // Takes the same characters as MatchIdentifier. The text keeps the leading '@', and
            // variable names are never checked against keywords.
            while ((m_LA1 == '@' || m_LA1 == '$' || m_LA1 == '#' || m_LA1 == '_' || (m_LA1 >= 'a' && m_LA1 <= 'z') || (m_LA1 >= 'A' && m_LA1 <= 'Z') || '0' <= m_LA1 && m_LA1 <= '9' || 128 <= m_LA1 && m_LA1 <= 65534))
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);
            }
            return MakeToken(VARS_BOUND, m_StringBuilder.ToString());
        }

        /// <summary>
        /// Copies an ODBC escape such as {fn ...} verbatim, braces included, into one ODBC_ESCAPE
        /// token.
        /// </summary>
        private LexerToken MatchODBCFunction()
        {
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(m_Current);

            do
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }
                m_StringBuilder.Append(m_Current);
                // Text inside double quotes is copied up to the closing quote without checking for
                // '}', so a brace inside quotes does not end the escape.
                if (m_Current == '"')
                {
                    do
                    {
                        MoveNext();
                        if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }
                        m_StringBuilder.Append(m_Current);
                    } while (m_Current != '"');
                }
            } while (m_Current != '}');

            return MakeToken(ODBC_ESCAPE, m_StringBuilder.ToString());
        }

        /// <summary>
        /// The text keeps the symbol, any spaces, an optional sign, digits and an optional
        /// fraction. Example: "$ -12.50" yields MONEYNUM "$ -12.50". A symbol not followed by a
        /// digit or '.' raises an exception.
        /// </summary>
        private LexerToken MatchMoney()
        {
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(m_Current);

            while (m_LA1 == ' ')
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);
            }

            if (m_LA1 == '+' || m_LA1 == '-')
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);
            }

            if (!((m_LA1 >= '0' && m_LA1 <= '9') || (m_LA1 == '.'))) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

            while (m_LA1 >= '0' && m_LA1 <= '9')
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);
            }

            // The fraction digits are optional, so "$5." is accepted as "$5.".
            if (m_LA1 == '.')
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);

                while (m_LA1 >= '0' && m_LA1 <= '9')
                {
                    MoveNext();
                    m_StringBuilder.Append(m_Current);
                }
            }
            return MakeToken(MONEYNUM, m_StringBuilder.ToString());
        }

        /// <summary>
        /// Reads a word and decides whether it is a keyword. Keywords come back with the table's
        /// lowercase text; other words keep their source spelling as ID.
        /// </summary>
        private LexerToken MatchIdentifier()
        {
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(m_Current);

            // Starts from 5381*33 plus the masked first char, matching AddLiteral's first
            // iteration. Masking with ~32 clears bit 5, so 'g' (103) and 'G' (71) contribute
            // alike.
            var hashValue = (5381 << 5) + 5381 + ((m_Current) & ~(32));

            while ((m_LA1 == '$' || m_LA1 == '#' || m_LA1 == '_' || m_LA1 == '@' || '0' <= m_LA1 && m_LA1 <= '9' || 'a' <= m_LA1 && m_LA1 <= 'z' || 'A' <= m_LA1 && m_LA1 <= 'Z' || 128 <= m_LA1 && m_LA1 <= 65534))
            {
                MoveNext();
                m_StringBuilder.Append(m_Current);

                // Each step multiplies by 33 and adds the masked char. Example: "GO" gives 177644
                // after G and 5862331 after O, the same hash AddLiteral stores for "go".
                hashValue = (hashValue << 5) + hashValue + ((m_Current) & ~(32));
            }

            StringLiteral stringLiteral;

            // A hash hit alone is not enough: the length and then every masked char must also
            // match before the word counts as a keyword.
            if (s_Literals.TryGetValue(hashValue, out stringLiteral) && stringLiteral.Text.Length == m_StringBuilder.Length)
            {
                var sl = stringLiteral.Text;

                for (int i = 0; i < m_StringBuilder.Length; i++)
                {
                    if ((sl[i] & ~(32)) != (m_StringBuilder[i] & ~(32)))
                    {
                        return MakeToken(ID, m_StringBuilder.ToString());
                    }
                }

                // "go" is a batch separator only when followed by whitespace, end of input ('\0')
                // or a comment start. So "go;" or "gox" stay ID tokens.
                if (stringLiteral.TokenValue == GO)
                {
                    if (m_LA1 <= ' ' || (m_LA1 == '/' && m_LA2 == '*') || (m_LA1 == '-' && m_LA2 == '-'))
                    {
                        return MakeToken(stringLiteral.TokenValue, "go");
                    }
                    return MakeToken(ID, m_StringBuilder.ToString());
                }

                return MakeToken(stringLiteral.TokenValue, stringLiteral.Text);
            }

            return MakeToken(ID, m_StringBuilder.ToString());
        }

        private void SkipMultiLineComment()
        {
            MoveNext();
            while (true)
            {
                MoveNext();
                if (m_EOF) { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }

                if (m_Current == '/' && m_LA1 == '*')
                {
                    this.SkipMultiLineComment();
                }
                else if (m_Current == '*' && m_LA1 == '/')
                {
                    break;
                }
            }
            // Makes the closing '/' current, so the caller's next MoveNext reads the first
            // character after the comment.
            MoveNext();
        }

        /// <summary>
        /// Stops on the line break itself: on LF, or on a CR not followed by LF, so for CRLF it
        /// stops at the LF. It also stops at end of input, and nextToken then returns EOF.
        /// </summary>
        private void SkipSingleLineComment()
        {
            do
            {
                MoveNext();
            } while (!m_EOF && !(m_Current == '\n' || (m_Current == '\r' && m_LA1 != '\n')));
        }

        /// <summary>
        /// Requires m_Current to be a line break and consumes the LF of a CRLF pair; any other
        /// character raises an exception.
        /// </summary>
        private void SkipNewLine()
        {
            if (m_Current == '\r')
            {
                if (m_LA1 == '\n')
                {
                    MoveNext();
                }
            }
            else if (m_Current != '\n') { throw new NoViableAltForCharException(m_Current, m_FileName, 0, 0); }
        }

        /// <summary>
        /// Every token is stamped with m_TokenStart, set when nextToken found the token's first
        /// character.
        /// </summary>
        private LexerToken MakeToken(int t, string text)
        {
            return new LexerToken(t, m_TokenStart, text);
        }

        /// <summary>
        /// Yields the keyword texts lazily, in the dictionary's enumeration order.
        /// </summary>
        public static IEnumerable<string> Literals()
        {
            foreach (var stringLiteral in s_Literals)
            {
                yield return stringLiteral.Value.Text;
            }
        }

        /// <summary>
        /// Computes the same case-folded hash as MatchIdentifier. A later literal with the same
        /// hash would replace the earlier entry.
        /// </summary>
        private static void AddLiteral(string tokenText, int tokenValue)
        {
            int hashValue = 5381;
            for (int i = 0; i < tokenText.Length; i++)
            {
                hashValue = (hashValue << 5) + hashValue + (tokenText[i] & ~(32));
            }
            s_Literals[hashValue] = new StringLiteral(tokenValue, tokenText);
        }

        internal class StringLiteral
        {
            public StringLiteral(int tokenValue, string text)
            {
                TokenValue = tokenValue;
                Text = text;
            }

            public int TokenValue { get; }
            public string Text { get; }
        }

        /// <summary>
        /// Restarts lexing at a byte offset in the base stream, the same unit used for token start
        /// offsets. It returns false and changes nothing when the reader is not a StreamReader.
        /// </summary>
        public bool SeekToPosition(int position)
        {
            var streamReader = m_TextReader as StreamReader;

            if (streamReader != null)
            {
                streamReader.BaseStream.Seek(position, SeekOrigin.Begin);
                // Drops characters the StreamReader decoded before the seek, so reading resumes at
                // the new position.
                streamReader.DiscardBufferedData();
                // Reloads the buffer and window and resets m_EOF, so lexing continues from the new
                // position with offsets counted from it.
                Initialize(position);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Disposes the TextReader passed to the constructor, so the caller should not reuse that
        /// reader afterwards.
        /// </summary>
        public void Dispose()
        {
            m_TextReader.Dispose();
        }
    }
}
