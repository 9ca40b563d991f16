using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace ZalriLio.Honeycomb.Switcher.Interface
{
    /// <summary>
    /// A data source or project handed from one program to another through the product switcher.
    /// It carries the name of its own class, which the receiving program switches on.
    /// </summary>
    public abstract class ProductContext
    {
        protected ProductContext()
        {
            ProductContextClassName = GetType().Name;
        }

        public string ProductContextClassName { get; }

        /// <summary>
        /// Reads the context another program wrote for "/switcher": a JSON object whose
        /// ProductContextClassName names its class among the Contexts, whose constructor takes
        /// the other properties.
        /// </summary>
        public static ProductContext DeserializeFromFile(string path)
        {
            var json = JObject.Parse(File.ReadAllText(path));
            var type = typeof(ProductContext).Assembly.GetType(typeof(ProductContext).Namespace + ".Contexts." + (string)json[nameof(ProductContextClassName)], true);
            return (ProductContext)json.ToObject(type);
        }
    }

    /// <summary>What a switcher entry offers.</summary>
    public enum ProductContextTypes
    {
        ComparisonProject,
        LiveDatabase,
        SourceControl,
        Snapshot,
        Backup,
        ScriptsFolder,
        /// <summary>The database the source-control add-in has bound (its switcher's one entry).</summary>
        ExistingDatabase
    }

    /// <summary>The programs the switcher knows; only those the tree names.</summary>
    public enum KnownProgram
    {
        /// <summary>The dependency tracker (050's PathProvider looks up its install folder).</summary>
        Sdt,
        /// <summary>The source-control add-in in the management studio (its switcher's own program).</summary>
        SscSsms
    }

    /// <summary>A program the switcher can start.</summary>
    public interface ISwitcherProgram
    {
        string ExecutablePath { get; }
    }

    /// <summary>One entry of the switcher's list: its label and what it offers.</summary>
    public interface IProductSwitcherContext
    {
        string Name { get; }

        ProductContextTypes ContextType { get; }
    }

    /// <summary>
    /// A switcher entry that either builds a context for the other program when chosen, or (for
    /// the comparison project) runs an action with the chosen program.
    /// </summary>
    public class SwitcherContext : IProductSwitcherContext
    {
        public SwitcherContext(string name, ProductContextTypes contextType, Func<ProductContext> createContext)
        {
            Name = name;
            ContextType = contextType;
            CreateContext = createContext;
        }

        public SwitcherContext(string name, ProductContextTypes contextType, Action<ISwitcherProgram> runWithProgram)
        {
            Name = name;
            ContextType = contextType;
            RunWithProgram = runWithProgram;
        }

        public string Name { get; }

        public ProductContextTypes ContextType { get; }

        public Func<ProductContext> CreateContext { get; }

        public Action<ISwitcherProgram> RunWithProgram { get; }
    }
}
