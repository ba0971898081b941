/*
 * Supplies the async SQLite connection used for local storage.
 */
using SQLite.Net.Async;

namespace VELDAZA.Mobile.Core
{
	public interface ISQLite
	{
		SQLiteAsyncConnection GetAsyncConnection();
	}
}
