/*
 * Declares a store of UnityEngine.Object resources with type checks, lookups by type or name, and
 * folder loading.
 */
using System;
using UnityEngine;
using System.Collections.ObjectModel;

public interface IDatabase
{
	bool HandlesTypeOf<T>() where T : UnityEngine.Object;

	ReadOnlyCollection<T> GetAllResourcesOfType<T>() where T : UnityEngine.Object;

	T Get<T>(string name) where T : UnityEngine.Object;

	void CheckAllResources();

	void Load(string filters, string[] searchInFolders);
}
