namespace dordeDex.Common.Entity
{
    /// <summary>
    /// 抽象策略角色，由客户端实现具体策略并交给Context
    /// </summary>
    public interface IStrategy
    {
        /// <summary>
        /// 执行策略
        /// </summary>
        void DoJob();
    }
}
