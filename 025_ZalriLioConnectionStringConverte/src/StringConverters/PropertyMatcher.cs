/*
 * Applies parsed name/value pairs to a connection through setters registered by property name.
 * Because the type is enumerable and has Add overloads, setters can be listed in a collection
 * initializer. Process then walks every pair, collects an error for each unknown name or rejected
 * value without stopping, and returns the same data object together with all the errors.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;

using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

internal sealed class PropertyMatcher<T> : IEnumerable<string> 
    where T : class, IConnection
{
    /// <summary>
    /// Names match case-insensitively, so "Port" and "PORT" hit one setter. Adding a name that only
    /// differs by case throws.
    /// </summary>
    private readonly Dictionary<string, Func<T, string, ConversionError?>> _mappings = new(StringComparer.OrdinalIgnoreCase);

    public ConversionResult<T> Process(T data, IEnumerable<(string, string?)>? properties)
    {
        var errors = new List<ConversionError>();

        // A null property list is treated as empty, which gives the data back with no errors.
        foreach (var (propName, value) in properties ?? Enumerable.Empty<(string, string?)>())
        {
            if (!_mappings.TryGetValue(propName, out var set))
            {
                errors.Add(new ConversionError(ConversionErrorType.UnsupportedProperty, propName, value));
            }
            else
            {
                // A null value reaches the setter unchanged: the string overload stores it, while
                // the int and case overloads report it as an unsupported value.
                var error = set(data, value!);
                if (error is not null)
                {
                    errors.Add(error);
                }
            }
        }

        // The data object is returned even when errors exist, and it may hold only part of the
        // properties.
        return new ConversionResult<T>(data, errors);
    }

    public void Add(string propertyName, Action<T, string> setter)
    {
        _mappings.Add(propertyName, (t, v) =>
        {
            setter(t, v);
            return null;
        });
    }

    public void Add(string propertyName, Action<T, int> setter)
    {
        _mappings.Add(propertyName, (t, v) =>
        {
            // Example: "5432" sets 5432; "abc" leaves the connection unchanged and reports
            // UnsupportedPropertyValue.
            if (int.TryParse(v, out var parsed))
            {
                setter(t, parsed);
                return null;
            }
            else
            {
                return new ConversionError(ConversionErrorType.UnsupportedPropertyValue, propertyName, v);
            }
        });
    }

    public void Add<TValue>(string propertyName, Action<T, TValue> setter, params (string, TValue)[] cases)
    {
        _mappings.Add(propertyName, (t, v) =>
        {
            // Cases are checked in order, ignoring case, and the first match wins; for example
            // with ("true", true) and ("false", false), "TRUE" sets true.
            foreach (var (s, value) in cases)
            {
                if (string.Equals(s, v, StringComparison.OrdinalIgnoreCase))
                {
                    setter(t, value);
                    return null;
                }
            }

            return new ConversionError(ConversionErrorType.UnsupportedPropertyValue, propertyName, v);
        });
    }

    /// <summary>
    /// A null from the converter counts as a rejected value.
    /// </summary>
    public void Add<TValue>(string propertyName, Action<T, TValue> setter, Func<string, TValue?> converter)
    {
        _mappings.Add(propertyName, (t, v) =>
        {
            var value = converter(v);
            if (value is not null)
            {
                setter(t, value);
                return null;
            }
            else
            {
                return new ConversionError(ConversionErrorType.UnsupportedPropertyValue, propertyName, v);
            }
        });
    }

    /// <summary>
    /// Enumerates the registered property names, not the setters.
    /// </summary>
    public IEnumerator<string> GetEnumerator() => _mappings.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _mappings.Keys.GetEnumerator();
}
