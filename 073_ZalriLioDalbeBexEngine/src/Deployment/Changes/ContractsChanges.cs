/*
 * Collects contracts to create, drop and alter, each built with the shared caseSensitive flag,
 * plus a dictionary pairing contracts with contracts.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ContractsChanges
    {
        public Contracts ContractsToCreate { get; private set; }
        public Contracts ContractsToDrop { get; private set; }
        public Contracts ContractsToAlter { get; private set; }

        /// <summary>
        /// Gets no case flag, so keys match by Contract's own equality; Add throws on a repeated
        /// key while the indexer overwrites the stored value.
        /// </summary>
        public Dictionary<Contract, Contract> ContractTargets { get; private set; }


        public ContractsChanges(bool caseSensitive)
        {
            ContractsToCreate = new Contracts(caseSensitive);
            ContractsToDrop = new Contracts(caseSensitive);
            ContractsToAlter = new Contracts(caseSensitive);
            this.ContractTargets = new Dictionary<Contract, Contract>();
        }
    }
}
