/*
 * Extends IEntity with a second writable integer, ServerId, alongside the inherited Id.
 */
namespace Shared.Models
{
	public interface ILocalAndServer : IEntity
	{
		int ServerId { get; set; }
	}
}
