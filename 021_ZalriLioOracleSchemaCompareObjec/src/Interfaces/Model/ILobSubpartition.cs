using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of LobSubpartition that the comparison, scripting and population code reads.
    /// </summary>
    public interface ILobSubpartition : IColumnProperty
    {
        [Comparison(ComparisonType.Parent)] LobType LobType { get; }
        [Comparison(ComparisonType.Parent)] string ColumnName { get; }
        [Comparison(ComparisonType.Parent)] bool SecureFile { get; }
        [Comparison(ComparisonType.Parent)] string Tablespace { get; }
    }
}
