#region Namespaces

using System;

#endregion

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This class is used to map a blob store across on to a deserialized model instead of serialized model.
    /// </summary>
    /// <remarks>
    /// This is so we do not have to do a full copy of the serialized model whenever we want to do an upgrade.
    /// </remarks>
    internal sealed class MappedBlobStore : SerializableBlobStore
    {
        private readonly SerializableBlobStore m_BlobStore;

        /// <summary>
        /// Initializes a new <see cref="MappedBlobStore"/> instance.
        /// </summary>
        /// <param name="bs"></param>
        public MappedBlobStore(SerializableBlobStore bs)
        {
            m_BlobStore = bs;
        }

        /// <summary>
        /// Looks in this store first, then falls back to the wrapped store, so local blobs hide
        /// wrapped ones with the same id.
        /// </summary>
        internal override bool ContainsID(ulong id)
        {
            bool result = base.ContainsID(id);
            if (!result)
            {
                result = m_BlobStore.ContainsID(id);
            }

            return result;
        }

        public override byte[] GetBlobBytes(ulong id)
        {
            byte[] result = base.GetBlobBytes(id);
            // A null result counts as missing, so a null stored locally also falls through to the
            // wrapped store.
            if (result == null)
            {
                result = m_BlobStore.GetBlobBytes(id);
            }
            return result;
        }

        internal override bool Decryptable(ulong id)
        {
            // Checks by id rather than by null bytes, so the store that owns the id decides
            // whether it can be decrypted.
            if (base.ContainsID(id))
            {
                return base.Decryptable(id);
            }
            else
            {
                return m_BlobStore.Decryptable(id);
            }
        }

        /// <summary>
        /// Not valid - Can't serialize the same reference back down...
        /// </summary>
        /// <param name="writer"></param>
        public override void Serialize(NullableBinaryWriter writer)
        {
            // Writing would have to merge both layers into one stream, which this type does not
            // do.
            throw new NotSupportedException();
        }
    }
}
