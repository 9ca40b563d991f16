/*
 * Raised when static JSON data fails to parse; carries the parser's message only.
 */
using System;

namespace ZalriLio.Oracle.DataCompare.JsonData
{
  public class InvalidJsonDeserializationException : Exception
  {
    public InvalidJsonDeserializationException(string message) : base(message) { }
  }
}
