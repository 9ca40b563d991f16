using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    internal interface IQueryResultSerializer<T> where T : ICacheableQueryResult
    {
        /// <summary>
        /// Deserialize has to read fields in exactly the order Serialize writes them.
        /// </summary>
        void Serialize(NullableBinaryWriter writer, T queryResult);
        T Deserialize(NullableBinaryReader reader);

        /// <summary>
        /// Used to indicate whether the existing persisted cache is still compatible with the current engine,
        /// i.e. correctly synced to the type. This should be bumped whenever the structure of
        /// <typeparamref name="T"/> or the <see cref="IQueryResultSerializer{T}"/> implementation changes.
        /// </summary>
        int Version { get; }
    }
}
