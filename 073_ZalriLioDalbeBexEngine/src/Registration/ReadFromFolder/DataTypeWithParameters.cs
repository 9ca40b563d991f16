/*
 * Pulls a data type name, size and scale out of a parsed element so that it can be mapped to a
 * SqlType. The parameterless constructor leaves Name null, which GetSqlType treats as Integer32.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    class DataTypeWithParameters
    {
        public DataTypeWithParameters()
        {
        }

        public DataTypeWithParameters(Element computedColumn)
        {
            var dataTypeName = GetDescendants(computedColumn).OfType<DataTypeName>().FirstOrDefault();

            if(dataTypeName == null) return;

            Name = dataTypeName.Object.ToLowerInvariant();

            // SingleOrDefault throws if the type name's parent holds more than one DataTypeParam.
            var typeParam = dataTypeName.Parent.GetChildren().OfType<DataTypeParam>().SingleOrDefault();

            if (typeParam == null) return;
            // MAX maps to 0, as does a missing size, so varchar(MAX) gives Size 0.
            Size = typeParam.HasSize && !typeParam.IsMax ? typeParam.Size : 0;
            Scale = typeParam.HasScale ? typeParam.Scale : 0;
        }

        private static IEnumerable<Element> GetDescendants(Element node)
        {
            var children = node.GetChildren();

            // All direct children come before any grandchild, so the constructor's FirstOrDefault
            // prefers a type name nearer the top.
            return children.Concat(children.SelectMany(GetDescendants));
        }

        public string Name { get; private set; }

        public SqlType GetSqlType(ZalriLio.Shared.SQL.Server.SQLVersion serverMajorVersion)
        {
            if (Name == null)
                return SqlType.Integer32;
            return Datatype.GetSqlType(Name, serverMajorVersion >= ZalriLio.Shared.SQL.Server.SQLVersion.SQL2008);
        }

        public int Size { get; private set; }

        public int Scale { get; private set; }
    }
}
