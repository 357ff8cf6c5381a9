/*
 * Combines hide, show, get and type-handling contracts with debug instance names and active-object
 * listing.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ISystem : IHideable, IShowable, IGettable, ITypeHandler
{
    string[] GetAllInstancesForDebug();

    List<UIObject> GetAllActiveObjects();
}
