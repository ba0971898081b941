/*
 * Exposes local storage through IStorageRepository by delegating every call to a JGMobileDBAsync
 * that it creates itself. Keys for the generic save and get are lowercased on both paths, so they
 * agree on the stored key.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Services.DataAccess
{
    public class StorageRepository : IStorageRepository
    {
        private readonly JGMobileDBAsync _jgMobileDB;
        private ISerializationHelper _serializationHelper;

        /// <summary>
        /// Each repository builds its own database object, which takes its own connection from
        /// sqlite and starts its own table setup.
        /// </summary>
        public StorageRepository(ISQLite sqlite, ISerializationHelper serializationHelper)
        {
            _serializationHelper = serializationHelper;
            _jgMobileDB = new JGMobileDBAsync(_serializationHelper, sqlite);
        }

        public async Task SaveUserAsync(User user)
        {
            await _jgMobileDB.SaveUserAsync(user);
        }

        public async Task<User> GetUserAsync(string email)
        {
            return await _jgMobileDB.GetUserAsync(email);
        }

        public async Task SaveFundraisingPagesAsync(string email, ThreadSafeList<FundraisingPage> pages)
        {
            await _jgMobileDB.SaveFundraisingPages(email, pages);
        }

        public async Task<ThreadSafeList<FundraisingPage>> GetFundraisingPagesAsync(string email)
        {
            return await _jgMobileDB.GetFundraisingPages(email);
        }

        public async Task SaveImageAsync(string id, byte[] image)
        {
            await _jgMobileDB.SaveImage(id, image);
        }

        public async Task<byte[]> GetImageAsync(string id)
        {
            return await _jgMobileDB.GetImage(id);
        }

        /// <summary>
        /// Lowercasing makes "Prefs" and "prefs" the same entry. A NullReferenceException from
        /// anywhere in the save, including a null key, is caught and dropped, so the task completes
        /// normally; other exceptions still propagate.
        /// </summary>
        public async Task SaveAsync<T>(string key, T data) where T: new()
        {
            try
            {
                await _jgMobileDB.Save(key.ToLower(), data);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Lowercases the key the same way as SaveAsync so lookups match, but here a null key
        /// throws.
        /// </summary>
        public async Task<T> GetAsync<T>(string key) where T: new()
        {
            return await _jgMobileDB.Get<T>(key.ToLower());
        }

        /// <summary>
        /// Returns the database task directly instead of awaiting it.
        /// </summary>
        public Task<int> CountAsync<T>() where T: class
        {
            return _jgMobileDB.CountAsync<T>();
        }
    }
}
