/*
 * Integer literal display choices: automatic, hexadecimal or decimal.
 */
using System;

namespace Reflector.Application.Languages
{
    enum IntegerLiteralFormat
    {
        Auto,
        Hexadecimal,
        Decimal
    }
}
