/*
 * Holds one page of results for ResponseListDataPageEntity: the page's items, the total count and
 * the current page number.
 */
using System.Collections.Generic;

namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 返回数据集
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataStruct<T> where T : class
    {
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<T> datas { set; get; }
        public int totalNum { set; get; }
        /// <summary>
        /// 当前页，前端传过
        /// </summary>
        public int currentPage { set; get; }
    }
}
