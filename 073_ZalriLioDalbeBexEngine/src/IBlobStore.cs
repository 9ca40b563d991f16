using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Text and binary blobs of a database model (module definitions, assembly bytes, XML schema
    /// texts) stored by object id.
    /// </summary>
    internal interface IBlobStore : IDisposable
    {
        void StoreBlob(int id, string text);
        void StoreBlob(int id, string text, bool decryptable);
        void StoreBlobBytes(UInt64 id, byte[] bytes);
        string GetBlob(int id);
        byte[] GetBlobBytes(UInt64 id);
        bool ContainsID(int id);
        bool Decryptable(int id);
    }

    /// <summary>
    /// An object whose definition is SQL text: procedures, functions, views, triggers, rules and
    /// defaults.
    /// </summary>
    internal interface ITextObject
    {
        string Text { get; }
    }
}
