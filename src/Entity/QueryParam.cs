/*
 * Carries one query's conditions to the code that runs it: equality, fuzzy-match and ordering
 * condition sets, further condition sets, and the page to fetch. Each set is a string-keyed
 * dictionary of objects.
 */
using System.Collections.Generic;

namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 查询条件封装实体
    /// </summary>
    public class QueryParam
    {
        /// <summary>
        /// 相等过滤条件
        /// </summary>
        public Dictionary<string, object> Filter { get; set; }
        /// <summary>
        /// 模糊过滤条件
        /// </summary>
        public Dictionary<string, object> Search { get; set; }
        /// <summary>
        /// 排序条件
        /// </summary>
        public Dictionary<string, object> Order { get; set; }
        public Dictionary<string, object> Leqd { get; set; }
        public Dictionary<string, object> Geqd { get; set; }
        public Dictionary<string, object> Ltd { get; set; }
        public Dictionary<string, object> Gtd { get; set; }
        public Dictionary<string, object> Leq { get; set; }
        public Dictionary<string, object> Geq { get; set; }
        public Dictionary<string, object> Lt { get; set; }
        public Dictionary<string, object> Gt { get; set; }
        public Dictionary<string, object> Neq { get; set; }
        /// <summary>
        /// Both default to 0 when not set; how a zero page or size is treated is left to the code
        /// reading this object.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
