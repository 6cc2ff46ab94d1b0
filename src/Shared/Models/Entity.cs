/*
 * Base for locally stored rows: gives each an auto-increment integer Id key.
 */
using SQLiteShared;

namespace Shared.Models
{
	public class Entity : IEntity
	{
		/// <summary>
		/// Идентификатор.
		/// </summary>
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
	}
}
