/*
 * Routes database work by action. On first use of Instance, it scans its own assembly for classes
 * marked with DBActionArr or ActionArr, creates each such class once, and maps every action the
 * class lists to that instance. Execute has two overloads: DBActionTypes go to executors and
 * client ActionTypes go to providers. Both overloads turn a missing handler, or any exception
 * thrown by the handler, into a failed TaskResult, and they log the exception. DbHasInit combines
 * the connection state with the table-creation flag.
 */
using Zaldato.CommonLog;
using Zaldato.DB.Common;
using Zaldato.DB.Excutors;
using Zaldato.DB.Interfaces;
using Zaldato.DB.Providers;
using Zaldato.DataModel.Enums;
using Zaldato.DataModel.Structs;
using Zaldato.DB.SQLiteDB;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Zaldato.DB
{
    public sealed class DBMarket
    {

        /// <summary>
        /// The default Lazy mode lets only one thread run the constructor, so the scan and
        /// registration happen once even under concurrent first calls.
        /// </summary>
        private static readonly Lazy<DBMarket> lazy;
        /// <summary>
        /// Filled only in the constructor and read afterwards; each key maps to one shared executor
        /// instance.
        /// </summary>
        private Dictionary<DBActionTypes, IDBExecute> dbExecutors;
        private Dictionary<ActionTypes, IDBProvide> dbProvides;


        public static readonly string DBVersion;

        static DBMarket()
        {
            lazy = new Lazy<DBMarket>(() => new DBMarket());
        }

        /// <summary>
        /// Registers every executor and provider of this assembly under the actions its attribute lists.
        /// </summary>
        private DBMarket()
        {
            dbExecutors = new Dictionary<DBActionTypes, IDBExecute>();
            dbProvides = new Dictionary<ActionTypes, IDBProvide>();
            foreach (Type type in typeof(DBMarket).Assembly.GetTypes())
            {
                var dbActions = type.GetCustomAttribute<DBActionArrAttribute>();
                if (dbActions != null)
                {
                    // The second argument permits non-public constructors; a single instance
                    // serves every action in the attribute.
                    var executor = (IDBExecute)Activator.CreateInstance(type, true);
                    foreach (var action in dbActions.Actions)
                    {
                        // The indexer overwrites, so when two classes list the same action, the
                        // class scanned later wins without error.
                        dbExecutors[action] = executor;
                    }
                }
                var actions = type.GetCustomAttribute<ActionArrAttribute>();
                if (actions != null)
                {
                    // A class carrying both attributes gets a second, separate instance here.
                    var provider = (IDBProvide)Activator.CreateInstance(type, true);
                    foreach (var action in actions.Actions)
                    {
                        dbProvides[action] = provider;
                    }
                }
            }
        }

        public static DBMarket Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// True once InitDB has opened the database and created its tables, until CloseDB.
        /// </summary>
        public bool DbHasInit
        {
            // Both parts are needed: the connection opens before the tables are created, and
            // CloseDB clears the flag as well as closing the connection.
            get { return SQLiteOperator.Instance.IsOpen && SQLiteCommon.IsInitialized; }
        }

        /// <summary>
        /// Runs a low-level database action; an action without executor or an exception gives Fail with Info.
        /// </summary>
        public TaskResult Execute(DBActionTypes actionType, ActionParamer para)
        {
            IDBExecute executor;
            if (!dbExecutors.TryGetValue(actionType, out executor))
            {
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = "No executor for " + actionType };
            }
            // Exceptions from the executor, such as an unknown model type or a failed SQL
            // statement, become Fail with the exception message as Info.
            try
            {
                return executor.Execute(actionType, para);
            }
            catch (Exception ex)
            {
                LogHelper.Error("DB " + actionType + " error:", ex);
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = ex.Message };
            }
        }

        /// <summary>
        /// Runs a client action answered from the database by its provider.
        /// </summary>
        public TaskResult Execute(ActionTypes actionType, ActionParamer para)
        {
            IDBProvide provider;
            if (!dbProvides.TryGetValue(actionType, out provider))
            {
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = "No provider for " + actionType };
            }
            try
            {
                return provider.Execute(actionType, para);
            }
            catch (Exception ex)
            {
                LogHelper.Error("DB " + actionType + " error:", ex);
                return new TaskResult { ResultType = TaskResultTypes.Fail, Info = ex.Message };
            }
        }
    }
}
