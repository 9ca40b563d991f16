/*
 * Scripts CREATE OR REPLACE PUBLIC SYNONYM statements in an object-creation region, along with the
 * matching DROP statement.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    using ZalriLio.Oracle.Common;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.Utils;

    public static class PublicSynonymScripter
    {
        public static RegionCollection ScriptObject(IPublicSynonym s, IScriptInformation scriptInfo)
        {
            return new RegionCollection {new Region(RegionNames.ObjectCreation, GetSynonymBody(s, scriptInfo))};
        }

        public static string GetDropSynonym(IPublicSynonym s, IScriptInformation scriptInfo)
        {
            return string.Format("DROP PUBLIC SYNONYM {0}", s.Name.QualifyName());
        }

        public static string GetSynonymBody(IPublicSynonym s, IScriptInformation scriptInfo)
        {
            var writer = new StringWriter();
            writer.Append("CREATE OR REPLACE ");
            // EDITIONABLE is written only for editionable synonyms on 12c or later targets.
            if(s.Editionable && scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
                writer.Append("EDITIONABLE ");
            writer.Append("PUBLIC SYNONYM");
            // The target is mapped from the synonym's target schema and name, and the synonym's
            // Schema is also passed to SynonymScripter.GetMappedFQN.
            writer.AppendFormat(" {0} FOR {1}", s.Name.QualifyName(), SynonymScripter.GetMappedFQN(scriptInfo, s.TargetSchema, s.TargetName, s.Schema)); 
            // A database link is appended after an @ sign, as in FOR target@LINK, before the
            // closing semicolon.
            if(s.DatabaseLink!=null)
            {
                writer.AppendFormat("@{0}", s.DatabaseLink);
            }
            writer.Append(';');
            return writer.ToString();
        }
    }
}
