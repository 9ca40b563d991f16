/*
 * Builds a list of IOption objects by reflecting over one or more option holders, then serves as a
 * plain IList over them. For a holder that is an enum value, one EnumFlagOption is made for each
 * enum field that carries an OptionDescriptionAttribute, and all of them share one EnumReflector.
 * For any other object, one FieldOption is made for each public or non-public instance field that
 * carries the attribute. A ResourceManager reaches the options only when the source kind is
 * Resource. After construction the IList members accept any object, so items need not be IOption.
 */
using System;
using System.Collections;
using System.Resources;

namespace DependencyTracker.Core
{
    internal class OptionCollection : IEnumerable, IList, ICollection, IOptionCollection
    {
        /// <summary>
        /// This records the source kind passed to LoadOptions at construction.
        /// </summary>
        protected SourceKind sourceKind;

        /// <summary>
        /// Every list operation delegates here. Order follows the holders as given: enum fields in
        /// reflector order, and instance fields in the order GetFields returns them.
        /// </summary>
        protected ArrayList items = new ArrayList();

        public bool IsReadOnly => false;

        public object this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        /// <summary>
        /// A single holder is wrapped in a one-element array so that every constructor shares the
        /// LoadOptions path.
        /// </summary>
        public OptionCollection(object options, SourceKind descType)
        {
            this.LoadOptions(new object[1]
            {
                options
            }, descType, null);
        }

        public OptionCollection(object[] options, SourceKind descType)
        {
            this.LoadOptions(options, descType, null);
        }

        public OptionCollection(object options, SourceKind descType, ResourceManager resourceManager)
        {
            this.LoadOptions(new object[1]
            {
                options
            }, descType, resourceManager);
        }

        public OptionCollection(object[] options, SourceKind descType, ResourceManager resourceManager)
        {
            this.LoadOptions(options, descType, resourceManager);
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }

        public void Insert(int index, object item)
        {
            this.items.Insert(index, item);
        }

        public void Remove(object value)
        {
            this.items.Remove(value);
        }

        public bool Contains(object @object)
        {
            return this.items.Contains(@object);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public int IndexOf(object @object)
        {
            return this.items.IndexOf(@object);
        }

        public int Add(object value)
        {
            return this.items.Add(value);
        }

        public bool IsFixedSize => false;

        public bool IsSynchronized => false;

        public int Count => this.items.Count;

        public void CopyTo(Array array, int index)
        {
            this.items.CopyTo(array, index);
        }

        /// <summary>
        /// Reading SyncRoot throws NotSupportedException, so callers cannot lock on it;
        /// IsSynchronized is false as well.
        /// </summary>
        public object SyncRoot => throw new NotSupportedException();

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        protected virtual void LoadOptions(object[] options, SourceKind kind, ResourceManager resourceManager)
        {
            this.sourceKind = kind;
            // Any other kind drops the manager, so the options take their texts straight from the
            // attribute.
            if (kind != SourceKind.Resource)
            {
                resourceManager = null;
            }
            foreach (object obj in options)
            {
                Type type = obj.GetType();
                if (type.IsEnum)
                {
                    // One reflector serves all flag options of this enum value, so setting one
                    // flag changes the combined value the others read.
                    EnumReflector reflector = new EnumReflector(obj);
                    foreach (EnumField descriptionEnumPair in reflector)
                    {
                        object[] customAttributes = descriptionEnumPair.GetInheritedAttributes(typeof(OptionDescriptionAttribute));
                        if (customAttributes != null && customAttributes.Length != 0)
                        {
                            // Only the first attribute returned is used; members with none get no
                            // option.
                            OptionDescriptionAttribute attribute = (OptionDescriptionAttribute)customAttributes[0];
                            EnumFlagOption descriptionForEnum = new EnumFlagOption(reflector, descriptionEnumPair, attribute, resourceManager);
                            this.AddOption(descriptionForEnum);
                        }
                    }
                    // An enum holder is not also scanned for fields.
                    continue;
                }
                // With these flags, GetFields does not return private fields declared in base
                // classes, so such fields never become options.
                System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                foreach (System.Reflection.FieldInfo reflectionInfo in fields)
                {
                    object[] customAttributes2 = reflectionInfo.GetCustomAttributes(typeof(OptionDescriptionAttribute), inherit: true);
                    if (customAttributes2 != null && customAttributes2.Length != 0)
                    {
                        OptionDescriptionAttribute attribute2 = (OptionDescriptionAttribute)customAttributes2[0];
                        FieldOption descriptionForReflectionField = new FieldOption(type, obj, reflectionInfo, attribute2, resourceManager);
                        this.AddOption(descriptionForReflectionField);
                    }
                }
            }
        }

        /// <summary>
        /// This is the single point where options are appended, and subclasses can override it to
        /// filter or wrap them.
        /// </summary>
        protected virtual void AddOption(IOption option)
        {
            this.items.Add(option);
        }
    }
}
