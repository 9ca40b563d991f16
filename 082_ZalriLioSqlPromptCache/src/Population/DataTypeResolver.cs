/*
 * Looks up a data type by its numeric id in a shared dictionary and, for parametrizable scalar
 * types only, rewrites the caller's length in place. A negative length becomes 32767, and nvarchar
 * or nchar lengths are halved.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population
{
    internal sealed class DataTypeResolver
    {
        private readonly IDictionary<int, IDataType> _dataTypes;

        public DataTypeResolver(IDictionary<int, IDataType> dataTypes)
        {
            _dataTypes = dataTypes;
        }

        /// <summary>
        /// On a miss, typeObject is left at its default, length is untouched and false is returned.
        /// Integer division in the nchar case turns 101 into 50.
        /// </summary>
        public bool TryGetDataType(int type, out IDataType typeObject, ref short length)
        {
            if (_dataTypes.TryGetValue(type, out typeObject))
            {
                var dataTypeCandidate = typeObject as IScalarDataType;
                if (dataTypeCandidate != null && dataTypeCandidate.Parametrizable)
                {
                    if (length < 0)
                    {
                        length = 32767; // (MAX)
                    }
                    else if (dataTypeCandidate.Name.Equals("nvarchar") || dataTypeCandidate.Name.Equals("nchar"))
                    {
                        length = (short) (length/2);
                    }
                }

                return true;
            }

            return false;
        }
    }
}
