/*
 * Requires implementers to expose a readable and writable integer Id.
 */
namespace Shared.Models
{
	public interface IEntity
	{
		int Id { get; set; }
	}
}
