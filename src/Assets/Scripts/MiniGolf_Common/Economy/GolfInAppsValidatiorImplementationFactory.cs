/*
 * Adds a GolfServerInappValidator component to the given GameObject and returns it as the
 * validator implementation.
 */
using UnityEngine;


namespace JalneLio.Store.Factories {

    public class GolfInAppsValidatiorFactory {

        public GolfInAppsValidatiorFactory() {
        }

        public JalneLio.Validation.ValidatorImplementation CreateValidator(GameObject gameObject) {
            return gameObject.AddComponent<JalneLio.Validation.Implementations.GolfServerInappValidator>();
        }
    }

}
