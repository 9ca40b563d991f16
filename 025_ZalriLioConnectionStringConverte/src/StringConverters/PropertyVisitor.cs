/*
 * The reverse of PropertyMatcher: getters registered in order turn a connection into name/value
 * pairs, and any pair whose value is null is left out. The Add overloads support collection
 * initializers and mirror the matcher's kinds of value: string, int, enumerated cases and custom
 * converters.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

internal sealed class PropertyVisitor<T> : IEnumerable<Func<T, (string Name, string? Value)>>
    where T : IConnection
{
    private readonly List<Func<T, (string Name, string? Value)>> _getters = new();

    public IEnumerable<(string Name, string Value)> Process(T connection)
    {
        // The sequence is lazy, so every enumeration calls each getter again on the current state
        // of the connection.
        return _getters.Select(fn => fn(connection))
            .Where(x => x.Value != null)!;
    }

    public void Add(string propertyName, Func<T, string?> getter)
    {
        _getters.Add(t => (propertyName, getter(t)));
    }
    
    public void Add(string propertyName, Func<T, int?> getter)
    {
        // A null int yields null, so the property is omitted.
        _getters.Add(t => (propertyName, getter(t)?.ToString()));
    }

    public void Add<TValue>(string propertyName, Func<T, TValue?> getter, params (string, TValue)[] cases)
        where TValue : struct
    {
        _getters.Add(t =>
        {
            var value = getter(t);
            foreach (var (s, v) in cases)
            {
                // A value that matches no case, including null, falls through to a null result and
                // so is omitted.
                if (Equals(value, v))
                {
                    return (propertyName, s);
                }
            }

            return (propertyName, null);
        });
    }

    public void Add<TValue>(string propertyName, Func<T, TValue> getter, Func<TValue, string?> converter)
    {
        _getters.Add(t =>
        {
            var value = getter(t);
            // The converter may also return null to omit the property.
            return (propertyName, value is null
                ? null
                : converter(value));
        });
    }

    public IEnumerator<Func<T, (string Name, string? Value)>> GetEnumerator() => _getters.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _getters.GetEnumerator();
}
