// Stand-in for the JalneLio store factory: gives the platform's store, here the billing stand-in.
using UnityEngine;
using JalneLio.Store.Implementations;

namespace JalneLio.Store.Factories
{
    public class Dalvitix_StoreImplementationFactory
    {
        public StoreImplementation CreateImplementation(GameObject gameObject)
        {
            return gameObject.AddComponent<BillingStore>();
        }
    }
}
