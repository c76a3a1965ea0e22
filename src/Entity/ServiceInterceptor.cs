/*
 * Wraps calls on a Castle DynamicProxy proxy: after the target method runs, it sends the call
 * time, the user and page given to the constructor, the machine's IPv4 address and the method name
 * to a local log service, then writes the method signature to a text log. Any exception, from the
 * target or from logging, is written to the log directory; one from the target is then rethrown.
 */
using Castle.DynamicProxy;
using dordeDex.Properties;
using dordeDex.Utils;
using System;
using System.Net;
using System.Net.Sockets;

namespace dordeDex.Common.Entity
{

    /// <summary>
    /// 控制器拦截器
    /// </summary>
    public class ServiceInterceptor : IInterceptor
    {
        /// <summary>
        /// 用户名称
        /// </summary>
        private string userName;
        /// <summary>
        /// 页面地址
        /// </summary>
        private string pageAddress;

        public ServiceInterceptor()
        {

        }

        /// <summary>
        /// 构造函数重载
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pageAddress"></param>
        public ServiceInterceptor(string userName, string pageAddress)
        {
            this.userName = userName;
            this.pageAddress = pageAddress;
        }

        /// <summary>
        /// 拦截器
        /// </summary>
        /// <param name="invocation"></param>
        public void Intercept(IInvocation invocation)
        {
            // When InvocationTarget is null, Proceed is never called, so the call neither runs nor
            // is logged.
            bool proceeded = false;
            try
            {
                //父类型为空 则为接口调用
                if (invocation.InvocationTarget != null)
                {
                    //调用方法
                    invocation.Proceed();
                    proceeded = true;
                    //调用时间
                    var time = DateTime.Now.ToString();
                    //用户名称
                    var username = userName;
                    //用户IP
                    var ip = GetLocalIP();
                    //页面
                    var page = pageAddress;
                    //方法名称
                    var methodName = invocation.Method.Name;
                    //保存日志
                    HttpHelper.GetHttpResponse("http://localhost:2022/Log/Savelog", new { time, username, ip, page, methodName }, 5000);
                    LogTextHelper.WriteLine(Resources.LogDir, "method={0}", invocation.Method.ToString());
                }
            }
            catch (Exception ex)
            {
                // A logging failure leaves the call's result in place; an exception from the target
                // method reaches the caller.
                LogTextHelper.WriteLog(Resources.LogDir, ToString(), "Intercept", ex.Message);
                if (!proceeded)
                    throw;
            }
        }

        /// <summary>
        /// 获取Ip地址
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            // Returns the first IPv4 address of this host, an empty string when it has none, or
            // the exception message when the lookup fails, so callers always get a string.
            try
            {
                string hostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostEntry(hostName);
                for (int i = 0; i < ipEntry.AddressList.Length; i++)
                {
                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        return ipEntry.AddressList[i].ToString();
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
