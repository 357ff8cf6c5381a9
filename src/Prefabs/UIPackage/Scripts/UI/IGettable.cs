/*
 * Declares a generic Get constrained to UIObject subtypes, returning the requested type.
 */
using UnityEngine;

public interface IGettable
{
    K Get<K>() where K : UIObject;

}
