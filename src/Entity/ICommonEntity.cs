namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 表现层实体接口，S为其对应的ORM层持久化对象
    /// </summary>
    /// <typeparam name="S"></typeparam>
    public interface ICommonEntity<S>
    {
        /// <summary>
        /// 主键
        /// </summary>
        int Id { get; set; }
    }
}
