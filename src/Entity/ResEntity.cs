namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 返回前台数据标准格式
    /// </summary>
    public class ResEntity
    {
        /// <summary>
        /// 代码:0 正常 1 异常 2 警告(特殊判断 做进一步处理时的提示)
        /// </summary>
        public string resCode { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public object resData { get; set; }
        /// <summary>
        /// 错误消息
        /// </summary>
        public string resMsg { get; set; }
    }
}
