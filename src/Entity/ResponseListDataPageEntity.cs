namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 返回分页数据实体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResponseListDataPageEntity<T> where T : class
    {
        /// <summary>
        /// 返回码
        /// </summary>
        public string resCode { set; get; }
        /// <summary>
        /// 返回的数据
        /// </summary>
        public DataStruct<T> data { set; get; }
        /// <summary>
        /// 消息
        /// </summary>
        public string msg { set; get; }
    }
}
