using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources;

/// <summary>
/// Keeps or skips database objects by name using per-type pattern lists, and builds matching SQL
/// conditions. Pattern entries prefixed with \! are negative, and \&amp; joins several terms that
/// must all hold.
/// </summary>
[Serializable]
public class FilteringDataSource : IFilteringDataSource
{
   private const string c_LogicalAnd = "\\&";
   private const string c_CustomNot = "\\!";
   private static readonly JsonSerializerSettings s_JsonSerializerSettings = new JsonSerializerSettings()
   {
      NullValueHandling = NullValueHandling.Ignore,
      DefaultValueHandling = DefaultValueHandling.Ignore,
      Formatting = Formatting.Indented
   };
   /// <summary>
   /// If a pattern matches both of these, it is treated as a plain object name and compared with
   /// '=' rather than REGEXP_LIKE. The second pattern rejects names that end in '$'.
   /// </summary>
   private static readonly string[] s_PatternsList = new string[2]
   {
      "^[a-zA-Z0-9_\\$#]+$",
      ".*(?<!\\$)$"
   };
   private readonly IMessageLogger m_Logger = LogManager.GetLogger(typeof (FilteringDataSource));

   /// <summary>
   /// File path of the filter objects file.
   /// </summary>
   [JsonIgnore]
   private string Path { get; }

   private IList<Regex> m_ObjectNamesRegexpsList { get; set; }

   private string[] m_ProgramaticTypes { get; } = new string[4]
   {
      "procedure",
      "function",
      "package",
      "packageBody"
   };

   /// <summary>
   /// Keys are compared case-insensitively, so "Table" and "table" refer to the same entry. This is
   /// the only member written under "filters" when saving.
   /// </summary>
   [JsonProperty(PropertyName = "filters")]
   private IDictionary<string, IList<string>> m_SelectedObjectsList { get; set; } = new Dictionary<string, IList<string>>(StringComparer.InvariantCultureIgnoreCase);

   /// <summary>
   /// Returns true if the current filter contains actual filter selections and the filters are valid; otherwise false.
   /// </summary>
   [JsonIgnore]
   public bool IsActiveFilter
   {
      get
      {
         // A filter with any invalid pattern counts as inactive, so IsSkipped and the SQL builders
         // then let everything through.
         return this.m_SelectedObjectsList.Count > 0 && this.IsPatternsValid();
      }
   }

   [JsonIgnore]
   public bool IsCurrentPatternsValid
   {
      get
      {
         // An empty filter counts as valid; the final return false is never reached.
         if (this.m_SelectedObjectsList.Count <= 0)
            return true;
         if (this.m_SelectedObjectsList.Count > 0)
            return this.IsPatternsValid();
         return false;
      }
   }

   [JsonIgnore]
   public IDictionary<string, IList<string>> SelectedObjectsList
   {
      get
      {
         return this.m_SelectedObjectsList;
      }
   }

   /// <summary>
   /// This variable contains the collection of RegexesLists coming from filter object file.
   /// It is used to check the filtering behaviour used when applies filters between different folders.
   /// The key of the dictionary indicates the file name where all the list of regex patterns must be applied.
   /// The value is a list of regex string patterns that must be applied in an inclusive or exclusive way.
   /// </summary>
   [JsonIgnore]
   private readonly IDictionary<string, HashSet<IIgnoreRulesApproval>> m_RegexList = new Dictionary<string, HashSet<IIgnoreRulesApproval>>();

   /// <summary>
   /// Initialize the object loading the data sources from the disk.
   /// </summary>
   /// <param name="path">Directory where all the files have been exported.</param>
   private FilteringDataSource(string path)
   {
      this.Init();
      this.Path = path;
      this.LoadObjects();
   }

   private FilteringDataSource(System.IO.Stream stream)
   {
      this.Init();
      this.Path = string.Empty;
      this.LoadObjects(stream);
   }

   /// <summary>Constructor</summary>
   public FilteringDataSource()
   {
      this.Init();
      this.Path = string.Empty;
   }

   /// <summary>
   /// Deserializer constructor
   /// </summary>
   /// <param name="filters">Dictionary of filters</param>
   public FilteringDataSource(Dictionary<string, IList<string>> filters)
   {
      this.Init();
      // Keys are stored as given, while LoadObjects lowercases them; note that m_RegexList lookups
      // always lowercase the key.
      if (filters.Count <= 0)
         return;
      foreach (KeyValuePair<string, IList<string>> filter in filters)
         this.m_SelectedObjectsList.Add(filter.Key, filter.Value.Select(x => x.Trim()).ToList());
      this.CreateListOfObjectsForPriv();
   }

   /// <summary>
   /// Loads the Filter configuration file used in the engine.
   /// </summary>
   public void LoadObjects()
   {
      if (string.IsNullOrEmpty(this.Path) || !File.Exists(this.Path))
         return;
      using (System.IO.FileStream stream = System.IO.File.OpenRead(this.Path))
         this.LoadObjects((System.IO.Stream) stream);
   }

   /// <summary>
   /// Loads the Filter configuration.
   /// </summary>
   private void LoadObjects(System.IO.Stream stream)
   {
      using (StreamReader streamReader = new StreamReader(stream, true))
      {
         // Backslashes are doubled before parsing so that \! and \& in the file reach the patterns
         // as written and are not read as JSON escapes; the serializer's own escapes of a quote or
         // a control character are kept. SaveToStream reverses this.
         string json = PreFilteringJsonGenerator.RestoreEscaping(streamReader.ReadToEnd());
         // Both a missing "filters" property and a null result raise the same format exception,
         // which includes the whole file text.
         Dictionary<string, IList<string>> dictionary = JsonConvert.DeserializeObject<Dictionary<string, IList<string>>>((JObject.Parse(json)["filters"] ?? throw this.CreateFormatException(json)).ToString()) ?? throw this.CreateFormatException(json);
         foreach (KeyValuePair<string, IList<string>> keyValuePair in dictionary)
            this.AddOrUpdate(keyValuePair.Key.ToLower(), keyValuePair.Value);
         this.CreateListOfObjectsForPriv();
         this.m_Logger.Info("The filter objects file applied is parsed correctly.");
      }
   }

   /// <summary>
   /// Creates an formatException from a logger.
   /// </summary>
   /// <param name="json"></param>
   public Exception CreateFormatException(string json)
   {
      string error = "The filter objects file used has an invalid format. (" + json + ").";
      this.m_Logger.Error(error);
      return new Exception(error);
   }

   /// <summary>
   /// Creates the list of objects that will be used to discover all objects to export from the DB based on the filter
   /// file.
   /// </summary>
   private void CreateListOfObjectsForPriv()
   {
      List<string> stringList = new List<string>();
      foreach (KeyValuePair<string, IList<string>> selectedObjects in this.m_SelectedObjectsList)
      {
         switch (selectedObjects.Key)
         {
            // These labels must match the keys exactly. The switch itself is case-sensitive, so
            // "packageBody" and mixed-case keys other than "materializedView" are not merged.
            case "table":
            case "view":
            case "type":
            case "function":
            case "sequence":
            case "procedure":
            case "package":
            case "materializedView":
            case "materializedview":
            case "userobjectprivileges":
               stringList.AddRange(selectedObjects.Value);
               continue;
            default:
               continue;
         }
      }
      // With no names selected, any existing "userobjectprivileges" entry is left unchanged.
      if (stringList.Count > 0)
         this.AddOrUpdate("userobjectprivileges", stringList.Distinct().ToList());
      // Regexes are rebuilt after the merge so the privileges entry gets them as well.
      this.PrepareRegexList();
   }

   /// <summary>Add or updates the given list of objects.</summary>
   /// <param name="type">Object type to be exported.</param>
   /// <param name="valueList">List of objects to be updated.</param>
   public void AddOrUpdate(string type, IList<string> valueList)
   {
      if (!this.m_SelectedObjectsList.ContainsKey(type))
      {
         this.m_SelectedObjectsList.Add(type, valueList);
      }
      else
      {
         this.m_SelectedObjectsList[type] = valueList;
      }
   }

   /// <summary>Add an object to the list of object for the especific object type.</summary>
   /// <param name="type">Object type to be exported.</param>
   /// <param name="objectName">Name of the object to be exported later.</param>
   public void AddObject(string type, string objectName)
   {
      if (!this.m_SelectedObjectsList.ContainsKey(type))
      {
         this.m_SelectedObjectsList.Add(type, new List<string>());
      }
      // The null fallback list is not stored, so an object added when the entry holds null is
      // lost.
      IList<string> stringList = this.m_SelectedObjectsList[type] ?? new List<string>();
      if (!stringList.Contains(objectName))
      {
         stringList.Add(objectName);
      }
      this.PrepareRegexList();
   }

   /// <summary>
   /// Initialize the object loading the data sources from the disk.
   /// </summary>
   /// <param name="filePath">Directory where all the files have been exported.</param>
   public static FilteringDataSource LoadFromDisk(string filePath)
   {
      return new FilteringDataSource(filePath);
   }

   public static FilteringDataSource LoadFromStream(System.IO.Stream stream)
   {
      return new FilteringDataSource(stream);
   }

   public void SaveToStream(System.IO.Stream stream)
   {
      using (StreamWriter streamWriter = new StreamWriter(stream))
      {
         // Undoes the backslash doubling from LoadObjects, so a saved file can be loaded back
         // unchanged.
         string json = JsonConvert.SerializeObject(JObject.FromObject(this), FilteringDataSource.s_JsonSerializerSettings).Replace("\\\\", "\\");
         streamWriter.Write(json);
      }
   }

   /// <summary>
   /// Saves the objects selected to export in a file. This file.
   /// </summary>
   public void SaveFilter(string fileName)
   {
      if (File.Exists(fileName))
      {
         File.Delete(fileName);
      }
      using (System.IO.FileStream fileStream = File.OpenWrite(fileName))
      {
         this.SaveToStream((System.IO.Stream) fileStream);
      }
   }

   public void DeleteFilter(string fileName)
   {
      if (File.Exists(fileName))
      {
         File.Delete(fileName);
      }
   }

   /// <summary>
   /// Generates an SQL condition containing the query condition for all kind of objects that we want to get from the
   /// live db.
   /// </summary>
   /// <param name="type">DB type object (table, view, package,...).</param>
   /// <param name="objectName">Name of the object to be exported.</param>
   public string GetSqlQueryCondition(string type, string objectName)
   {
      // "plsqlobjects" expands into one condition per programmatic type, joined with OR and
      // prefixed with " AND ". Any other type yields a single condition.
      if (type != "plsqlobjects")
         return this.BuildComplexQueryCondition(type, objectName);
      Hashtable hashtable = new Hashtable();
      foreach (string programaticType in this.m_ProgramaticTypes)
      {
         string complexQueryCondition = this.BuildComplexQueryCondition(programaticType, objectName);
         if (!string.IsNullOrEmpty(complexQueryCondition))
         {
            hashtable.Add(programaticType, complexQueryCondition);
         }
      }
      if (hashtable.Count == 0)
         return string.Empty;
      StringBuilder stringBuilder = new StringBuilder();
      // Hashtable order is not defined, so the order of the OR terms can vary, though their
      // meaning stays the same.
      foreach (DictionaryEntry dictionaryEntry in hashtable)
      {
         string str = dictionaryEntry.Value.ToString();
         if (stringBuilder.Length > 0)
         {
            stringBuilder.Append(" OR ");
         }
         stringBuilder.Append(str);
      }
      string condition = string.Format(" AND ( {0} )", stringBuilder);
      this.m_Logger.Info("Combined query condition for PLSQLOBJECTS based on filter objects file: " + condition);
      return condition;
   }

   /// <summary>
   /// Generates an SQL condition containing the query condition for all kind of objects that we want to get from the
   /// live db.
   /// </summary>
   /// <param name="type">DB type object (table, view, package,...).</param>
   /// <param name="objectName">Name of the object to be exported.</param>
   /// <param name="objectType">Object type in Oracle.</param>
   /// <param name="additionalPart">String with additional added at end of rule</param>
   /// <param name="reverse">Applies the reverse query conditions</param>
   /// <param name="owners">Additional Owners that must be added in all the queries</param>
   public string GetSqlQueryCondition(
      string type,
      string objectName,
      string objectType = null,
      string additionalPart = null,
      bool reverse = false,
      string owners = null)
   {
      if (type != "plsqlobjects")
         return this.BuildComplexQueryCondition(type, objectName, objectType, additionalPart, reverse, owners);
      Hashtable hashtable = new Hashtable();
      foreach (string programaticType in this.m_ProgramaticTypes)
      {
         string complexQueryCondition = this.BuildComplexQueryCondition(programaticType, objectName, objectType, additionalPart, reverse, owners);
         if (!string.IsNullOrEmpty(complexQueryCondition))
         {
            hashtable.Add(programaticType, complexQueryCondition);
         }
      }
      if (hashtable.Count == 0)
         return string.Empty;
      StringBuilder stringBuilder = new StringBuilder();
      foreach (DictionaryEntry dictionaryEntry in hashtable)
      {
         string str = dictionaryEntry.Value.ToString();
         if (stringBuilder.Length > 0)
         {
            stringBuilder.Append(" OR ");
         }
         stringBuilder.Append(str);
      }
      string condition = string.Format(" AND ( {0} )", stringBuilder);
      this.m_Logger.Info("Combined query condition for PLSQLOBJECTS based on filter objects file: " + condition);
      return condition;
   }

   /// <summary>
   /// Filter the objects in the given folder.
   /// </summary>
   /// <param name="sqlFilesList">Lisf of objects to export.</param>
   /// <param name="directory">Directory with the objects to process.</param>
   /// <param name="objectType">Object Type.</param>
   public string[] FilterFolder(string[] sqlFilesList, string directory, string objectType)
   {
      string type = objectType.ToLower();
      if (this.m_SelectedObjectsList == null || !this.m_SelectedObjectsList.ContainsKey(type))
         return sqlFilesList;
      // A type with a selection but no regex set, for example because the list is empty or
      // patterns were invalid when the set was built, is left unfiltered.
      if (!this.m_RegexList.TryGetValue(type, out HashSet<IIgnoreRulesApproval> listOfRegex))
         return sqlFilesList;
      return sqlFilesList.Where(file => this.IsMatch(System.IO.Path.GetFileNameWithoutExtension(file), listOfRegex)).ToArray();
   }

   /// <summary>
   /// Compares all the objects with _enabled_ his folder using the list of regex expressions
   /// </summary>
   /// <param name="obj">Object that we want to apply the filtering algorithm.</param>
   /// <param name="listOfRegex">List of regex expresions used to compare with object</param>
   private bool IsMatch(string obj, IEnumerable<IIgnoreRulesApproval> listOfRegex)
   {
      bool allNegativeRulesMatch = true;
      bool hasNegativeRule = false;
      bool anyPositiveRuleMatches = false;
      bool hasPositiveRule = false;
      foreach (IIgnoreRulesApproval ignoreRulesApproval in listOfRegex)
      {
         if (ignoreRulesApproval.IsNegative)
         {
            if (!ignoreRulesApproval.IsMatch(obj))
               allNegativeRulesMatch = false;
            hasNegativeRule = true;
         }
         else
         {
            if (ignoreRulesApproval.IsMatch(obj))
               anyPositiveRuleMatches = true;
            hasPositiveRule = true;
         }
      }
      return hasPositiveRule & anyPositiveRuleMatches || hasNegativeRule & allNegativeRulesMatch;
   }

   /// <summary>
   /// Returns if the object type is ignored based on external filtering file.
   /// </summary>
   /// <param name="objectType">Object type</param>
   /// <param name="objectName">Object Name</param>
   public bool IsSkipped(string objectType, string objectName)
   {
      if (!this.IsActiveFilter)
         return false;
      // The ContainsKey check uses objectType as given, which is case-insensitive, and the
      // m_RegexList lookup below lowercases it; a type with no regex set is not skipped.
      if (!this.m_SelectedObjectsList.ContainsKey(objectType))
         return false;
      if (this.m_SelectedObjectsList[objectType.ToLower()] == null)
         return false;
      if (!this.m_RegexList.TryGetValue(objectType.ToLower(), out HashSet<IIgnoreRulesApproval> listOfRegex))
         return false;
      // The extension is stripped, so "EMP.sql" is tested as "EMP".
      return listOfRegex != null && !this.IsMatch(System.IO.Path.GetFileNameWithoutExtension(objectName), listOfRegex);
   }

   /// <summary>
   /// Gets the list of regex expressions associated with one object type
   /// </summary>
   /// <param name="objectType">Object type</param>
   public IEnumerable<IIgnoreRulesApproval> GetRegexList(string objectType)
   {
      return !this.m_RegexList.ContainsKey(objectType) ? null : this.m_RegexList[objectType];
   }

   /// <summary>
   /// Generates an SQL condition containing the query condition used for get objects from the oracle db.
   /// </summary>
   /// <param name="type">DB type object (table, view, package,...).</param>
   /// <param name="objectName">Name of the object to be exported.</param>
   /// <param name="objectType">Object type in Oracle.</param>
   /// <param name="additionalPart">String with additional added at end of rule</param>
   /// <param name="reverse">Aplies the reverse query conditions</param>
   /// <param name="owners">Additional Owners that must be added in all the queries</param>
   private string BuildComplexQueryCondition(string type, string objectName, string objectType = null, string additionalPart = null, bool reverse = false, string owners = null)
   {
      // Programmatic types with no selection yield "(objectType='TYPE')" so that the whole type is
      // still included when plsqlobjects is combined.
      if (!this.IsActiveFilter)
         return string.Empty;
      if (!this.m_SelectedObjectsList.ContainsKey(type) && !this.m_ProgramaticTypes.Contains(type))
         return string.Empty;
      StringBuilder filter = new StringBuilder();
      // Programmatic types get no leading AND, because GetSqlQueryCondition wraps them in " AND (
      // ... )" itself.
      filter.Append(!this.m_ProgramaticTypes.Contains(type) ? " AND " : string.Empty);
      string str = type == "packageBody" ? "PACKAGE BODY" : type.ToUpper();
      if (!this.m_SelectedObjectsList.ContainsKey(type))
         return "(" + objectType + "='" + str + "')";
      IList<string> selectedObjects = this.m_SelectedObjectsList[type];
      // An empty selection list adds no condition, which keeps every object of that type.
      if (selectedObjects.Count == 0)
         return string.Empty;
      if (additionalPart != null)
      {
         filter.Append("(");
      }
      if (reverse)
      {
         filter.Append(" NOT ");
      }
      filter.Append("(");
      AppendTypeCondition(objectType, type, filter);
      foreach (string pattern in selectedObjects)
      {
         // The first pattern is found by value, so a repeated copy of the first pattern is treated
         // as first again and gets no joining operator.
         if (!selectedObjects.First().Equals(pattern))
         {
            // Negative entries join with AND so that every exclusion applies; the others join with
            // OR.
            filter.Append(pattern.StartsWith("\\!") ? " AND " : " OR ");
            if (this.m_ProgramaticTypes.Contains(type))
            {
               filter.Append("(");
               AppendTypeCondition(objectType, type, filter);
            }
         }
         string condition = this.PrepareFilter(pattern, objectName, reverse, owners);
         if (!string.IsNullOrEmpty(condition))
         {
            filter.Append(condition);
         }
         // Closes the bracket opened for non-first programmatic entries, where each term repeats
         // the type condition.
         if (!selectedObjects.First().Equals(pattern) & this.m_ProgramaticTypes.Contains(type))
         {
            filter.Append(")");
         }
      }
      filter.Append(") ");
      if (additionalPart != null)
      {
         filter.Append(additionalPart);
         filter.Append(")");
      }
      this.m_Logger.Info(string.Format("Generated query condition for type {0} based on filter objects file: {1}", type.ToUpper(), filter));
      return filter.ToString();
   }

   /// <summary>
   /// Prepares the list of regex for every object, based on every case of pattern.
   /// </summary>
   private void PrepareRegexList()
   {
      if (!this.IsPatternsValid())
         return;
      foreach (KeyValuePair<string, IList<string>> selectedObjects in this.m_SelectedObjectsList)
      {
         string key = selectedObjects.Key.ToLower();
         HashSet<IIgnoreRulesApproval> configurationsSet = new HashSet<IIgnoreRulesApproval>();
         foreach (string pattern in selectedObjects.Value)
         {
            configurationsSet.Add(ParseRegexPattern(pattern));
         }
         if (configurationsSet.Count > 0)
         {
            if (this.m_RegexList.ContainsKey(key))
            {
               this.m_RegexList[key] = configurationsSet;
            }
            else
            {
               this.m_RegexList.Add(key, configurationsSet);
            }
         }
      }
   }

   /// <summary>
   /// Validates of all the patterns are valids
   /// </summary>
   private bool IsPatternsValid()
   {
      IgnoreRulesApproval igr = new IgnoreRulesApproval(RegexOptions.IgnoreCase);
      return this.m_SelectedObjectsList.All(patternsList => patternsList.Value.Select(pattern => igr.ValidateRegexPattern(pattern)).All(result => result));
   }

   /// <summary>
   /// Adds the type condiction if they are enabled
   /// </summary>
   /// <param name="objectType">object type</param>
   /// <param name="type">configuration type key</param>
   /// <param name="filter">String with the current filter</param>
   private static void AppendTypeCondition(string objectType, string type, StringBuilder filter)
   {
      if (objectType == null)
         return;
      filter.Append(objectType);
      filter.Append(" = '");
      filter.Append(type == "packageBody" ? "PACKAGE BODY" : type.ToUpper());
      filter.Append("' AND ");
   }

   /// <summary>
   /// Prepares each filter entry adding in the middle all the necessary '*'
   /// </summary>
   /// <param name="pattern">Pattern or expression that it will be applied</param>
   /// <param name="objectName">Object for the equal or regex comparaison</param>
   /// <param name="revers">Needed to apply reverse logic</param>
   /// <param name="owners">Additional Owners that must be added in all the queries</param>
   private string PrepareFilter(string pattern, string objectName, bool revers = false, string owners = null)
   {
      // When owners is set, each term becomes "(owners OR term)", so rows matched by the owners
      // condition pass whatever their name is.
      StringBuilder filter = new StringBuilder();
      bool noOwners = string.IsNullOrEmpty(owners);
      if (pattern.Contains("\\!") || pattern.Contains("\\&"))
      {
         if (!noOwners)
         {
            filter.Append("(");
            filter.Append(owners);
            filter.Append(" OR ");
         }
         filter.Append("(");
         // Parts joined by \& are ANDed; a part that starts with \! is negated. Example:
         // "A\&\!B_.*" gives " objectName='A' AND NOT REGEXP_LIKE(objectName, 'B_.*', 'i')".
         string[] strArray = pattern.Split(new string[1]
         {
            "\\&"
         }, StringSplitOptions.None);
         for (int index = 0; index < strArray.Length; ++index)
         {
            string item = strArray[index];
            string str = item.StartsWith("\\!") ? "NOT" : string.Empty;
            // A negated plain name gets no NOT here; the negation is dropped and the test becomes
            // an equality.
            filter.Append(this.m_ObjectNamesRegexpsList.All(x => x.IsMatch(item)) ? " " + objectName + "='" + item.Replace("\\!", "").ToUpper() + "'" : " " + str + " REGEXP_LIKE(" + objectName + ", '" + EscapeSqlLiteral(item.Replace("\\!", "")) + "', 'i')");
            // The last part is found by value, so a part equal to the last one gets no " AND "
            // after it.
            if (!strArray.Last().Equals(item))
            {
               filter.Append(" AND ");
            }
         }
         filter.Append(noOwners ? ")" : "))");
      }
      else
      {
         // In reverse mode an empty pattern becomes a single space. A single space fails the name
         // regexes, so it becomes REGEXP_LIKE(x, ' ', 'i') rather than x=''.
         if (revers && pattern == "")
            pattern = " ";
         if (!noOwners)
         {
            filter.Append("(");
            filter.Append(owners);
            filter.Append(" OR ");
         }
         // Plain names are upper-cased for the equality test, while regexes match
         // case-insensitively through the 'i' flag.
         filter.Append(this.m_ObjectNamesRegexpsList.All(x => x.IsMatch(pattern)) ? objectName + "='" + pattern.ToUpper() + "'" : "REGEXP_LIKE(" + objectName + ", '" + EscapeSqlLiteral(pattern) + "', 'i')");
         if (!noOwners)
         {
            filter.Append(")");
         }
      }
      return filter.ToString();
   }

   /// <summary>
   /// Escapes single quotes so the value can be used inside an SQL string literal.
   /// </summary>
   /// <param name="value">Value to be escaped.</param>
   private static string EscapeSqlLiteral(string value)
   {
      // Only single quotes are doubled; the equality branch in PrepareFilter does not call this.
      return value.Replace("'", "''");
   }

   /// <summary>
   /// Parses the regex we have from the pattern.
   /// </summary>
   /// <param name="pattern">Pattern to be parsed.</param>
   private static IIgnoreRulesApproval ParseRegexPattern(string pattern)
   {
      IgnoreRulesApproval igr = new IgnoreRulesApproval(RegexOptions.IgnoreCase);
      return igr.PrepareRegex(pattern);
   }

   /// <summary>
   /// Initialices all objects variables.
   /// </summary>
   private void Init()
   {
      // These regexes decide whether a pattern is a plain name. They must exist before any load or
      // filter call, which is why every constructor calls Init first.
      this.m_ObjectNamesRegexpsList = FilteringDataSource.s_PatternsList.Select(x => new Regex(x, RegexOptions.Compiled | RegexOptions.IgnoreCase)).ToList();
   }
}
