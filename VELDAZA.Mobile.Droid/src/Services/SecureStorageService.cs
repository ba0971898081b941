/*
 * Stores values under string keys in one private SharedPreferences file, serialized with Json.NET.
 * Get reads the JSON back into the requested type, so a value must be read as the type it was
 * stored as.
 */
using Android.Content;
using Newtonsoft.Json;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Keeps each value as JSON in the app's private shared preferences, so the signed-in token
    /// outlives the process.
    /// </summary>
    public class SecureStorageService : ISecureStorageService
    {
        public const string PreferencesName = "secure_storage";
        private readonly Context _context;

        public SecureStorageService(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// The preferences object is looked up on each access rather than kept in a field.
        /// </summary>
        private ISharedPreferences Preferences => _context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        public T Get<T>(string key)
        {
            var json = Preferences.GetString(key, null);
            // A missing key gives default(T), which is null for reference types and 0 or false for
            // value types.
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        public void Add<T>(string key, T data)
        {
            // Commit writes to storage before returning; a value already stored under the key is
            // replaced.
            Preferences.Edit().PutString(key, JsonConvert.SerializeObject(data)).Commit();
        }

        public void Remove(string key)
        {
            // Removing a key that is absent does nothing.
            Preferences.Edit().Remove(key).Commit();
        }
    }
}
