using System.IO;
using Android.Content;
using SQLite.Net.Async;
using VELDAZA.Mobile.Core;

namespace VELDAZA.Mobile.Droid.DataAccess
{
    /// <summary>
    /// The app's SQLite database: one file in the app's files folder, one shared connection.
    /// </summary>
    public class SqLiteAndroid : ISQLite
    {
        private const string DatabaseFileName = "braneno.db3";
        private readonly Context _context;
        private SQLiteAsyncConnection _connection;

        public SqLiteAndroid(Context context)
        {
            _context = context;
        }

        public SQLiteAsyncConnection GetAsyncConnection()
        {
            return _connection ?? (_connection = new SQLiteAsyncConnection(Path.Combine(_context.FilesDir.AbsolutePath, DatabaseFileName)));
        }
    }
}
