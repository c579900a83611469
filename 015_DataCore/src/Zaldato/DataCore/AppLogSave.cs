/*
 * Defines protobuf-net contracts for a log record: a table name plus a list of fields, each with a
 * name, a string value and a type tag telling how to read that value.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Compiler;
using ProtoBuf.Meta;

namespace Zaldato.DataCore
{
    /// <summary>
    /// 老板请求的日志格式
    /// </summary>
    [ProtoContract]
    public class AppLog
    {
        /// <summary>
        /// The ProtoMember numbers are wire tags; changing them stops previously serialized data
        /// from reading back into these properties.
        /// </summary>
        [ProtoMember(1)]
        public string tname { get; set; } = "adq_bigolive_perf";//表名，自定义，db name是由后端指定的

        [ProtoMember(2)]
        public List<AppLogField> fields { get; set; } = new List<AppLogField>();
    }   

    [ProtoContract]
    public class AppLogField
    {
        [ProtoMember(1)]
        public string name { get; set; }       //字段名

        [ProtoMember(2)]
        public string valuestr { get; set; } //    值

        [ProtoMember(3)]
        public AppLogFieldTypeE type { get; set; }//取值类型
    }



    /// <summary>
    /// Members are numbered from 0 in declaration order and serialized as those numbers, so
    /// inserting or reordering members changes existing values.
    /// </summary>
    public enum AppLogFieldTypeE
    {
        AppLogFieldType_Int8,
        AppLogFieldType_Int16,
        AppLogFieldType_Int32,
        AppLogFieldType_Int64,
        AppLogFieldType_UInt8,
        AppLogFieldType_UInt16,
        AppLogFieldType_UInt32,
        AppLogFieldType_UInt64,
        AppLogFieldType_Float,
        AppLogFieldType_Double,
        AppLogFieldType_String
    };
}
