using System.Collections.Generic;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using Backend.Tests.Parser;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Used variables: names read around a region, folded to their declared spelling.</summary>
    public class ParserRewriterTests
    {
        [Fact]
        public void VariablesAroundARegionAreReportedUnderTheirDeclaredNameAndAnUndeclaredOneHasNoDeclaration()
        {
            const string script = "DECLARE @Total INT\nSELECT @total\nSELECT @TOTAL\nSELECT @Total + @x\n";
            int region = script.IndexOf("SELECT @TOTAL");
            var used = new UsedVariableAnalysis(false);

            AnalysisTests.Analyse(script, used);

            var above = new List<string>();
            var below = new List<string>();
            Assert.Equal(new[] { "@Total" }, used.VariablesUsedInRegion(region, "SELECT @TOTAL".Length, above, below));
            Assert.Equal(new[] { "@Total" }, above);
            Assert.Equal(new[] { "@Total", "@x" }, below);
            Assert.NotNull(used.DeclarationForVariableUsedInBlock("@TOTAL", region, 1));
            Assert.Null(used.DeclarationForVariableUsedInBlock("@x", region, 1));
        }
    }
}
