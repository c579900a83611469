using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace Zaldato.DB.SQLiteDB
{
    class SQLiteHelper
    {
        /// <summary>
        /// Shared lock for the static members of this helper.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// Inserts the models in one transaction; conflict is "", "OR IGNORE" or "OR REPLACE".
        /// </summary>
        public static int Insert(IEnumerable models, string conflict = "")
        {
            return ForEach(models, (table, model) =>
            {
                string sql = SQLiteCommon.CacheInsertSql.GetOrAdd(table.TableName + conflict, _ =>
                    "INSERT " + conflict + " INTO " + table.TableName + " (" + string.Join(", ", table.Columns.Select(c => c.ColumnName))
                    + ") VALUES (" + string.Join(", ", table.Columns.Select((c, i) => "@p" + i)) + ")");
                return SQLiteOperator.Instance.ExecuteNonQuery(sql, table.Columns.Select(c => c.GetDbValue(model)).ToList());
            });
        }

        /// <summary>
        /// Writes every column of the stored rows with the models' keys; returns the rows changed.
        /// </summary>
        public static int Update(IEnumerable models)
        {
            return ForEach(models, (table, model) =>
            {
                var columns = table.Columns.Where(c => !c.IsPrimaryKey).Concat(table.Keys).ToList();
                string sql = SQLiteCommon.CacheUpdateSql.GetOrAdd(table.TableName, _ =>
                {
                    int count = columns.Count - table.Keys.Count;
                    return "UPDATE " + table.TableName + " SET " + string.Join(", ", columns.Take(count).Select((c, i) => c.ColumnName + " = @p" + i))
                        + " WHERE " + KeyCondition(table, count);
                });
                return SQLiteOperator.Instance.ExecuteNonQuery(sql, columns.Select(c => c.GetDbValue(model)).ToList());
            });
        }

        public static int Delete(IEnumerable models)
        {
            return ForEach(models, (table, model) =>
            {
                string sql = SQLiteCommon.CacheDeleteSql.GetOrAdd(table.TableName, _ =>
                    "DELETE FROM " + table.TableName + " WHERE " + KeyCondition(table, 0));
                return SQLiteOperator.Instance.ExecuteNonQuery(sql, table.Keys.Select(c => c.GetDbValue(model)).ToList());
            });
        }

        /// <summary>
        /// Deletes the rows of the type's table that match the condition (all rows when it is null).
        /// </summary>
        public static int DeleteWhere(Type type, string condition, params object[] values)
        {
            var table = SQLiteCommon.GetTable(type);
            return SQLiteOperator.Instance.ExecuteNonQuery("DELETE FROM " + table.TableName + Where(condition), values);
        }

        /// <summary>
        /// Reads the rows of the type's table that match the condition, which may end in ORDER BY and LIMIT.
        /// </summary>
        public static List<object> Query(Type type, string condition, params object[] values)
        {
            var table = SQLiteCommon.GetTable(type);
            var rows = SQLiteOperator.Instance.Query("SELECT * FROM " + table.TableName + Where(condition), values);
            return rows.Select(row => ToModel(table, row)).ToList();
        }

        /// <summary>
        /// The row of the type's table whose key is keyId, or null.
        /// </summary>
        public static object GetByKey(Type type, string keyId)
        {
            var table = SQLiteCommon.GetTable(type);
            return Query(type, table.Keys[0].ColumnName + " = @p0 LIMIT 1", keyId).FirstOrDefault();
        }

        public static List<object> GetByKeys(Type type, IList<string> keyIds)
        {
            if (keyIds.Count == 0)
            {
                return new List<object>();
            }
            var table = SQLiteCommon.GetTable(type);
            return Query(type, table.Keys[0].ColumnName + " IN (" + string.Join(", ", keyIds.Select((k, i) => "@p" + i)) + ")", keyIds.ToArray<object>());
        }

        private static string Where(string condition)
        {
            return string.IsNullOrEmpty(condition) ? string.Empty : " WHERE " + condition;
        }

        private static string KeyCondition(SqliteTableModel table, int first)
        {
            return string.Join(" AND ", table.Keys.Select((c, i) => c.ColumnName + " = @p" + (first + i)));
        }

        private static int ForEach(IEnumerable models, Func<SqliteTableModel, object, int> write)
        {
            var list = models.Cast<object>().Where(m => m != null).ToList();
            return SQLiteOperator.Instance.RunInTransaction(() =>
                list.Sum(model => write(SQLiteCommon.GetTable(model.GetType()), model)));
        }

        /// <summary>
        /// Builds the model from a row; the key columns are set last, after setters that derive the key.
        /// </summary>
        private static object ToModel(SqliteTableModel table, Dictionary<string, object> row)
        {
            object model = CreateModel(table.ModelType);
            foreach (var column in table.Columns.OrderBy(c => c.IsPrimaryKey))
            {
                row.TryGetValue(column.ColumnName, out object value);
                column.SetDbValue(model, value);
            }
            return model;
        }

        /// <summary>
        /// Models without a parameterless constructor get default arguments.
        /// </summary>
        private static object CreateModel(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes) ?? type.GetConstructors().First();
            return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        }
    }
}
