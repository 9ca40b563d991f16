/*
 * The output sink for language writers. It takes plain, keyword, literal, comment, declaration and
 * reference text, plus indentation changes, line breaks and name-value properties.
 */
namespace Reflector.CodeModel
{
    public interface IFormatter
    {
        void Write(string value);
        void WriteKeyword(string value);
        void WriteLiteral(string value);
        void WriteComment(string value);
        void WriteDeclaration(string value);
        void WriteDeclaration(string value, object target);
        void WriteReference(string value, string description, object target);
        void WriteIndent();
        void WriteOutdent();
        void WriteLine();
        void WriteProperty(string name, string value);
    }
}
