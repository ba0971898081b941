/*
 * SQLite row for a user keyed by email, with consumer id and guid; the constructor gives it a
 * fresh settings object so Settings is not null.
 */
using SQLite.Net.Attributes;
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class User
    {
        [PrimaryKey]
        public string Email { get; set; }

        public long ConsumerId { get; set; }
        public UserSettings Settings { get; set; }
        public Guid UserGuid { get; set; }

        public User()
        {
            Settings = new UserSettings();
        }
    }
}
