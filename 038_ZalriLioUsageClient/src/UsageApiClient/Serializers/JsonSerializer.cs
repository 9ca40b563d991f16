namespace ZalriLio.Usage.Client.UsageApiClient.Serializers
{
    /// <summary>
    /// Writes any object graph (anonymous types, dictionaries, arrays, values) as JSON, indented or
    /// compact.
    /// </summary>
    internal sealed class JsonSerializer : IJsonSerializer
    {
        private readonly bool m_Indented;

        public JsonSerializer(bool indented)
        {
            m_Indented = indented;
        }

        public string Serialize(object target)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(target, m_Indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }
    }
}
