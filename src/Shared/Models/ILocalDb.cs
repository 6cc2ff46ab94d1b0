/*
 * Declares generic save, fetch, delete and delete-all operations over a local store for Entity
 * types. Every method except SaveItem also requires a parameterless constructor.
 */
using System.Collections.Generic;

namespace Shared.Models
{
	public interface ILocalDb
	{
		int SaveItem<T>(T item) where T : Entity;
		IEnumerable<T> GetItems<T>() where T : Entity, new();
		T GetItem<T>(int id) where T : Entity, new();
		int DeleteItem<T>(int id) where T : Entity, new();
		void DeleteAll<T>() where T : Entity, new();
		T GetFirstItem<T>() where T : Entity, new();
	}
}
