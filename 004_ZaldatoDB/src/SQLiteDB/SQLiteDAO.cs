using System.Collections.Generic;
using System.Linq;

namespace Zaldato.DB.SQLiteDB
{
    /// <summary>
    /// Typed access to the table of T.
    /// </summary>
    class SQLiteDAO<T> where T : class
    {
        /// <summary>
        /// The rows matching the condition (SQL after WHERE; values bound as @p0, @p1, ...).
        /// </summary>
        public List<T> GetFilter(string condition, params object[] values)
        {
            return SQLiteHelper.Query(typeof(T), condition, values).Cast<T>().ToList();
        }

        public T GetByKey(string keyId)
        {
            return SQLiteHelper.GetByKey(typeof(T), keyId) as T;
        }

        public List<T> GetByKeys(IList<string> keyIds)
        {
            return SQLiteHelper.GetByKeys(typeof(T), keyIds).Cast<T>().ToList();
        }

        public int Delete(string condition, params object[] values)
        {
            return SQLiteHelper.DeleteWhere(typeof(T), condition, values);
        }
    }
}
