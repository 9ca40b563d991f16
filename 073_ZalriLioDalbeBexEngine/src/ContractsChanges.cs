/*
 * Keeps the contracts to create, drop and alter and a contract-to-contract map, all created empty.
 * The three collections share one caseSensitive flag, while the map uses Contract's default
 * equality.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ContractsChanges
    {
        public ContractsChanges(bool caseSensitive)
        {
            ContractsToCreate = new Contracts(caseSensitive);
            ContractsToDrop = new Contracts(caseSensitive);
            ContractsToAlter = new Contracts(caseSensitive);
            ContractTargets = new Dictionary<Contract, Contract>();
        }

        public Contracts ContractsToCreate { get; }
        public Contracts ContractsToDrop { get; }
        public Contracts ContractsToAlter { get; }
        public Dictionary<Contract, Contract> ContractTargets { get; }
    }
}
