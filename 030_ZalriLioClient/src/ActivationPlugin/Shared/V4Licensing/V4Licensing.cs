/*
 * Converts licence data between the domain types (LicensedProduct, ProductInformation,
 * ProductFeature) and classes that XmlSerializer can read and write. Each binding class has a
 * static ToBindings method that builds the XML form from the domain object and a FromBindings
 * method that rebuilds the domain object from it. Products are written as attributes, with their
 * features as repeated "feature" child elements. Utf8StringWriter lets the serialized XML be
 * collected into a StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Zalrilio.Client.Common;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared.V4Licensing
{
    /// <summary>
    /// StringWriter reports UTF-16 by default, and an XmlWriter writes its writer's Encoding into
    /// the XML declaration, so this override makes that declaration say utf-8 while the text still
    /// goes into the StringBuilder.
    /// </summary>
    public class Utf8StringWriter: StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb)
        { }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }

    [Serializable]
    public class V4Feature
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// XmlSerializer leaves out the count attribute when Count equals this default of 1. On
        /// reading, a missing attribute leaves the int at 0, which FromBindings raises back to 1.
        /// </summary>
        [XmlAttribute(AttributeName = "count")]
        [DefaultValue(1)]
        public int Count { get; set; }

        public static V4Feature ToBindings(ProductFeature productFeature)
        {
            return new V4Feature { Name = productFeature.Name, Count = productFeature.Count };
        }

        public static ProductFeature FromBindings(V4Feature feature)
        {
            // Clamps the count to at least 1, so a read Count of 0 or -2 becomes 1.
            return new ProductFeature(feature.Name, Math.Max(feature.Count, 1));
        }
    }

    [Serializable]
    public class V4LicensedProduct
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "code")]
        public int Code { get; set;  }

        [XmlAttribute(AttributeName = "majorVersion")]
        public int MajorVersion { get; set; }

        [XmlAttribute(AttributeName = "minorVersion")]
        public int MinorVersion { get; set; }

        [XmlElement(ElementName = "feature")]
        public List<V4Feature> Features { get; set; }

        /// <summary>
        /// Copies the nested ProductInformation fields into flat attributes and converts each
        /// feature into a new list.
        /// </summary>
        public static V4LicensedProduct ToBindings(LicensedProduct licensedProduct)
        {
            return new V4LicensedProduct
            {
                Name = licensedProduct.Product.ProductName,
                Code = licensedProduct.Product.ProductCode,
                MajorVersion = licensedProduct.Product.MajorVersion,
                MinorVersion = licensedProduct.Product.MinorVersion,
                Features = new List<V4Feature>(licensedProduct.Features.Select(V4Feature.ToBindings)),
            };
        }

        public static LicensedProduct FromBindings(V4LicensedProduct licensedProduct)
        {
            return new LicensedProduct(new ProductInformation
            {
                ProductName = licensedProduct.Name,
                ProductCode = licensedProduct.Code,
                MajorVersion = licensedProduct.MajorVersion,
                MinorVersion = licensedProduct.MinorVersion,
            },
                licensedProduct.Features.Select(V4Feature.FromBindings));
        }
    }

    [Serializable]
    public class V4UsageConstraints
    {
        /// <summary>
        /// Each constraint is kept as raw element text, and no mapping methods exist for this type.
        /// </summary>
        [XmlElement(ElementName = "machineHash")]
        public string MachineHash { get; set; }

        [XmlElement(ElementName = "inMicrosoftProduct")]
        public string InMicrosoftProduct { get; set; }

        [XmlElement(ElementName = "portable")]
        public string Portable { get; set; }

        [XmlElement(ElementName = "machineName")]
        public string MachineName { get; set; }

        [XmlElement(ElementName = "domainName")]
        public string DomainName { get; set; }
    }
}
