/*
 * One logged change of a value: time, label, old and new text, and object kind.
 */
using System;

namespace Shared.Models
{
	public class ScadaLogModel : Entity
	{
		public DateTime Date { get; set; }
		public string Key { get; set; }

		public string PreviousValue { get; set; }
		public string NextValue { get; set; }
		public string TypeObject { get; set; }
	}
}
