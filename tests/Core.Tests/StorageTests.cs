using System;
using System.IO;
using System.Threading.Tasks;
using SQLite.Net.Async;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using Xunit;

namespace Core.Tests
{
    /// <summary>StorageRepository over a real SQLite file in a temp folder.</summary>
    public class StorageTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");

        private class FileSQLite : ISQLite
        {
            private readonly string _path;

            public FileSQLite(string path) => _path = path;

            public SQLiteAsyncConnection GetAsyncConnection() => new SQLiteAsyncConnection(_path);
        }

        private StorageRepository NewRepository() => new StorageRepository(new FileSQLite(_path), new SerializationHelper());

        [Fact]
        public async Task AUserIsOneRowByEmailAndASecondSaveReplacesIt()
        {
            var repository = NewRepository();
            var user = new User { Email = "ann@example.org", ConsumerId = 7 };
            user.Settings.NotificationSettings = new NotificationSettings { SubscribedNotificationCategoryIds = new ThreadSafeList<long> { 3, 5 } };
            await repository.SaveUserAsync(user);
            user.ConsumerId = 8;
            await repository.SaveUserAsync(user);

            var stored = await NewRepository().GetUserAsync("ann@example.org");

            Assert.Equal(8, stored.ConsumerId);
            Assert.Equal(new long[] { 3, 5 }, stored.Settings.NotificationSettings.SubscribedNotificationCategoryIds);
            Assert.Equal(1, await repository.CountAsync<Storage>());
            Assert.Null(await repository.GetUserAsync("bob@example.org"));
        }

        [Fact]
        public async Task KeyedValuesIgnoreKeyCaseAndAMissingKeyGivesNull()
        {
            var repository = NewRepository();
            await repository.SaveAsync("Countries", new ThreadSafeList<string> { "GB" });
            await repository.SaveAsync("countries", new ThreadSafeList<string> { "GB", "IE" });

            Assert.Equal(new[] { "GB", "IE" }, await repository.GetAsync<ThreadSafeList<string>>("COUNTRIES"));
            Assert.Null(await repository.GetAsync<ThreadSafeList<string>>("currencies"));
        }

        [Fact]
        public async Task ImagesAreStoredById()
        {
            var repository = NewRepository();
            await repository.SaveImageAsync("logo", new byte[] { 1, 2 });
            await repository.SaveImageAsync("logo", new byte[] { 3 });

            Assert.Equal(new byte[] { 3 }, await repository.GetImageAsync("logo"));
            Assert.Null(await repository.GetImageAsync("banner"));
        }

        public void Dispose()
        {
            SQLite.SQLiteAsyncConnection.ResetPool();
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(_path), Path.GetFileName(_path) + "*"))
                File.Delete(file);
        }
    }
}
