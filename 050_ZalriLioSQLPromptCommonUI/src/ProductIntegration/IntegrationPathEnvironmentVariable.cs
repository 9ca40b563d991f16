/*
 * Maps a product to the name of the environment variable that can override its integration
 * directory. The private constructor accepts only known products and throws NotSupportedException
 * otherwise. The implicit conversion lets an instance be passed wherever a string name is
 * expected.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration
{
    internal sealed class IntegrationPathEnvironmentVariable
    {
        private readonly string _environmentVariableName;

        public static IntegrationPathEnvironmentVariable For(Product product)
        {
            return new IntegrationPathEnvironmentVariable(product);
        }

        private IntegrationPathEnvironmentVariable(Product product)
        {
            switch (product)
            {
                case Product.SqlDependencyTracker:
                    var productCode = "SDT";
                    // For the dependency tracker this gives
                    // ZALRILIO_SQLPROMPT_INTEGRATIONPATH_SDT.
                    _environmentVariableName = "ZALRILIO_SQLPROMPT_INTEGRATIONPATH_" + productCode;
                    break;
                default:
                    throw new NotSupportedException($"Unsupported product '{product}'");
            }
        }

        public static implicit operator string(IntegrationPathEnvironmentVariable environmentVariable) => environmentVariable._environmentVariableName;
    }
}
