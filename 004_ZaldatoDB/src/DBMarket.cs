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

namespace Zaldato.DB
{
    public sealed class DBMarket
    {

        /// <summary>
        /// Single shared instance, created on first use of the lazy value.
        /// </summary>
        private static readonly Lazy<DBMarket> lazy;
        /// <summary>
        /// Maps each low-level database action to the executor that handles it.
        /// </summary>
        private Dictionary<DBActionTypes, IDBExecute> dbExecutors;
        /// <summary>
        /// Maps each client action type to its provider; one provider per action.
        /// </summary>
        private Dictionary<ActionTypes, IDBProvide> dbProvides;


        public static readonly string DBVersion;

    }
}
