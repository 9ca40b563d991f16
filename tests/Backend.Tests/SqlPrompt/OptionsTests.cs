using System.Collections.Generic;
using System.IO;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Options classes built at run time by OptionsBase (Reflection.Emit, here under Mono):
    /// attribute defaults, batched change events under a lock, XML round trip.
    /// </summary>
    [Collection("v1 options")]
    public class OptionsTests
    {
        [Fact]
        public void EmittedOptionsStartAtTheirDefaultsBatchChangesAndRoundTripAsXml()
        {
            var options = OptionsBase.CreateInstance<LayoutOptions>();
            Assert.Equal(AutoCasingBehaviour.ForceUpperCase, options.ReservedWordsCasing);

            var changed = new List<string>();
            options.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            using (options.Lock())
            {
                options.ReservedWordsCasing = AutoCasingBehaviour.ForceLowerCase;
                options.IndentationAmount = 2;
                Assert.Empty(changed);
            }
            Assert.Equal(new[] { "ReservedWordsCasing", "IndentationAmount" }, changed);

            var xml = new StringWriter();
            options.Serialize(xml);
            var read = OptionsBase.ReadOptions<LayoutOptions>(new StringReader(xml.ToString()));
            Assert.Equal(AutoCasingBehaviour.ForceLowerCase, read.ReservedWordsCasing);
            Assert.Equal(2, read.IndentationAmount);
        }

        [Fact]
        public void ANonPositiveTabSizeIsRejected()
        {
            var options = OptionsBase.CreateInstance<LayoutOptions>();

            Assert.Throws<System.ArgumentOutOfRangeException>(() => options.TabSize = 0);
            Assert.Equal(4, options.TabSize);
        }

        public abstract class OtherTypeDefaultOptions : OptionsBase
        {
            [Option(DefaultValue = 0.5)]
            public abstract float Ratio { get; set; }

            [Option(DefaultValue = 2)]
            public abstract AutoCasingBehaviour Casing { get; set; }
        }

        [Fact]
        public void AnAttributeDefaultOfAnotherTypeTakesThePropertysType()
        {
            var options = OptionsBase.CreateInstance<OtherTypeDefaultOptions>();

            Assert.Equal(0.5f, options.Ratio);
            Assert.Equal(AutoCasingBehaviour.ForceLowerCase, options.Casing);
        }
    }
}
