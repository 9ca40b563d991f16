/*
 * Maps one connection model to a conversion result that holds another model, both typed only as
 * the interface.
 */
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.ModelConverters;

public interface IConnectionConverter
{
    ConversionResult<IConnection> ConvertUntyped(IConnection connection);
}
