namespace dordeDex.Common.Entity
{
/// <summary>  
/// 作用于抽象策略角色的，上下文环境角色。类的职责：上下文要保存一个对抽象角色的引用，该对  
/// 象在上下文中龋配置。这个角色类是策略模式的关键，主要是全和客户端交互。  
/// </summary>  
public class Context
{  
	private IStrategy Strategy;  

	/// <summary>  
	/// 类的构造方法，客户端和上下文交互的方法。客户端传入具体策略角色对象，  
	/// 上下文将客户端的请求交给该策略角色对象处理。  
	/// </summary>  
	/// <param name="strategy"></param>  
	public Context(IStrategy strategy)
	{  
		this.Strategy=strategy;  
	}

	/// <summary>  
	/// 上下文的接口方法，相应一个通用请求。  
	/// </summary>  
	   public void Invoke()  
    {  
        Strategy.DoJob();  
    }  
}
}
