/*
 * Signed-in user as kept locally; Services.Login fills Name, Token and DateTime, using
 * "NotInternet" when offline.
 */
using System;

namespace Shared.Models
{
	public class LocalUser : Entity
	{
		public string Name { get; set; }
		public string Surname { get; set; }
		public string Phone { get; set; }

		public string Patronymic { get; set; }
		public string Email { get; set; }
		public string Token { get; set; }
		public DateTime DateTime { get; set; }

		public LocalUser()
		{
			
		}
	}
}
