/*
 * One meter reading from the server: label, unit, identifier and a nullable value.
 */
namespace Shared.Models.Server
{
    public class Counter
    {
        public string Title { get; set; }
        public decimal? Value { get; set; }
        public string Measure { get; set; }
        public string Identifier { get; set; }
    }
}
