/*
 * Reads and writes an XML project file that lists product upgrade codes in three groups, then
 * applies those groups to a set of products as default-selection and advertise-only flags. Load
 * and Save go through the generic file serializer below. PutDefaultSettingOnProducts indexes the
 * products by upgrade code, maps each group's codes to products, and returns every product it
 * marked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;

namespace ZalriLio.InstallerEngine.ProjectItems;

[XmlRoot("Project")]
public class ProjectItemsXml
{
    private string m_IntroductionText;

    public string IntroductionText
    {
        get
        {
            return m_IntroductionText;
        }
        set
        {
            m_IntroductionText = value;
        }
    }

    /// <summary>
    /// Each list is written as a named element holding one Item element per Guid; the properties
    /// are get-only, so deserialization adds to the instances created in the constructor.
    /// </summary>
    [XmlArray("PrimaryItems")]
    [XmlArrayItem(ElementName = "Item", Type = typeof(Guid))]
    public Collection<Guid> PrimaryItems { get; }

    [XmlArray("SecondaryItems")]
    [XmlArrayItem(ElementName = "Item", Type = typeof(Guid))]
    public Collection<Guid> SecondaryItems { get; }

    [XmlArray("AdvertiseOnlyItems")]
    [XmlArrayItem(ElementName = "Item", Type = typeof(Guid))]
    public Collection<Guid> AdvertiseOnlyItems { get; }

    /// <summary>
    /// Creating the collections here means they are never null, even after reading a file that
    /// omits a list.
    /// </summary>
    public ProjectItemsXml()
    {
        PrimaryItems = new Collection<Guid>();
        SecondaryItems = new Collection<Guid>();
        AdvertiseOnlyItems = new Collection<Guid>();
    }

    public static ProjectItemsXml Load(string filename)
    {
        return new FileXmlSerializer<ProjectItemsXml>().Deserialise(filename);
    }

    /// <summary>
    /// Example: products A, B and C with PrimaryItems {A}, SecondaryItems empty and
    /// AdvertiseOnlyItems {C} give A selected, B and C unselected, and C also advertise-only. Codes
    /// in the lists that match no product are skipped.
    /// </summary>
    public void PutDefaultSettingOnProducts(ICollection<Product> products, out IEnumerable<Product> defaultMarkedProducts)
    {
        Dictionary<Guid, Product> productsByUpgradeCode = new Dictionary<Guid, Product>(products.Count);
        foreach (Product product in products)
        {
            // Products that share an upgrade code collapse to the last one seen.
            productsByUpgradeCode[product.UpgradeCode] = product;
        }
        List<Product> primaryProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(PrimaryItems, (Guid g) => productsByUpgradeCode.ContainsKey(g)), (Guid g) => productsByUpgradeCode[g]));
        List<Product> secondaryProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(SecondaryItems, (Guid g) => productsByUpgradeCode.ContainsKey(g)), (Guid g) => productsByUpgradeCode[g]));
        // Any product whose code appears in neither the primary nor the secondary list is treated
        // as secondary, so it ends up unselected.
        secondaryProducts.AddRange(System.Linq.Enumerable.Select(System.Linq.Enumerable.Except(productsByUpgradeCode.Keys, System.Linq.Enumerable.Concat(PrimaryItems, SecondaryItems)), (Guid g) => productsByUpgradeCode[g]));
        List<Product> advertiseOnlyProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(AdvertiseOnlyItems, (Guid g) => productsByUpgradeCode.ContainsKey(g)), (Guid g) => productsByUpgradeCode[g]));
        // The flags are set inside Select, and ToList forces that to run at once and to mutate the
        // products passed in.
        List<Product> selectedProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(primaryProducts, (Product x) => {
            x.SelectByDefault = true;
            return x;
        }));
        List<Product> unselectedProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(secondaryProducts, (Product x) => {
            x.SelectByDefault = false;
            return x;
        }));
        List<Product> advertisedProducts = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(advertiseOnlyProducts, (Product x) => {
            x.AdvertiseOnly = true;
            return x;
        }));
        // Union drops repeated entries, so a product in several lists appears once. A product
        // listed as both primary and secondary ends up unselected, because the unselected pass
        // runs after the selected one.
        defaultMarkedProducts = System.Linq.Enumerable.Union(System.Linq.Enumerable.Union(selectedProducts, unselectedProducts), advertisedProducts);
    }

    public void Save(string filename)
    {
        new FileXmlSerializer<ProjectItemsXml>().Serialise(filename, this);
    }
}

/// <summary>
/// Deserialise opens an existing file for reading, and Serialise creates or truncates the target
/// file before writing.
/// </summary>
public class FileXmlSerializer<T>
{
    private readonly XmlSerializer m_Serializer = new XmlSerializer(typeof(T));

    public T Deserialise(string filename)
    {
        using FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
        return (T)m_Serializer.Deserialize(stream);
    }

    public void Serialise(string filename, T obj)
    {
        using FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
        m_Serializer.Serialize(stream, obj);
    }
}
