using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Database;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using SQLite.Net.Async;

namespace VELDAZA.Mobile.Core.Services.DataAccess
{
    public class JGMobileDBAsync
    {
        private ISerializationHelper _serializationHelper;
        private SQLiteAsyncConnection _connection;
        // Every call waits for the tables, so none can run before they exist.
        private readonly Task _initialization;

        /// <summary>
        /// Initialize is started here but not awaited, so the constructor returns at once and a
        /// failure in it surfaces only when a method awaits _initialization.
        /// </summary>
        public JGMobileDBAsync(ISerializationHelper serializationHelper, ISQLite sqlite)
        {
            _serializationHelper = serializationHelper;
            _connection = sqlite.GetAsyncConnection();

            _initialization = Initialize();
        }
        
        public async Task Initialize()
        {
            await _connection.CreateTableAsync<Storage>().ConfigureAwait(false);
            await _connection.CreateTableAsync<FundraisingPagesStorage>().ConfigureAwait(false);
            await _connection.CreateTableAsync<ImageStorage>().ConfigureAwait(false);
            await SetCustomPragmasManually();
        }

        public async Task<User> GetUserAsync(string email)
        {
            await _initialization;
            // Takes the first row for the email and rebuilds the user from its JSON, or returns
            // null when there is no row.
            var storage = await _connection.Table<Storage>().Where(s => s.Email == email).FirstOrDefaultAsync();
            return storage != null ?_serializationHelper.DeserializeObject<User>(storage.UserJson) : null;
        }

        /// <summary>
        /// Upserts by the user's email: a missing row is inserted and then updated with the same
        /// values, while an existing row has its JSON replaced and is updated.
        /// </summary>
        public async Task SaveUserAsync(User user)
        {
            await _initialization;
            var storage = await _connection.Table<Storage>().Where(s => s.Email == user.Email).FirstOrDefaultAsync();
            var insert = false;
            if (storage == null)
            {
                storage = new Storage { Email = user.Email };
                insert = true;
            }
            var userJson = _serializationHelper.SerializeObject(user);
            storage.UserJson = userJson;

            if (insert)
                await _connection.InsertAsync(storage).ConfigureAwait(false);

            await _connection.UpdateAsync(storage).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds an in-memory user with empty settings; nothing is stored until the caller passes
        /// it to SaveUserAsync.
        /// </summary>
        public User CreateNewUser(string email)
        {
            return new User { Email = email, Settings = new UserSettings { NotificationSettings = new NotificationSettings() } };
        }

        /// <summary>
        /// The whole page list is serialized into one JSON string on the email's row, replacing any
        /// earlier list rather than merging with it.
        /// </summary>
        public async Task SaveFundraisingPages(string email, ThreadSafeList<FundraisingPage> pages)
        {
            await _initialization;
            var fpStorage = await _connection.Table<FundraisingPagesStorage>().Where(s => s.Email == email).FirstOrDefaultAsync();
            var insert = false;
            if (fpStorage == null)
            {
                fpStorage = new FundraisingPagesStorage() { Email = email };
                insert = true;
            }
            var pagesJson = _serializationHelper.SerializeObject(pages);
            fpStorage.PagesJson = pagesJson;

            if (insert)
                await _connection.InsertAsync(fpStorage).ConfigureAwait(false);

            await _connection.UpdateAsync(fpStorage).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing has been saved for the email.
        /// </summary>
        public async Task<ThreadSafeList<FundraisingPage>> GetFundraisingPages(string email)
        {
            await _initialization;
            ThreadSafeList<FundraisingPage> pages = null;
            var fundraisingPagesStorage = await _connection.Table<FundraisingPagesStorage>().Where(s => s.Email == email).FirstOrDefaultAsync();
            if (fundraisingPagesStorage != null)
            {
                pages =
                    _serializationHelper.DeserializeObject<ThreadSafeList<FundraisingPage>>(fundraisingPagesStorage.PagesJson);
            }
          return pages;
        }

        /// <summary>
        /// Upserts the image bytes by id: inserts when no row has that id, otherwise replaces the
        /// bytes and updates; GetImage returns null for an unknown id.
        /// </summary>
        public async Task SaveImage(string id, byte[] image)
        {
            await _initialization;
            var storage = await _connection.Table<ImageStorage>().Where(s => s.Id == id).FirstOrDefaultAsync();
            if (storage == null)
            {
                storage = new ImageStorage
                {
                    Id = id,
                    Image = image,
                };
                await _connection.InsertAsync(storage).ConfigureAwait(false);
            }
            else
            {
                storage.Image = image;
                await _connection.UpdateAsync(storage).ConfigureAwait(false);
            }
        }

        public async Task<byte[]> GetImage(string id)
        {
            await _initialization;
            var image = await _connection.Table<ImageStorage>().Where(s => s.Id == id).FirstOrDefaultAsync();
            return image != null ? image.Image : null;
        }

        /// <summary>
        /// Each type T gets its own Storage&lt;T&gt; table, created on every call before the
        /// lookup, and the key is prefixed with the type name, so key "prefs" with T UserSettings
        /// is stored as "UserSettings-prefs". The row is then inserted or updated with freshly
        /// serialized data.
        /// </summary>
        public async Task Save<T>(string key, T data) where T : new()
        {
            await _initialization;
            key = this.PrependKeyWithObjectName<T>(key);
            await _connection.CreateTableAsync<Storage<T>>();
            var storage = await _connection.Table<Storage<T>>().Where(s => s.Key == key).FirstOrDefaultAsync();
            if (storage == null)
            {
                storage = new Storage<T>
                {
                    Key = key,
                    SerializedData = _serializationHelper.SerializeObject(data),
                };
                await _connection.InsertAsync(storage).ConfigureAwait(false);
            }
            else
            {
                storage.SerializedData = _serializationHelper.SerializeObject(data);
                await _connection.UpdateAsync(storage).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Uses the same prefixed key and per-type table as Save, and returns default(T), which is
        /// null for a class, when no row matches.
        /// </summary>
        public async Task<T> Get<T>(string key) where T : new()
        {
            await _initialization;
            key = this.PrependKeyWithObjectName<T>(key);
            await _connection.CreateTableAsync<Storage<T>>();
            var item = await _connection.Table<Storage<T>>().Where(s => s.Key == key).FirstOrDefaultAsync();
            return item != null ? _serializationHelper.DeserializeObject<T>(item.SerializedData) : default(T);
        }

        /// <summary>
        /// Counts every row in T's table, so T must be a type the connection maps to a table.
        /// </summary>
        public async Task<int> CountAsync<T>() where T : class
        {
            await _initialization;
            return await _connection.Table<T>().CountAsync();
        }

        /// <summary>
        /// Uses the text after the last dot of the full type name; for a generic type this comes
        /// from the last type argument, so List&lt;Donation&gt; yields "Donation]" and stays
        /// distinct from Donation.
        /// </summary>
        private string PrependKeyWithObjectName<T>(string key)
        {
            var prependKey = typeof(T).ToString().Split('.').Last() + "-" + key;
            return prependKey;
        }

        internal async Task SetCustomPragmasManually()
        {
            var pragmas = new List<string>() { "PRAGMA journal_mode=WAL;", "PRAGMA locking_mode=EXCLUSIVE;", "PRAGMA cache_size=20000;", "PRAGMA page_size=32768;" };
            foreach (var pragma in pragmas)
            {
                var result = await _connection.ExecuteScalarAsync<string>(pragma);
            }
        }
    }
}
