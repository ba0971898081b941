// Replacement for the SQLite.Net-PCL calls the app makes, handed on to the served sqlite-net-pcl.
// sqlite-net knows only its own [PrimaryKey]; this one is kept by a unique index on the column,
// and UpdateAsync writes a row by it.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }
}

namespace SQLite.Net.Interop
{
    /// <summary>
    /// Empty in this stub. SQLite.Net-PCL's platform interface carries the SQLite API and other
    /// services.
    /// </summary>
    public interface ISQLitePlatform { }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : Interop.ISQLitePlatform { }
}

namespace SQLite.Net.Async
{
    public class SQLiteAsyncConnection : SQLite.SQLiteAsyncConnection
    {
        public SQLiteAsyncConnection(string databasePath) : base(databasePath) { }

        public new async Task<CreateTableResult> CreateTableAsync<T>(CreateFlags createFlags = CreateFlags.None) where T : new()
        {
            var result = await base.CreateTableAsync<T>(createFlags).ConfigureAwait(false);
            var (mapping, key) = await KeyOf(typeof(T)).ConfigureAwait(false);
            if (key != null)
                await CreateIndexAsync(mapping.TableName, key.Name, unique: true).ConfigureAwait(false);
            return result;
        }

        /// <summary>Writes every other column of the row whose key column holds the item's key.</summary>
        public new async Task<int> UpdateAsync(object item)
        {
            var (mapping, key) = await KeyOf(item.GetType()).ConfigureAwait(false);
            if (key == null)
                return await base.UpdateAsync(item).ConfigureAwait(false);
            var columns = mapping.Columns.Where(c => c != key).ToList();
            var sql = $"update \"{mapping.TableName}\" set {string.Join(", ", columns.Select(c => $"\"{c.Name}\" = ?"))} where \"{key.Name}\" = ?";
            var args = columns.Select(c => c.GetValue(item)).Concat(new[] { key.GetValue(item) }).ToArray();
            return await ExecuteAsync(sql, args).ConfigureAwait(false);
        }

        public new AsyncTableQuery<T> Table<T>() where T : class
            => (AsyncTableQuery<T>)GetType().GetMethod(nameof(TableOf), BindingFlags.NonPublic | BindingFlags.Instance)
                .MakeGenericMethod(typeof(T)).Invoke(this, null);

        private AsyncTableQuery<T> TableOf<T>() where T : class, new() => AsyncTableQuery<T>.Of(base.Table<T>());

        private async Task<(TableMapping, TableMapping.Column)> KeyOf(Type type)
        {
            var mapping = await GetMappingAsync(type).ConfigureAwait(false);
            var property = type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<Attributes.PrimaryKeyAttribute>() != null);
            return (mapping, property == null ? null : mapping.Columns.First(c => c.PropertyName == property.Name));
        }
    }

    /// <summary>
    /// Only filtering, counting and the first row are offered here. SQLite.Net-PCL's
    /// AsyncTableQuery also has ToListAsync, OrderBy, Skip and Take.
    /// </summary>
    public class AsyncTableQuery<T> where T : class
    {
        private readonly Func<Expression<Func<T, bool>>, AsyncTableQuery<T>> _where;
        private readonly Func<Task<T>> _firstOrDefault;
        private readonly Func<Task<int>> _count;

        private AsyncTableQuery(Func<Expression<Func<T, bool>>, AsyncTableQuery<T>> where, Func<Task<T>> firstOrDefault, Func<Task<int>> count)
        {
            _where = where;
            _firstOrDefault = firstOrDefault;
            _count = count;
        }

        internal static AsyncTableQuery<TRow> Of<TRow>(SQLite.AsyncTableQuery<TRow> query) where TRow : class, new()
            => new AsyncTableQuery<TRow>(p => Of(query.Where(p)), query.FirstOrDefaultAsync, query.CountAsync);

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate) => _where(predicate);

        public Task<T> FirstOrDefaultAsync() => _firstOrDefault();

        public Task<int> CountAsync() => _count();
    }
}
