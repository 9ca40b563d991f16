namespace ZalriLio.Shared.Controls
{
    public interface ICharacterFormatProvider
    {
        /// <summary>
        /// Ask the provider to move to a new character position
        /// </summary>
        void MoveTo(int charIndex);

        /// <summary>
        /// Retrieve next character format. Expected behavior is that when provider is first queried, a call to GetNextFormat will have to be made before being able to access CurrentFormat.
        /// </summary>
        /// <param name="maxChar">Maximum character position we are interested in.</param>
        /// <returns>True if there is a CharacterFormat up before maxCharacter.</returns>
        bool GetNextFormat(int maxChar);

        /// <summary>
        /// Retrieve the character format valid at the current character position
        /// </summary>
        CharacterFormat CurrentFormat { get; }
    }
}
