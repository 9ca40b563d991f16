using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Texts and bytes of a registered database kept by id, such as the definitions of views and
    /// procedures, assembly files and XML schema texts.
    /// </summary>
    public interface IBlobStore : IDisposable
    {
        void StoreBlob(int id, string text);

        void StoreBlob(int id, string text, bool decryptable);

        void StoreBlob(UInt64 id, string text, bool decryptable = true);

        void StoreBlobBytes(UInt64 id, byte[] bytes);

        string GetBlob(int id);

        string GetBlob(UInt64 id);

        byte[] GetBlobBytes(UInt64 id);

        bool ContainsID(int id);

        bool Decryptable(int id);
    }
}
