namespace Shared.Models.Local
{
    /// <summary>
    /// Последнее показанное событие квартиры.
    /// </summary>
    public class ClearEvents : Entity
    {
        public string RoomId { get; set; }
        public int LastEventId { get; set; }
    }
}
