/*
 * A LiteDatabase opened from a connection string; the shown callers open one for each use and
 * dispose it.
 */
using LiteDB;

namespace Tao.Data
{
    public class LocalDatabase : LiteDatabase
    {
        public LocalDatabase(string connectionString) : base(connectionString)
        {
        }
    }
}
